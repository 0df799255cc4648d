using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI.GUIComponents;


namespace Tizen.TV.NUI
{
    /// <summary>
    /// Composite of a DropdownButton and an OptionList, both children of this control. The list
    /// stays transparent until ShowList animates it. Focus moves between the two children, and
    /// OnKey routes each key to whichever child holds FocusedControl.
    /// </summary>
    public class Dropdown : Control
    {
        /// <summary>
        /// The event handler
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        private EventHandler<ItemSelectedEventArgs> itemSelectedHandler;

        /// <summary>
        /// A DropdownButton object
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        private DropdownButton dropdownButton = null;

        /// <summary>
        /// A OptionList object
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        private OptionList optionList = null;

        /// <summary>
        /// Defines the possible list position property
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public enum ListPosition
        {
            /// <summary>
            /// Specifies the Up of the ListPosition.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            Up = 0,

            /// <summary>
            /// Specifies the Down of the ListPosition.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            Down = 1
        }

        /// <summary>
        /// A Dropdown control's attributes
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// A DropdownButton object's Attributes
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public DropdownButton.Attributes DropdownButtonAttrs = new DropdownButton.Attributes();

            /// <summary>
            /// A OptionList object's Attributes
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public OptionList.Attributes OptionlistAttrs = new OptionList.Attributes();

            /// <summary>
            /// The list position
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public ListPosition? ListPosition = null;

            /// <summary>
            /// Initialize a new instance of the Attributes class with null value.
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public Attributes() { }

            /// <summary>
            /// Create copy of the source
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            /// <param name="attrs">Attributes object to be cloned</param>
            public Attributes(Attributes attrs) : base(attrs)
            {
                // A null source keeps the defaults: new nested attribute objects and a null
                // ListPosition.
                if (attrs == null)
                {
                    return;
                }
                // Nested attributes are cloned so the copy and the source do not share them. A
                // null nested set keeps this copy's own default object.
                if (attrs.DropdownButtonAttrs != null)
                {
                    this.DropdownButtonAttrs = attrs.DropdownButtonAttrs.Clone() as DropdownButton.Attributes;
                }
                if (attrs.OptionlistAttrs != null)
                {
                    this.OptionlistAttrs = attrs.OptionlistAttrs.Clone() as OptionList.Attributes;
                }
                // A null ListPosition is treated as Down when the list is opened or closed.
                this.ListPosition = attrs.ListPosition;
            }

            /// <summary>
            /// Create copy of the source
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            /// <returns>The cloned object</returns>
            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>
        /// A ListData object
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public class ListData
        {
            /// <summary>
            /// A string
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public string Text;

            /// <summary>
            /// A string
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public string IconURL;

            /// <summary>
            /// A Size2D object
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public Size2D IconSize;
        }

        /// <summary>
        /// Both players are created on the first open or close and reused after that. Only the open
        /// player has a Finished handler.
        /// </summary>
        private AnimationPlayer listOpenAniPlayer = null;
        private AnimationPlayer listCloseAniPlayer = null;

        /// <summary>
        ///  Initialize a new instance of the Tizen.TV.NUI.Dropdown class
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Dropdown()
        {
            Initialize();
        }

        /// <summary>
        ///  Initialize a new instance of the Tizen.TV.NUI.Dropdown class
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="attrs">The default value of Dropdown's attributes</param>
        public Dropdown(Attributes attrs = null)
            : base(attrs)
        {
            Initialize();
        }

        /// <summary>
        ///  Initialize a new instance of the Tizen.TV.NUI.Dropdown class
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="style">The style sheet</param>
        public Dropdown(string style)
            : base(style)
        {
            Initialize();
        }

        /// <summary>
        /// Set by OnUpdate. ShowList reads it directly, and HideList checks it for null.
        /// </summary>
        private Attributes dropdownAttrs = null;


        /// <summary>
        /// An event for the item selected signal which can be used to subscribe or unsubscribe the event handler provided by the user.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public event EventHandler<ItemSelectedEventArgs> ItemSelectedEvent
        {
            add
            {
                itemSelectedHandler += value;
            }
            remove
            {
                itemSelectedHandler -= value;
            }
        }

