/*
 * Builds a vertical list of menu buttons from MenuItemData entries inside a parent Layout, plays a
 * scale and opacity animation when it is shown, and sends list clicks, focus changes and key
 * presses back to per-item callbacks and to the Destroyed and MenuReturned actions. CreateButtons
 * must run before TrySetFocus, ShowMenu or HideMenu, because those use the list and animation it
 * creates without checking them. FlagShow and focusIndex record whether the menu is shown and
 * which item has focus; both the key handler and speech output read focusIndex. Dispose removes
 * the list from its parent and unhooks its events; OnFocusTransition hides and disposes the menu
 * once focus moves to a different menu type.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class BaseMenu
    {
        /// <summary>
        /// Scale the list starts from on each show; the animation grows it from here to
        /// showMenuScaleFactor.
        /// </summary>
        private static Vector3 hideMenuScaleFactor = new Vector3(0.95f, 0.95f, 1.0f);
        private static Vector3 showMenuScaleFactor = new Vector3(1.0f, 1.0f, 1.0f);

        /// <summary>
        /// The width stays at 39, but the constructor replaces the height based on the item count.
        /// </summary>
        protected UnitSize normalSize = new UnitSize(39, 28);

        protected List<MenuItemData> dataList = null;
        protected FocusType currentType = FocusType.LauncherMenu;
        protected ListOption buttonListOption = null;
        private Layout parent = null;

        private FluxAnimation showMenuAni = null;

        protected int buttonItemHeight = 10;
        protected int defaultFocusIndex = 0;
        /// <summary>
        /// -1 means the menu is hidden. ShowMenu sets it to defaultFocusIndex and Focus list events
        /// keep it updated, so Up and Down can tell when focus is on the first or last item.
        /// </summary>
        private int focusIndex = -1;
        /// <summary>
        /// While true, the next spoken announcement starts with the menu intro and item count.
        /// PlayShowTts clears it and a ListChanged event sets it again.
        /// </summary>
        private bool isFirst = true;

        public Action Destroyed { get; set; }
        public Action MenuReturned { get; set; }


        public bool FlagShow { get; private set; }

        public BaseMenu(List<MenuItemData> datas, Layout parent)
        {
            this.parent = parent;
            dataList = datas;
            // The height is one 10-unit row per item plus 8, plus the item count minus 2. For 3
            // items that is 30+8+1 = 39, and for 1 item it is 18-1 = 17. datas must be non-null
            // because Count is read here.
            normalSize.Height = (buttonItemHeight * dataList.Count + 8) + (dataList.Count - 2);
        }

        public void CreateButtons()
        {
            FSLogger.Debug();
            buttonListOption = new ListOption("P_ListOption_01") { Padding = new Extents(3, 0, 2, 0) };
            // The name suffix depends on currentType, so launcher and accelerator lists get
            // different names.
            buttonListOption.Name = "bListOption" + (currentType == FocusType.LauncherMenu ? "_Laun" : "_Acce");
            buttonListOption.ItemHeight = 10;
            if (currentType == FocusType.AcceleratorMenu)
            {
                buttonListOption.RowGap = 0;
            }

            // Key presses are handled on the inner ListV element. If that element is not found,
            // Back, Up and Down are not intercepted.
            ListV listv = buttonListOption.GetElement("ListV") as ListV;
            if (listv != null)
            {
                listv.KeyEvent += OnKeyEvent;
            }
            buttonListOption.ItemClickEvent += OnItemClickEvent;
            buttonListOption.ListEvent += OnListEvent;

            buttonListOption.UnitSize = normalSize;
            parent.Add(buttonListOption);

            List<ListOption.ItemData> itemList = new List<ListOption.ItemData>();

            for (int i = 0; i < dataList.Count; i++)
            {
                ListOption.ItemData itemData = new ListOption.ItemData()
                {
                    MainText = dataList[i]?.Title ?? string.Empty,
                };
                itemList.Add(itemData);
            }

            buttonListOption.AddData(itemList);

            // The animation is built once per instance. Dispose sets it to null, so a
            // CreateButtons call after Dispose builds it again.
            if (showMenuAni == null)
            {
                showMenuAni = new FluxAnimation(500)
                {
                    Looping = false,
                    EndAction = Tizen.NUI.Animation.EndActions.StopFinal,
                };
                showMenuAni.Clear();
                // Scale runs over the full 500 ms with an elastic curve while opacity reaches 1
                // after 200 ms. ShowMenu sets opacity 0.5 and the smaller scale first, so these
                // are the values the animation starts from.
                showMenuAni.AnimateTo(buttonListOption, "Scale", showMenuScaleFactor, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_ELASTIC);
                showMenuAni.AnimateTo(buttonListOption, "Opacity", 1, 0, 200, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
            }
        }

        public void Dispose()
        {
            FSLogger.Debug();
            // The animation is stopped and released before the list it targets is disposed.
            if (showMenuAni != null)
            {
                showMenuAni.Stop();
                showMenuAni.Clear();
                showMenuAni.Dispose();
                showMenuAni = null;
            }

            if (buttonListOption != null)
            {
                parent.Remove(buttonListOption);
                buttonListOption.ItemClickEvent -= OnItemClickEvent;
                buttonListOption.ListEvent -= OnListEvent;

                ListV listv = buttonListOption.GetElement("ListV") as ListV;
                if (listv != null)
                {
                    listv.KeyEvent -= OnKeyEvent;
                }

                buttonListOption.Dispose();
                buttonListOption = null;
            }
        }

        /// <summary>
        /// The base version only logs, so subclasses that need a position must override it.
        /// </summary>
        public virtual void SetPosition(UnitPosition pos)
        {
            FSLogger.Debug();
        }

        public void TrySetFocus()
        {
            // With items present, focus moves to defaultFocusIndex while the list is hidden and
            // then the list is shown again. An empty list raises MenuReturned instead.
            if (buttonListOption.NumOfItem > 0)
            {
                buttonListOption.Hide();
                buttonListOption.SetFocusTo(defaultFocusIndex);
                buttonListOption.Show();
            }
            else
            {
                MenuReturned?.Invoke();
            }
        }

        public void ShowMenu()
        {
            FSLogger.Debug($"{GetType().Name}.ShowMenu");
            // Resetting the focus index on every show keeps the Up/Down edge checks in step with
            // the focus set by TrySetFocus.
            focusIndex = defaultFocusIndex;
            buttonListOption.Opacity = 0.5f;
            buttonListOption.Scale = hideMenuScaleFactor;
            buttonListOption.Show();

            FlagShow = true;

            // Each item's Show callback runs, and its Enable flag sets whether its button is
            // disabled. A null entry, or one without a flag result, stays enabled.
            for (int i = 0; i < dataList.Count; i++)
            {
                dataList[i]?.Show?.Invoke();
                if (dataList[i]?.Enable ?? true)
                {
                    buttonListOption.DisableItem(i, false);
                }
                else
                {
                    buttonListOption.DisableItem(i, true);
                }
            }

            // Stopping first makes a repeated show restart the animation from the start values set
            // above.
            showMenuAni.Stop();
            showMenuAni.Play();
        }

        public void HideMenu(bool animate)
        {
            FSLogger.Debug($"{GetType().Name}.HideMenu animate={animate}, FlagShow = {FlagShow}");
            // Returning early when the menu is not shown means item Hide callbacks and Destroyed
            // run once per show. The animate argument is only logged.
            if (!FlagShow)
            {
                return;
            }

            // Like ShowMenu, this loop skips null entries.
            foreach (MenuItemData data in dataList)
            {
                data?.Hide?.Invoke();
            }

            buttonListOption.Hide();
            Destroyed?.Invoke();

            focusIndex = -1;
            FlagShow = false;
        }

        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.Error($"itemIndex = {e.ItemIndex}, listCount = {dataList.Count}");
            // Indices at or past the end of dataList are ignored, so a list with more rows than
            // data entries does not throw here.
            if (dataList.Count > e.ItemIndex)
            {
                dataList[e.ItemIndex]?.Selected?.Invoke();
            }
        }

        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            Tizen.TV.FLUX.Component.Component component = ((object[])e.data)[1] as Tizen.TV.FLUX.Component.Component;

            int behavior, type;
            int layoutRow, layoutCol;
            // The four param values are read in a fixed order: behavior, type, row, column.
            behavior = e.param[0];
            type = e.param[1];
            layoutRow = e.param[2];
            layoutCol = e.param[3];

            FSLogger.Debug($"{e.EventType}, Focus to : ({layoutRow}, {layoutCol})");

            switch (e.EventType)
            {
                case ListBase.ListEventType.Focus:
                    // A focus change passes (old group, old item, new group, new item), so the
                    // fourth value, read here as the column, is the focused item's index.
                    focusIndex = layoutCol;
                    // Speech plays only when the new focus points at an existing data entry.
                    if (focusIndex >= 0 && dataList.Count > focusIndex)
                    {
                        PlayShowTts();
                    }
                    break;

                case ListBase.ListEventType.ListChanged:
                    // After the list content changes, the next focus announcement includes the
                    // intro again.
                    isFirst = true;
                    break;
            }
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs keyEventArgs)
        {
            // Only key-down events are handled. Returning true consumes the key, and false lets
            // the list handle it as normal.
            if (Key.StateType.Down == keyEventArgs.Key.State)
            {
                FSLogger.Debug($"On {source.GetType().Name} key pressed, key name is {keyEventArgs.Key.KeyPressedName}");
                switch (keyEventArgs.Key.KeyPressedName)
                {
                    case "XF86Back":
                        MenuReturned?.Invoke();
                        return true;
                    // Horizontal keys are consumed so focus cannot leave the vertical list
                    // sideways.
                    case "Left":
                    case "Right":
                        return true;
                    case "Down":
                        // On the last item, for example index 2 of 3, Down is always consumed.
                        // Only the accelerator menu also raises MenuReturned.
                        if (focusIndex == buttonListOption.NumOfItem - 1)
                        {
                            if (FocusType.AcceleratorMenu == currentType)
                            {
                                MenuReturned?.Invoke();
                            }
                            return true;
                        }
                        break;
                    case "Up":
                        // On the first item Up is always consumed, and only the launcher menu
                        // raises MenuReturned. The two menu types exit in opposite directions.
                        if (focusIndex == 0)
                        {
                            if (FocusType.LauncherMenu == currentType)
                            {
                                MenuReturned?.Invoke();
                            }
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.Debug();
            // The menu stays open while the new focus type matches its own type. Otherwise it
            // hides and then disposes, in that order, so the Hide callbacks and Destroyed run
            // while the list still exists.
            if ((FocusType.LauncherMenu == currentType && FocusType.LauncherMenu != newFocus.Type)
                || (FocusType.AcceleratorMenu == currentType && FocusType.AcceleratorMenu != newFocus.Type))
            {
                HideMenu(animate);
                Dispose();
            }
        }

        /// <summary>
        /// On the first announcement with 3 items, the text is the MainMenu text, a space, the
        /// TotalListTag format filled with "3", a space and the focused title. One item uses
        /// SingleTag instead of the count. Later announcements speak the title alone.
        /// </summary>
        private void PlayShowTts()
        {
            if (!TtsWrapper.GetInstance().FlagEnable())
            {
                return;
            }
            // This repeats the range check in OnListEvent, so the method fails with a log entry
            // rather than an exception if focusIndex is past the data.
            if (!(dataList.Count > focusIndex))
            {
                FSLogger.Error($"dataCount={dataList.Count}, focusIndex={focusIndex} is wrong!");
                return;
            }
            string ttsText = null;
            if (isFirst)
            {
                isFirst = false;
                ttsText = ResourceTts.Text(ResourceTts.TextType.MainMenu) + " ";
                if (dataList.Count > 1)
                {
                    ttsText += string.Format(ResourceTts.Text(ResourceTts.TextType.TotalListTag), dataList.Count.ToString());
                }
                else
                {
                    ttsText += ResourceTts.Text(ResourceTts.TextType.SingleTag);
                }
                ttsText += " " + dataList[focusIndex]?.Title;
            }
            else
            {
                ttsText = dataList[focusIndex]?.Title ?? string.Empty;
            }
            TtsWrapper.GetInstance().Play(ttsText, TtsWrapper.ContentPosition.Total);
        }

    }
}
