/*
 * Shows a vertical list of menu item titles on a parent layout, placed so it sits above a given
 * point and is pulled left of it by half its width, and reports leaving the list through
 * MenuReturned. The constructor builds and fills the list; SetPosition, ShowMenu and TrySetFocus
 * then act on it, and HideMenu or Dispose ends it. focusIndex is shared state: ShowMenu sets it to
 * the last item, key-driven focus changes update it, OnKeyEvent reads it to decide when Down
 * leaves the menu, and HideMenu resets it to -1. Each item's Show and Hide callbacks run as the
 * menu shows and hides, and Selected runs on a click.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    using Log = Tizen.TV.Service.CoBA.Common.FSLogger;
    internal class AcceleratorMenu
    {
        /// <summary>
        /// Raised from HideMenu after the list is hidden, and only when the menu was showing.
        /// </summary>
        public Action Destroyed { get; set; }
        /// <summary>
        /// Raised when the user leaves the menu: on Back, on Down from the bottom item, or from
        /// TrySetFocus when the list has no items.
        /// </summary>
        public Action MenuReturned { get; set; }
        /// <summary>
        /// True between ShowMenu and HideMenu; HideMenu returns at once while it is false, so a
        /// second hide raises no second Destroyed.
        /// </summary>
        public bool FlagShow { get; private set; }

        ListOption buttonListOption = null;
        Layout parent = null;
        List<MenuItemData> dataList = null;
        /// <summary>
        /// Only the width is read, in SetPosition; the list's real height is computed from the item
        /// count in CreateButtons.
        /// </summary>
        UnitSize normalSize = new UnitSize(39, 19);

        /// <summary>
        /// Index of the focused item as last reported by key navigation, or -1 while the menu is
        /// hidden.
        /// </summary>
        protected int focusIndex = -1;

        public AcceleratorMenu(List<MenuItemData> datas, Layout parent)
        {
            this.parent = parent;
            dataList = datas;

            CreateButtons();
        }

        void CreateButtons()
        {
            Log.Debug("", "CreateButtons");
            buttonListOption = new ListOption("P_ListOption_01") { Padding = new Extents((ushort)3, (ushort)0, (ushort)2, (ushort)0) };
            buttonListOption.Name = "buttonListOption2";
            buttonListOption.ItemHeight = 10;
            buttonListOption.RowGap = 0;
            (buttonListOption.GetElement("ListV") as ListV).KeyEvent += OnKeyEvent;
            buttonListOption.ItemClickEvent += OnItemClickEvent;
            buttonListOption.ListEvent += OnListEvent;
            // Height grows with the item count: with 3 items and ItemHeight 10 it is 10*3 + 8 + 3
            // - 2 = 39 units.
            buttonListOption.UnitSize = new UnitSize(39, buttonListOption.ItemHeight * dataList.Count + 8 + dataList.Count - 2);
            parent.Add(buttonListOption);

            List<ListOption.ItemData> listButtonData = new List<ListOption.ItemData>();
            for (int i = 0; i < dataList.Count; i++)
            {
                // A null data entry becomes an empty title, so list item indices still match
                // dataList indices.
                ListOption.ItemData item = new ListOption.ItemData
                {
                    MainText = dataList[i]?.Title ?? string.Empty
                };
                listButtonData.Add(item);
            }
            buttonListOption.AddData(listButtonData);
        }

        public void Dispose()
        {
            Log.Debug("", "Dispose");
            // Undoes what CreateButtons set up: removal from the parent and the three handlers,
            // then disposal of the list.
            parent.Remove(buttonListOption);
            buttonListOption.ItemClickEvent -= OnItemClickEvent;
            buttonListOption.ListEvent -= OnListEvent;
            (buttonListOption.GetElement("ListV") as ListV).KeyEvent -= OnKeyEvent;
            buttonListOption.Dispose();
        }

        void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            Log.Debug(string.Format("OnItemClickEvent Group = {0}, item = {1}", e.GroupIndex, e.ItemIndex));
            // The clicked index is used directly on dataList, which holds because CreateButtons
            // added one list item per entry in the same order.
            dataList[e.ItemIndex]?.Selected?.Invoke();
        }

        void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            Component obj = (e.data as object[])[1] as Component;
            int beforeGroup = e.param[0];
            int afterGroup = e.param[1];
            int beforeItem = e.param[2];
            int afterItem = e.param[3];
            Log.Debug(string.Format("LastFocus : {0} LastFocus : {1}", beforeItem, afterItem));

            // Only key-driven focus changes update focusIndex; a touch focus change leaves it as
            // it was.
            switch (e.EventType)
            {
                case ListBase.ListEventType.FOCUSED_ITEM_CHANGED_BY_KEY:
                    focusIndex = afterItem;
                    break;
                case ListBase.ListEventType.FOCUSED_ITEM_CHANGED_BY_TOUCH:
                    break;
                default:
                    break;
            }
        }

        public void SetPosition(UnitPosition pos)
        {
            Log.Debug("", "SetPosition");
            // Integer division: with a width of 39 the list moves 19 units left of pos.X. The Y
            // offset is the list's own height, so its bottom edge lands on pos.Y.
            int posX = pos.X - normalSize.Width / 2;
            int posY = pos.Y - buttonListOption.UnitSizeHeight;

            buttonListOption.UnitPosition = new UnitPosition(posX, posY);
            (buttonListOption as ComponentBase).UpdateLayout();
        }

        public void TrySetFocus()
        {
            // Focus starts on the bottom item, matching the focusIndex that ShowMenu sets; with no
            // items the menu is left at once.
            if (buttonListOption.NumOfItem > 0)
            {
                buttonListOption.SetFocusTo(buttonListOption.NumOfItem - 1);
            }
            else
            {
                MenuReturned?.Invoke();
            }
        }

        public void ShowMenu(bool dim)
        {
            Log.Debug(GetType().Name + ".ShowMenu");
            // Must be set before PlayShowTts, which reads the title at this index. With an empty
            // list this is -1, and the title is then left out of the speech.
            focusIndex = buttonListOption.NumOfItem - 1;
            buttonListOption.Show();
            PlayShowTts();
            FlagShow = true;

            foreach (MenuItemData item in dataList)
            {
                item.Show?.Invoke();
            }

            // With dim every item is disabled, otherwise every item is enabled again, so a dimmed
            // earlier showing does not carry over.
            if (dim)
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    buttonListOption.DisableItem(i, true);
                }
            }
            else
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    buttonListOption.DisableItem(i, false);
                }
            }
        }

        public void HideMenu(bool animate)
        {
            Log.Debug($"{GetType().Name}.HideMenu animate={animate}, FlagShow = {FlagShow}");

            if (!FlagShow)
                return;

            foreach (MenuItemData item in dataList)
            {
                item.Hide?.Invoke();
            }

            buttonListOption.Hide();
            // Destroyed fires after the list and its items are hidden but before focusIndex and
            // FlagShow are reset.
            Destroyed?.Invoke();
            focusIndex = -1;
            FlagShow = false;
        }

        /// <summary>
        /// Returns true to consume the key. Left and Right are always swallowed; Up on the top item
        /// is swallowed so focus stays in the list; Back and Down on the bottom item leave the menu
        /// through MenuReturned. Other keys and all key releases pass on to the list.
        /// </summary>
        bool OnKeyEvent(object source, View.KeyEventArgs keyEventArgs)
        {
            if (keyEventArgs.Key.State == Key.StateType.Down)
            {
                Log.Debug("On " + source.GetType().Name + " key pressed, key name is " + keyEventArgs.Key.KeyPressedName);
                switch (keyEventArgs.Key.KeyPressedName)
                {
                    case "XF86Back":
                        MenuReturned?.Invoke();
                        return true;
                    case "Left":
                    case "Right":
                        return true;
                    case "Down":
                        if (focusIndex == buttonListOption.NumOfItem - 1)
                        {
                            MenuReturned?.Invoke();
                            return true;
                        }
                        break;
                    case "Up":
                        if (focusIndex == 0)
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        public void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            Log.Debug("");
            // Focus moving to any type other than the accelerator menu hides it; the FlagShow
            // check in HideMenu makes repeated calls return at once.
            if (newFocus.Type != FocusType.AcceleratorMenu)
            {
                HideMenu(animate);
            }
        }

        /// <summary>
        /// Nothing is spoken while TTS is off. Otherwise the text is the list label, then the count
        /// (for 3 items the Items format filled with "3", for 1 or 0 items the singular Item text),
        /// then the title at focusIndex when that index is in range.
        /// </summary>
        protected void PlayShowTts()
        {
            if (!TtsWrapper.GetInstance().FlagEnable())
                return;
            string tts = ResourceTts.Text(ResourceTts.TextType.MenuList) + " ";
            if (dataList.Count > 1)
            {
                tts += string.Format(ResourceTts.Text(ResourceTts.TextType.Items), dataList.Count.ToString());
            }
            else
            {
                tts += ResourceTts.Text(ResourceTts.TextType.Item);
            }
            if (focusIndex >= 0 && focusIndex < dataList.Count)
                tts += " " + dataList[focusIndex]?.Title;
            TtsWrapper.GetInstance().Play(tts, TtsWrapper.ContentPosition.Total);
        }
    }
}
