using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Message box
	*/
    public class MessageBox
    {
        /**
		@brief Button class
		*/
        public class Button
        {
            /// <summary>
            /// A Button built without a handler returns null from Handler, so callers must
            /// null-check it.
            /// </summary>
            public delegate void ButtonSelectHandler();

            /**
			@brief Constructor method
			*/
            public Button(string text, ButtonSelectHandler handler = null)
            {
                this.text = text;
                if (handler != null)
                {
                    // The handler is combined with += onto a null delegate, which makes it equal
                    // to the handler passed in.
                    this.handler += handler;
                }
            }

            /**
			@brief The text of the button
			@return text written on the button.
			*/
            public string Text()
            {
                return text;
            }

            /**
			@brief Button select handler
			*/
            public ButtonSelectHandler Handler()
            {
                return handler;
            }

            private string text;
            private ButtonSelectHandler handler = null;
        }

        /**
		@brief The focus of a message box: Normal puts it on the first button.
		*/
        public enum Type
        {
            Normal = 0,
        }

        /**
		@brief Constructor method
		@param listButtons The list of text on buttons
		@param focusButtonIndex The index of the currently focused button.
		*/
        public MessageBox(string title, string contents, List<Button> listButtons,
            int focusButtonIndex = 0, DimType dim = DimType.Gray)
        {
            this.title = title;
            this.contents = contents;
            // The caller's list is kept by reference, not copied. Later changes to it show through
            // ListButtons, and passing null replaces the empty default.
            this.listButtons = listButtons;
            this.focusButtonIndex = focusButtonIndex;
            this.dim = dim;
        }

        /**
		@brief Get the title of message box
		@return title of message box.
		*/
        public string Title()
        {
            return title;
        }

        /**
		@brief Get the contents of message box
		@return message to be showed in the message box.
		*/
        public string Contents()
        {
            return contents;
        }

        /**
		@brief Get the list of text on buttons
		@return list of text on buttons.
		*/
        public List<Button> ListButtons()
        {
            return listButtons;
        }

        /**
		@brief Get the index of the currently focused button
		@return index of currently focused button.
		*/
        public int FocusButtonIndex()
        {
            return focusButtonIndex;
        }

        /**
		@brief Get the path of the message box icon image
		@return path of the messagebox icon image.
		*/
        public string Image()
        {
            return imagePath;
        }

        /**
		@brief Type of dim effect
		@return dim type.
		*/
        public DimType GetDimType()
        {
            return dim;
        }

        /**
		@brief Set the message box icon image
		@param imagePath The path of the icon image.
		*/
        public void SetImage(string imagePath)
        {
            this.imagePath = imagePath;
        }

        /**
		@brief Show the message box
		*/
        public void Show()
        {
            // This throws if no presentation instance has been allocated yet.
            BPIFactory.GetInstance().ShowMessageBox(this);
        }

        private string title;
        private string contents;
        private DimType dim;
        private string imagePath = null;

        private List<Button> listButtons = new List<Button>();
        private int focusButtonIndex = 0;
    }
}