        /// <summary>
        /// Text of the dropdown button
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ButtonText
        {
            get
            {
                return dropdownButton.Text;
            }
            set
            {
                if (dropdownButton != null)
                {
                    dropdownButton.Text = value;
                    // When the Dropdown itself has voice text, the button's own voice text is
                    // cleared. This leaves only the Dropdown's voice text set.
                    if (VoiceTexts != null || TranslatableVoiceTexts != null)
                    {
                        dropdownButton.VoiceTexts = null;
                    }
                }
            }
        }

        /// <summary>
        /// Whether text markup is enabled on the button and the list items
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool EnableButtonTextMarkup
        {
            get
            {
                return dropdownButton.EnableTextMarkup;
            }
            set
            {
                if (dropdownButton != null)
                {
                    dropdownButton.EnableTextMarkup = value;
                }
                if (optionList != null)
                {
                    // One flag controls markup on both the button text and every list item.
                    TNLog.I($"EnableButtonTextMarkup {value}");
                    optionList.EnableItemTextMarkup = value;
                }
            }
        }

        /// <summary>
        /// URL of the button icon
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ButtonIconURL
        {
            get
            {
                return dropdownButton.IconURL;
            }
            set
            {
                if (dropdownButton != null)
                {
                    dropdownButton.IconURL = value;
                }
            }
        }

        /// <summary>
        /// Size of icon
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Size ButtonIconSize
        {
            get
            {
                return dropdownButton.IconSize;
            }
            set
            {
                // A null size throws even when the button is absent.
                if (value == null)
                {
                    throw new InvalidOperationException("Wrong size value of icon. It should be a not-null value!");
                }
                TNLog.I($"[{Name}] Width: {value.Width} Height: {value.Height}");

                if (dropdownButton != null)
                {
                    // The button receives a new Size built from the value's width and height, not
                    // the caller's instance.
                    dropdownButton.IconSize = new Size(value.Width, value.Height);
                }
            }
        }

        /// <summary>
        /// The state enable.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool StateEnable
        {
            get
            {
                return dropdownButton.StateEnable;
            }
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                if (dropdownButton != null)
                {
                    dropdownButton.StateEnable = value;
                }
            }
        }

        /// <summary>
        /// The current state.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Button.States CurrentState
        {
            get
            {
                return dropdownButton.CurrentState;
            }
        }

