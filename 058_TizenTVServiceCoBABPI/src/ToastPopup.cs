namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief The toast popup
	*/
    public class ToastPopup
    {
        /**
		@brief The type of the toast popup
		*/
        public enum Type
        {
            /// <summary>
            /// Always is the default type. The single-argument constructor leaves it at that.
            /// </summary>
            Always,
            Debug,
        }

        /**
		@brief Constructor method
		*/
        public ToastPopup(string message)
        {
            this.message = message;
        }

        /**
		@brief Constructor method
		@param message The message
		@param type The type of the toast popup
		*/
        public ToastPopup(string message, Type type)
        {
            this.message = message;
            this.type = type;
        }

        /**
		@brief Get the message popup
		@return message.
		*/
        public string Message()
        {
            return message;
        }

        /**
		@brief Get the type of toast popup
		@return type.
		*/
        public Type ToastType()
        {
            return type;
        }

        /**
		@brief Get the image url
		@return image address url.
		*/
        public string ImageUrl()
        {
            return imageUrl;
        }

        /**
		@brief Set the image url
		@param imageUrl image address url.
		*/
        public void SetImageUrl(string imageUrl)
        {
            this.imageUrl = imageUrl;
        }

        /**
		@brief Show the toast popup
		*/
        public void Show()
        {
            // This always uses ShowToastPopup, even for the Debug type. A separate
            // ShowToastDebugPopup exists on the interface.
            BPIFactory.GetInstance().ShowToastPopup(this);
        }

        private string message;
        private string imageUrl = null;
        private Type type = Type.Always;
    }
}
