/*
 * Shows a fixed-size list of menu item titles on a parent layout, placed from a given point with a
 * small shift that depends on the UI direction, and reports leaving the list through MenuReturned.
 * The constructor builds and fills the list; SetPosition, ShowMenu and TrySetFocus then act on it,
 * and HideMenu or Dispose ends it. focusIndex is shared state: ShowMenu sets it to the first item,
 * key-driven focus changes update it, OnKeyEvent reads it to decide when Up leaves the menu, and
 * HideMenu resets it to -1. Item Show and Hide callbacks run with the menu, and Selected runs on a
 * click.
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
    internal class LauncherMenu
    {
        /// <summary>
        /// Raised from HideMenu once the list is hidden, and only if the menu was showing.
        /// </summary>
        public Action Destroyed { get; set; }
        /// <summary>
        /// Raised on Back, on Up from the top item, and from TrySetFocus when the list is empty.
        /// </summary>
        public Action MenuReturned { get; set; }
        /// <summary>
        /// Set by ShowMenu and cleared by HideMenu, which returns early while it is false.
        /// </summary>
        public bool FlagShow { get; private set; }

        ListOption buttonListOption = null;
        Layout parent = null;
        List<MenuItemData> dataList = null;
        /// <summary>
        /// Used as the list's whole size whatever the item count; its width also shifts the list
        /// left in SetPosition.
        /// </summary>
        UnitSize normalSize = new UnitSize(39, 28);

        /// <summary>
        /// Index of the key-focused item, or -1 while the menu is hidden.
        /// </summary>
        protected int focusIndex = -1;

        public LauncherMenu(List<MenuItemData> datas, Layout parent)
        {
            this.parent = parent;
            dataList = datas;

            CreateButtons();
        }

        void CreateButtons()
        {
            Log.Debug("", "CreateButtons");
            buttonListOption = new ListOption("P_ListOption_01") { Padding = new Extents((ushort)3, (ushort)0, (ushort)2, (ushort)0) };
            buttonListOption.Name = "buttonListOption";
            buttonListOption.ItemHeight = 10;
            (buttonListOption.GetElement("ListV") as ListV ).KeyEvent += OnKeyEvent;
            buttonListOption.ItemClickEvent += OnItemClickEvent;
            buttonListOption.ListEvent += OnListEvent;
            buttonListOption.UnitSize = normalSize;
            parent.Add(buttonListOption);

            List<ListOption.ItemData> listButtonData = new List<ListOption.ItemData>();
            for (int i = 0; i < dataList.Count; i++)
            {
                // A null data entry gives an empty title, keeping list indices aligned with
                // dataList for OnItemClickEvent.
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
            // Detaches from the parent and removes the three handlers CreateButtons attached, then
            // disposes the list.
            parent.Remove(buttonListOption);
            buttonListOption.ItemClickEvent -= OnItemClickEvent;
            buttonListOption.ListEvent -= OnListEvent;
            (buttonListOption.GetElement("ListV") as ListV).KeyEvent -= OnKeyEvent;
            buttonListOption.Dispose();
        }

        public void SetPosition(UnitPosition pos)
        {
            Log.Debug("", "SetPosition");
            // In LTR with pos.X of 100: 100 - 39/2 - 2 = 100 - 19 - 2 = 79; in RTL the same point
            // gives 83. The Y value subtracts the list's current Y position, not its height.
            int offset = SystemProperty.Instance.UIDirection == UIDirection.RTL ? 2 : -2;
            int posX = pos.X - normalSize.Width / 2 + offset;
            int posY = pos.Y - buttonListOption.UnitPositionY;

            buttonListOption.UnitPosition = new UnitPosition(posX, posY);
            (buttonListOption as ComponentBase).UpdateLayout();
        }

        public void TrySetFocus()
        {
            if (buttonListOption.NumOfItem > 0)
            {
                // Focus starts on the top item, matching the focusIndex set in ShowMenu; an empty
                // list returns from the menu at once.
                buttonListOption.SetFocusTo(0);
            }
            else
            {
                MenuReturned?.Invoke();
            }
        }

        public void ShowMenu()
        {
            Log.Debug(GetType().Name + ".ShowMenu");
            // PlayShowTts reads the title at this index, so the value must be in place before the
            // call; with an empty list the title is left out of the speech.
            focusIndex = 0;
            buttonListOption.Show();
            PlayShowTts();
            FlagShow = true;
            foreach (MenuItemData item in dataList)
            {
                item.Show?.Invoke();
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
            // Destroyed fires after the list and its items are hidden but before the focus index
            // and flag are reset.
            Destroyed?.Invoke();
            focusIndex = -1;
            FlagShow = false;
        }

        void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            Log.Debug(string.Format("OnItemClickEvent Group = {0}, item = {1}", e.GroupIndex, e.ItemIndex));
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

            // Touch focus changes are ignored, so focusIndex follows key navigation only.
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

        /// <summary>
        /// Returns true to consume the key. Back, and Up on the top item, leave the menu through
        /// MenuReturned; Left, Right, and Down on the bottom item are swallowed so focus stays put.
        /// Any other key, and every key release, falls through to the list.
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
                        if (focusIndex == buttonListOption.NumOfItem-1)
                        {
                            return true;
                        }
                        break;
                    case "Up":
                        if (focusIndex == 0)
                        {
                            MenuReturned?.Invoke();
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
            // Focus moving to any type other than the launcher menu hides it.
            if (newFocus.Type != FocusType.LauncherMenu)
            {
                HideMenu(animate);
            }
        }

        /// <summary>
        /// Nothing is spoken while TTS is off. The text is the list label, then the count (the
        /// Items format with the count when there are 2 or more, else the singular Item text, also
        /// for an empty list), then the title at focusIndex if that index is in range.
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
            {
                tts += " " + dataList[focusIndex]?.Title;
            }
            TtsWrapper.GetInstance().Play(tts, TtsWrapper.ContentPosition.Total);
        }
    }
}