        /// <summary>
        /// Item height of an item.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int ListItemHeight
        {
            get
            {
                return optionList.ItemHeight;
            }
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                if (optionList != null)
                {
                    optionList.ItemHeight = value;
                }
            }
        }

        /// <summary>
        /// Update the list data
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="index">The index to change</param>
        /// <param name="newText">The new text data</param>
        public void UpdateListData(int index, string newText)
        {
            TNLog.I($"[{Name}] index: {index} newText: {newText} optionList: {optionList}");
            if (optionList != null)
            {
                optionList.UpdateData(index, newText);
            }
        }

        /// <summary>
        /// Reset the all list data
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="textList">A collection of texts</param>
        public void ResetListData(List<string> textList)
        {
            TNLog.I($"[{Name}] textList: {textList.Count} optionList: {optionList}");
            if (optionList != null)
            {
                //Empty the content of the option list
                optionList.RemoveData(0, optionList.NumOfItem);
                foreach (string item in textList)
                {
                    optionList.AddData(item);
                }
            }
        }

        /// <summary>
        /// Reset all the list data
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="dataList">A collection of ListData objects</param>
        public void ResetListData(List<ListData> dataList)
        {
            TNLog.I($"[{Name}] textList: {dataList?.Count} optionList: {optionList}");
            if (optionList != null)
            {
                optionList.RemoveData(0, optionList.NumOfItem);
                // A null list leaves the option list empty rather than throwing.
                if (dataList != null)
                {
                    foreach (ListData item in dataList)
                    {
                        optionList.AddData(item.Text, item.IconURL, item.IconSize);
                    }
                }
            }
        }

        /// <summary>
        /// Attach the list ScrollBar object on the option list.
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <param name="scrollBar">A ScrollBar object</param>
        public void AttachListScrollBar(ScrollBar scrollBar)
        {
            TNLog.I($"[{Name}] scrollBar: {scrollBar}");
            if (optionList != null)
            {
                optionList.AttachScrollBar(scrollBar);
            }
        }

        /// <summary>
        /// Remove the list ScrollBar object
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        /// <param name="scrollBar">A ScrollBar object</param>
        public void RemoveListScrollBar(ScrollBar scrollBar)
        {
            TNLog.I($"[{Name}] scrollBar: {scrollBar}");
            if (optionList != null)
            {
                optionList.RemoveScrollBar(scrollBar);
            }
        }

        /// <summary>
        /// The list selected item index
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int SelectedListItemIndex
        {
            get
            {
                return optionList.SelectItemIndex;
            }
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                if (optionList != null)
                {
                    optionList.SelectItemIndex = value;
                    // The button shows the text of the newly selected index. Going through
                    // ButtonText also applies its voice text rule.
                    ButtonText = optionList.TextString(value);
                }
            }
        }

        /// <summary>
        /// The list focus item index
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int FocusListItemIndex
        {
            get
            {
                return optionList.FocusItemIndex;
            }
            set
            {
                TNLog.I($"[{Name}] value: {value}");
                if (optionList != null)
                {
                    optionList.FocusItemIndex = value;
                }
            }
        }

        /// <summary>
        /// Total list item counts
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int ListItemNumbers
        {
            get
            {
                return optionList.NumOfItem;
            }
        }

        /// <summary>
        /// Add list data
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="textString">The list item text</param>
        /// <param name="iconUrl">The list item icon URL</param>
        /// <param name="iconSize">The dimention of list item icon</param>
        public void AddListData(string textString, string iconUrl = null, Size2D iconSize = null)
        {
            TNLog.I("[" + Name + "] textString: " + textString);
            if (optionList != null)
            {
                optionList.AddData(textString, iconUrl, iconSize);
            }
        }

        /// <summary>
        /// Remove list data
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="fromIndex">The start index of the item </param>
        /// <param name="removeNum">The removal item numbers</param>
        public void RemoveListData(int fromIndex, int removeNum = 1)
        {
            TNLog.I($"[{Name}] fromIndex: {fromIndex}, removeNum: {removeNum}");
            optionList.RemoveData(fromIndex, removeNum);
            // If the last item is removed while the list has focus, the list closes and focus
            // returns to the button. Otherwise focus would stay on an empty list.
            if (optionList.IsFocused && optionList.NumOfItem == 0)
            {
                HideList();
                //set the focused control to the DropdownButton.
                FocusedControl = dropdownButton;
            }
        }

        /// <summary>
        /// Get list item text String
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="index">The index</param>
        public string ListTextString(int index)
        {
            return optionList.TextString(index);
        }

        /// <summary>
        /// Set list size.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Size SetListSize
        {
            get
            {
                return optionList.Size;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException("Wrong size value of the list. It should be a not-null value!");
                }
                TNLog.I($"[{Name}] List width: {value.Width}, height: {value.Height}");
                if (optionList != null)
                {
                    // The list receives a new Size built from the value's width and height, not
                    // the caller's instance.
                    optionList.Size = new Size(value.Width, value.Height);
                }
            }
        }

        /// <summary>
        /// Show option list
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public void ShowList()
        {
            TNLog.I($"[{Name}] ------ enter into Dropdown ShowList ------");

            // An empty list never opens. That leaves no item to focus and nothing for the list to
            // take focus for.
            if (optionList == null || optionList.NumOfItem == 0)
            {
                return;
            }
            TNLog.D($"[{Name}] Item count: {optionList.NumOfItem} focusItemIndex: {optionList.FocusItemIndex} selectItemIndex: {optionList.SelectItemIndex}");
            //Set the focus item if selected item is choosen
            if (optionList.SelectItemIndex >= 0 && optionList.SelectItemIndex < ListItemNumbers)
            {
                optionList.FocusItemIndex = optionList.SelectItemIndex;
            }
            else
            {
                optionList.FocusItemIndex = 0;
            }

            // A running close animation is cancelled so it does not animate PositionY against the
            // open animation.
            if (listCloseAniPlayer != null && listCloseAniPlayer.State == AnimationPlayer.States.Playing)
            {
                listCloseAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }

            if (listOpenAniPlayer == null)
            {
                listOpenAniPlayer = new AnimationPlayer(optionList, TVMotionType.Show, AnimatorType.NUIAnimator);
                listOpenAniPlayer.Finished += OnListOpenAniFinished;
            }
            // The player is reused on every open, so its parameters are cleared and queued again.
            // First come the default Show motion, then the PositionY slide.
            listOpenAniPlayer.Clear();
            listOpenAniPlayer.AnimateTo(listOpenAniPlayer.DefaultParam);

            AnimationParameter popupAniParam = listOpenAniPlayer.DefaultParam.Clone();
            popupAniParam.Property = "PositionY";

            if (dropdownAttrs.ListPosition == ListPosition.Up)
            {
                // For Up, OnUpdate set the list's pivot to BottomCenter, so this Y places the
                // list's bottom edge and the list grows upward from it.
                popupAniParam.DestinationValue = Constants.ORIGIN_POSITIONY + Constants.SHADOW_MARGIN;
            }
            else
            {
                // For Down, the list's top edge stops SHADOW_MARGIN above the button's bottom.
                // With the button 84 high, that is 84 minus SHADOW_MARGIN. A null ListPosition
                // takes this branch.
                popupAniParam.DestinationValue = dropdownButton.SizeHeight - Constants.SHADOW_MARGIN;
            }

            listOpenAniPlayer.AnimateTo(popupAniParam);
            listOpenAniPlayer.Play();
        }
        /// <summary>
        /// Hide option list
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public void HideList()
        {
            TNLog.I($"[{Name}] ------ enter into Dropdown HideList ------");

            // A running open animation is cancelled before closing, so the list does not keep
            // sliding open.
            if (listOpenAniPlayer != null && listOpenAniPlayer.State == AnimationPlayer.States.Playing)
            {
                listOpenAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
            }

            if (listCloseAniPlayer == null)
            {
                listCloseAniPlayer = new AnimationPlayer(optionList, TVMotionType.Hide, AnimatorType.NUIAnimator);
            }
            listCloseAniPlayer.Clear();
            listCloseAniPlayer.AnimateTo(listCloseAniPlayer.DefaultParam);
            AnimationParameter popupAniParam = listCloseAniPlayer.DefaultParam.Clone();
            popupAniParam.Property = "PositionY";
            if (dropdownAttrs != null && dropdownAttrs.ListPosition == ListPosition.Up)
            {
                // The close animation returns the list to where it started. For Up, that is the
                // button height set in OnUpdate. For Down or null, it is ORIGIN_POSITIONY.
                popupAniParam.DestinationValue = dropdownButton.SizeHeight;
            }
            else
            {
                popupAniParam.DestinationValue = Constants.ORIGIN_POSITIONY;
            }
            listCloseAniPlayer.AnimateTo(popupAniParam);
            listCloseAniPlayer.Play();
        }

        /// <summary>
        /// Dispose Control.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="type">DisposeTypes.Implicit is for n-precessing for finalizer call, Tizen.NUI will dispose NUI instance when It called from Dispose()</param>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Child views and animation players are released only on explicit disposal. Both paths
            // still reach base.Dispose.
            if (type == DisposeTypes.Explicit)
            {
                // Release your own Disposable objects.
                // For example tizen object should be released here.
                if (dropdownButton != null)
                {
                    this.Remove(dropdownButton);
                    // The click handler is detached before disposal so the released button holds
                    // no reference back to this control.
                    dropdownButton.ClickedEvent -= ClickEventHandler;
                    dropdownButton.Dispose();
                    dropdownButton = null;
                }
                if (optionList != null)
                {
                    Window.Instance.Remove(optionList);
                    optionList.OptionListEvent -= OnOptionListEvent;
                    optionList.Dispose();
                    optionList = null;
                }
                if (listOpenAniPlayer != null)
                {
                    // Finished is detached before Stop. Any completion raised by stopping can then
                    // no longer reach OnListOpenAniFinished after the list is released.
                    listOpenAniPlayer.Finished -= OnListOpenAniFinished;
                    listOpenAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    listOpenAniPlayer.Dispose();
                    listOpenAniPlayer = null;
                }
                if (listCloseAniPlayer != null)
                {
                    listCloseAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    listCloseAniPlayer.Clear();
                    listCloseAniPlayer.Dispose();
                    listCloseAniPlayer = null;
                }
            }
            base.Dispose(type);
        }

        /// <summary>
        /// This function update and re-draw visual
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="attrs">A set of Attributes class</param>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.D($"[{Name}] Width: {SizeWidth} Height: {SizeHeight}");

            // Only the first call stores the attributes and sets the Up pivot and position. Later
            // calls apply a non-null set only when it is a different object from the stored one.
            // They do not redo the pivot.
            if (this.attrs == null)
            {
                this.attrs = attrs;

                dropdownAttrs = attrs as Attributes;
                SetAttribute(dropdownAttrs);
                if (dropdownAttrs?.ListPosition == ListPosition.Up)
                {
                    //Do some properties changes
                    optionList.PivotPoint = PivotPoint.BottomCenter;
                    optionList.PositionY = dropdownButton.SizeHeight;
                }
            }
            else
            {
                dropdownAttrs = attrs as Attributes;
                Attributes src = this.attrs as Attributes;
                Attributes des = attrs as Attributes;

                if (des != null && src != des)
                {
                    SetAttribute(des);
                }
            }
        }

        /// <summary>
        /// Be called when this control gained focus
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override void OnFocusGained()
        {
            TNLog.I(">>>>>>>>> [" + Name + "]");

            // If the button is in the Selected state when focus returns, the list is reopened.
            // Otherwise the button takes focus.
            if (dropdownButton.CurrentState == Button.States.Selected)
            {
                //When the dropdownButton state is selected
                ShowList();
            }
            else {
                FocusedControl = dropdownButton;
            }
        }

        /// <summary>
        /// Be called when this control lost focus
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override void OnFocusLost()
        {
            TNLog.I("[" + Name + "] <<<<<<<<<");

            //When the dropdownButton state is Selected
            if (dropdownButton.CurrentState == Button.States.Selected)
            {
                FocusedControl = dropdownButton;
                HideList();
            }
            FocusedControl = null;
        }

        /// <summary>
        /// Initialize member instances
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        private void Initialize()
        {
            dropdownButton = new DropdownButton()
            {
                Name = "DropdownButton",
                PositionUsesPivotPoint = false,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.Center,
                Position = new Position(0, 0, 0),
            };
            this.Add(dropdownButton);

            // The list uses a top-center pivot and parent origin, so it is centred horizontally on
            // the Dropdown.
            optionList = new OptionList()
            {
                Name = "OptionList",
                PositionUsesPivotPoint = true,
                PivotPoint = PivotPoint.TopCenter,
                ParentOrigin = ParentOrigin.TopCenter,
                Position = new Position(0, 0, 0),
            };
            this.Add(optionList);

            // The list starts fully transparent and is shown only through ShowList's animation.
            optionList.Opacity = 0;

            // The list is added after the button. Raising the button keeps it drawn above the list
            // where they overlap, as when a Down list starts SHADOW_MARGIN above the button's
            // bottom edge.
            dropdownButton.RaiseToTop();

            dropdownButton.ClickedEvent += ClickEventHandler;
            optionList.OptionListEvent += OnOptionListEvent;
        }

        /// <summary>
        /// Key event process
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="key">A Key object</param>
        public override bool OnKey(Key key)
        {
            // Without a focused child the key is not consumed, so it can be handled elsewhere.
            if (FocusedControl == null)
            {
                TNLog.W("[" + Name + "] FocusedControl is null !!");
                return false;
            }

            TNLog.I($"[{Name}] Key State: {key.State} name: {key.KeyPressedName} focusedControl: {FocusedControl?.Name}");
            if (FocusedControl == optionList)
            {
                if (key.State == Key.StateType.Down)
                {
                    if (key.KeyPressedName == "Up")
                    {
                        optionList.Move("Up");
                    }
                    else if (key.KeyPressedName == "Down")
                    {
                        optionList.Move("Down");
                    }
                    else if (key.KeyPressedName == "BackSpace" || key.KeyPressedName == "XF86Back")
                    {
                        FocusedControl = dropdownButton;
                        HideList();
                    }
                    else if (key.KeyPressedName == "Return")
                    {
                        // Return is the only key passed on to the list itself. The other keys are
                        // handled by the Dropdown.
                        optionList.OnKey(key);
                    }
                }
                // While the list has focus, every key is consumed, whether it is a key-up event or
                // a key not handled here. Focus cannot leave the dropdown by key until the list
                // closes.
                return true;
            }
            else if (FocusedControl == dropdownButton)
            {
                return FocusedControl.OnKey(key);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The Click event handler
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="source">The instance of dropdown button</param>
        /// <param name="e">ClickEventArgs object</param>
        private void ClickEventHandler(object source, Button.ClickEventArgs e)
        {
            TNLog.D("[" + Name + "] ------ enter into Dropdown ClickEventHandler ------");

            if (FocusedControl == dropdownButton)
            {
                ShowList();
            }
            else if (FocusedControl == optionList)
            {
                FocusedControl = dropdownButton;
                HideList();
            }
        }

        /// <summary>
        /// Focus goes to the list only after the open animation ends, so keys pressed while it is
        /// still opening are handled by the button.
        /// </summary>
        private void OnListOpenAniFinished(object sender, EventArgs e)
        {
            FocusedControl = optionList;
        }

        /// <summary>
        /// Handle option list event
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="o">The sender</param>
        /// <param name="e">The parameter</param>
        private void OnOptionListEvent(object o, ListView.ListEventArgs e)
        {
            switch (e.EventType)
            {
                case ListView.ListEventType.FocusChange:
                    // Focus moves within the list need no action here.
                    break;
                case ListView.ListEventType.FocusMoveOut:
                    //If listPosition is Down, up focus Key Action can trigger focus get out event, hide list
                    //If listPosition is Up, down focus Key Action can trigger focus get out event, hide list
                    TNLog.D($"[{Name}] Focus move out, direction: {(Direction)e.param[0]}");
                    // param[0] carries a Direction as an int. The list closes only when focus
                    // leaves in the direction opposite to ListPosition. Leaving in any other
                    // direction keeps it open.
                    if ((dropdownAttrs.ListPosition == ListPosition.Up && e.param[0] == (int)(Direction.Down))
                        || (dropdownAttrs.ListPosition == ListPosition.Down && e.param[0] == (int)(Direction.Up)))
                    {
                        FocusedControl = dropdownButton;
                        HideList();
                    }
                    break;
                case ListView.ListEventType.ItemSelected:
                    // The order matters. Focus returns to the button, the selection is committed,
                    // and the button text is updated before the list hides. Listeners are told
                    // last, so they already see the new SelectedListItemIndex and ButtonText.
                    FocusedControl = dropdownButton;
                    optionList.SelectItemIndex = optionList.FocusItemIndex;
                    dropdownButton.Text = optionList.TextString(optionList.SelectItemIndex);
                    if (VoiceTexts != null || TranslatableVoiceTexts != null)
                    {
                        dropdownButton.VoiceTexts = null;
                    }
                    HideList();
                    ItemSelectedEventArgs selectArgs = new ItemSelectedEventArgs()
                    {
                        SelectedItemIndex = optionList.SelectItemIndex
                    };

                    ItemSelectedHandler(this, selectArgs);
                    break;
            }
        }

        /// <summary>
        /// Set attribute
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="attrs">A set of Attributes class</param>
        /// <exception cref="InvalidOperationException">InvalidOperationException thrown when the View is in an invalid state.</exception>
        private void SetAttribute(Attributes attrs)
        {
            TNLog.D("[" + Name + "] ------ enter into Dropdown SetAttributes ------");
            if (attrs != null)
            {
                if (attrs.DropdownButtonAttrs != null)
                {
                    // The button is given a fixed height of 84 and the Dropdown's width at the
                    // time attributes are applied.
                    dropdownButton.Size = new Size(SizeWidth, 84);
                    dropdownButton.Update(attrs.DropdownButtonAttrs);
                }

                if (attrs.OptionlistAttrs != null)
                {
                    optionList.Update(attrs.OptionlistAttrs);
                }
            }
        }

        /// <summary>
        /// Does nothing when no listener is subscribed.
        /// </summary>
        private void ItemSelectedHandler(object sender, ItemSelectedEventArgs e)
        {
            itemSelectedHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Provides data for the item selected event.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public class ItemSelectedEventArgs : EventArgs
        {
            /// <summary>
            /// The selected item index
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public int SelectedItemIndex;
        }
    }
}
