/*
 * Shows a vertical, scrolling stack of content layers, one per group tile of the view model, each
 * inside its own coloured background, with an up-arrow button below the last one. CreateViews
 * builds the scroll view and the button. LoadContent then keeps the number of backgrounds equal to
 * the number of groups, and creates, moves or destroys ContentLayerView objects so that only a
 * window around the selected index stays loaded. currentTileCount holds that index (-1 for none)
 * and is moved by Up/Down keys, the button and focus transitions. Root visibility from the view
 * model gates showing and focusing, and theme changes are forwarded to every loaded layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

using Tizen.TV.FLUX;
using FluxToolkit = Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Layout = Tizen.TV.FLUX.Component.Layout;
using View = Tizen.TV.FLUX.Component.ComponentBase;

using Color = Tizen.NUI.Color;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

using Animation = Tizen.TV.FLUX.FluxAnimation;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Contents Browser
    /// 
    /// Inserted ContentTiles into ContentLayer
    /// </summary>
    internal class ContentView : FSViewBase, IFocusActor
    {
        /// <summary>
        /// Source of the group tiles, the per-tile layer view models, root visibility and the
        /// parent tile; every layout decision in this class reads the group list from it.
        /// </summary>
        ContentViewModel contentVM;

        public enum ContentStatus
        {
            None,           // No hovering
            Partial,        // Partial hovering
            Full,           // Full hovering
        }

        /// <summary>
        /// Height in units of the arrow-button strip. It is added once to the background column
        /// height, so with 3 groups the column is 3 × CONTENTLAYER_HEIGHT + 24.
        /// </summary>
        const int BUTTONLAYER_HEIGHT = 24;

        //Layout.
        Layout rootLayout;

        /// <summary>
        /// Hierarchy built in CreateScrollView: rootLayout holds scrollView, which holds bgLayout;
        /// bgLayout holds one background per group followed by scrollButtonFrame with the arrow
        /// button.
        /// </summary>
        ScrollView scrollView = null;
        //scroll 背景
         Layout bgLayout = null;
        //scroll按钮透明底层
         Layout scrollButtonFrame = null;
        //button呗
         ButtonBasicIcon scrollButtonImage;


        //Animation
        Animation changeFocusViewAni;

        /// <summary>
        /// Set by OnShow after a visible show and cleared by OnHide; IsVisible reports this flag,
        /// not currentVisibility.
        /// </summary>
        private bool isResumed = false;

        //Layer view
        private Dictionary<ContentLayerViewModel, ContentLayerView> contentLayerViewDic = new Dictionary<ContentLayerViewModel, ContentLayerView>();

        /// <summary>
        /// Layers currently loaded, in load order: the selected one first, then its neighbours,
        /// with the group-0 layer appended if it is missing. Show, hide, theme and relayout calls
        /// iterate this list and look each view up in contentLayerViewDic.
        /// </summary>
        private List<ContentLayerViewModel> contentLayerViewModelList = new List<ContentLayerViewModel>();
        /// <summary>
        /// View model of the layer at group index 0. LoadContent keeps it loaded on every reload so
        /// its first-list up-key handling stays attached.
        /// </summary>
        private ContentLayerViewModel firstLayerViewModel = null;

        /// <summary>
        /// Last visibility read from the view model; while it is false, OnShow, both TrySetFocus
        /// overloads and FocusedToContent return at once.
        /// </summary>
        private bool currentVisibility = false;
        /// <summary>
        /// Tile of the selected group, or null when currentTileCount is out of range or focus went
        /// back to the launcher or accelerator.
        /// </summary>
        private Tile currentLayerTile = null;
        /// <summary>
        /// One background per group, index-aligned with the group list. UpdateLayerBackground grows
        /// or shrinks it, and UpdateContentLayer places each layer view into the entry with the
        /// same index.
        /// </summary>
        private List<Layout> layerBackgroundList = new List<Layout>();
        /// <summary>
        /// Debounce for Up/Down: OnKeyEvent swallows repeats while the timer runs, and the timer
        /// stops 100 ms after each Start.
        /// </summary>
        private Tizen.NUI.Timer keyEventInteval = new Tizen.NUI.Timer(100u);
        /// <summary>
        /// Index of the selected group, -1 meaning none; TrySetFocus(bool, bool) turns -1, or an
        /// index past the end, into 0.
        /// </summary>
        private int currentTileCount = -1;
        /// <summary>
        /// Set by both TrySetFocus overloads and not cleared anywhere here; until it is true,
        /// LoadContent loads only the selected layer and no neighbours.
        /// </summary>
        private bool isFocus = false;
        /// <summary>
        /// True while the arrow button has focus. Up then leaves currentTileCount as it is, because
        /// focus gain has already moved it to the last group.
        /// </summary>
        private bool hasFocusButton = false;


        /// <summary>
        /// Only stores the view model and prepares the animation and the debounce timer; no views
        /// exist until CreateViews runs.
        /// </summary>
        public ContentView(ContentViewModel vm)
        {
            contentVM = vm;
            // Shared by FocusedToLauncher and FocusedToAccelerator to slide the scroll view's
            // UnitPositionY to 0 or 3.
            changeFocusViewAni = new Animation(240)
            {
                Looping = false,
                EndAction = Animation.EndActions.StopFinal, //force stop
                DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_BASIC,
            };

            // Returning false stops the NUI timer after its first tick, so each Start gives a
            // single 100 ms interval.
            keyEventInteval.Tick += (source, args) =>
            {
                return false;
            };
        }

        /// <summary>
        /// Recolours the backgrounds and forwards the change to each loaded layer. It then sets the
        /// root background: transparent unless the view controller reports focus on Content, and
        /// otherwise one of two fixed colours chosen by high-contrast mode.
        /// </summary>
        public void OnHighContrastChanged()
        {
            FSLogger.Debug("Contentview.OnHighContrastChanged");
            // Each background's index in the list picks its colour, so the stripe pattern matches
            // the one UpdateLayerBackground creates.
            foreach (Layout bg in layerBackgroundList)
            {
                SetBackGroundColor(bg, layerBackgroundList.IndexOf(bg));
            }

            foreach (var layerVM in contentLayerViewModelList)
            {
                contentLayerViewDic.GetOrDefault(layerVM, null)?.OnHighContrastChanged();
            }

            if (Singleton.Resolve<ViewController>()?.GetFocusViewType().Type != FocusType.Content)
            {
                rootLayout.BackgroundColor = Color.Transparent;
            }
            else
            {
                if (GUIDef.HIGHCONTRAST_ON)
                {
                    rootLayout.BackgroundColor = Tizen.TV.NUI.Utility.Hex2Color(0xFF000000, 1f);
                }
                else
                {
                    rootLayout.BackgroundColor = Tizen.TV.NUI.Utility.Hex2Color(0xFF1B3B43, 1f);
                }
            }
        }

        public void OnEnlargeChanged()
        {
            //시스템 font size change
            FSLogger.Debug("Contentview.OnEnlargeChanged");

            // Forwards the change to each loaded layer; the scroll view is relaid afterwards so
            // the new layer sizes take effect.
            foreach (var layerVM in contentLayerViewModelList)
            {
                contentLayerViewDic.GetOrDefault(layerVM, null)?.OnEnlargeChanged();
            }

            scrollView.UpdateLayout();
        }

        /// <summary>
        /// Debug logging only; it is subscribed to the global focus manager in CreateViews.
        /// </summary>
        private void InstanceFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            FSLogger.Debug("CurrentView:" + e.CurrentView?.Name + " NextView:" + e.NextView?.Name);
        }

        /// <summary>
        /// Relayout handler for the scroll view. It copies the scroll view's unit size onto
        /// rootLayout and its width onto bgLayout and scrollButtonFrame, so the background column
        /// stays as wide as the scrolling area.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            FluxView view = sender as FluxView;
            if (view == null)
                return;

            int width = view.UnitSize.Width;
            int height = view.UnitSize.Height;
            string name = view.Name;

            FSLogger.Debug("name = " + name + ", width = " + width + ", height = " + height);

            // Matches the Name given in CreateScrollView; other senders are ignored.
            if (name == "ScrollView")
            {
                rootLayout.UnitSizeHeight = height;
                rootLayout.UnitSizeWidth = width;
                rootLayout.UpdateLayout();

                bgLayout.UnitSizeWidth = width;
                bgLayout.UpdateLayout();

                scrollButtonFrame.UnitSizeWidth = width;
                scrollButtonFrame.UpdateLayout();
            }
        }

        /// <summary>
        /// Forwards relayout to each loaded layer view; it is separate from the event-handler
        /// overload above.
        /// </summary>
        internal void OnRelayout()
        {
            foreach (var layerVM in contentLayerViewModelList)
            {
                contentLayerViewDic.GetOrDefault(layerVM, null)?.OnRelayout();
            }
        }
        
        /// <summary>
        /// Builds the fixed part of the hierarchy, so rootLayout must already be set by
        /// CreateViews. bgLayout starts at the button-strip height and grows in
        /// UpdateLayerBackground.
        /// </summary>
        void CreateScrollView()
        {
            scrollView = new ScrollView("Vertical")
            {
                Name = "ScrollView",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                    ExpandWidthToUIArea = true,
                },
                ExpandClippingWidthToUIArea = true,
            };

            rootLayout.Add(scrollView);
            scrollView.Relayout += OnRelayout;

            bgLayout = new Layout(LayoutTypes.Normal)
            {
                Name = "scrollBgLayout",
                UnitSizeHeight = BUTTONLAYER_HEIGHT,
                UnitPosition = new UnitPosition(0, 0),
                WidthResizePolicy = ResizePolicyType.FillToParent,
                LayoutParam =
                {
                    ItemGap = 0,
                    Padding =
                    {
                        Left = 0
                    },
                    Align = Aligns.Top,
                }
            };
             // Key handler on the background column; Up and Down move between layers here.
             bgLayout.KeyEvent += OnKeyEvent;
            scrollView.Add(bgLayout);
            scrollView.UpdateLayout();

            scrollButtonFrame = new Layout(LayoutTypes.Normal)
            {
                Name = "scrollButtonFrame",
                UnitSizeHeight = BUTTONLAYER_HEIGHT,
                LayoutParam =
                {
                    WidthResizePolicy =ResizePolicyTypes.FillToParent,
                    Padding =
                    {
                        Top = 11
                    },
                    Align = Aligns.HCenter,
                }
            };

            scrollButtonImage = new ButtonBasicIcon("C_ButtonBasicIcon_01", null)
            {
                Name = "scrollButtonImage",
                 UnitSize = new UnitSize(9, 9),
                Focusable = true,
            };
            // The button handles its own keys and focus events: focus gain loads the last layer,
            // and focus loss clears hasFocusButton.
            scrollButtonImage.KeyEvent += OnBottomButtonKeyEvent;
            scrollButtonImage.IconResourceURL = GUIDef.CONTENT_BUTTON_ARROW_UP;
            scrollButtonImage.UpdateLayout();
            scrollButtonFrame.Add(scrollButtonImage);
            scrollButtonImage.FocusGained += OnButtonFocusGained;
            scrollButtonImage.FocusLost += OnButtonFocusLost;
            scrollButtonFrame.UpdateLayout();

            // The frame is added last; UpdateLayerBackground removes and re-adds it so it always
            // follows the backgrounds.
            bgLayout.Add(scrollButtonFrame);
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Moves the selected layer by one and refocuses through TrySetFocus(false, true), which
        /// reloads the layer window. Returns true when the key is handled or debounced. On Down
        /// from the last layer it returns false so the key passes on.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Debug("OnKeyEvent.ContentView Key : " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Down":
                        if (keyEventInteval.IsRunning())
                        {
                            return true;
                        }
                        // Example: with 3 groups and currentTileCount 2, IsLastLayer is true, so
                        // Down is not consumed and focus can move on to the arrow button.
                        if (IsLastLayer())
                        {
                            return false;
                        }
                        keyEventInteval.Start();
                        currentTileCount += 1;
                        //焦点按键
                        TrySetFocus(false, true);
                        return true;
                    case "Up":
                        if (keyEventInteval.IsRunning())
                        {
                            return true;
                        }
                        // From layer 0, Up makes the count -1 and TrySetFocus turns it back into
                        // 0, so focus stays on the first layer.
                        if (hasFocusButton == false)
                            currentTileCount -= 1;

                        keyEventInteval.Start();
                        TrySetFocus(false, true);
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// True when no group follows currentTileCount. With 4 groups, index 2 gives 4 &gt; 3, so
        /// false; index 3 fails 4 &gt; 4, so true. With no groups it is true for any index of 0 or
        /// more.
        /// </summary>
        private bool IsLastLayer()
        {
            IReadOnlyList<TileViewModel> tiles = contentVM.GetGroupList();

            FSLogger.Debug($"{tiles.Count} {currentTileCount}");
            if (tiles.Count > currentTileCount + 1)  //tileCount starts with 0
                return false;
            else  //tileCount == 0 or none
                return true;
        }

        /// <summary>
        /// Announces the button through TTS, marks it focused and loads the window around the last
        /// group; that load also sets currentTileCount to the last index.
        /// </summary>
        void OnButtonFocusGained(object sender, EventArgs eventArgs)
        {
            FSLogger.Debug(sender.GetType().Name + " is pressed gain focus");

            TtsWrapper.GetInstance().Play(ResourceTts.Text(ResourceTts.TextType.TurnsLastBtnTts) + ", " + ResourceTts.Text(ResourceTts.TextType.FocusBtnTts), TtsWrapper.ContentPosition.Total);
            hasFocusButton = true;
            IReadOnlyList<TileViewModel> tiles = contentVM.GetGroupList();
            if (tiles.Count > 0)
            {
                LoadContent(tiles.Count - 1);
            }

        }
        void OnButtonFocusLost(object sender, EventArgs eventArgs)
        {
            FSLogger.Debug(sender.GetType().Name + " is pressed lost focus");
            hasFocusButton = false;
        }
        /// <summary>
        /// Consumes Down, Left and Right so focus stays on the button. Return resets the index to
        /// -1 so TrySetFocus selects group 0, then returns false so the key still passes on.
        /// </summary>
        private bool OnBottomButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Down" || e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
                {
                    return true;
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    FSLogger.Debug("Focus to TopList");
                    currentTileCount = -1;
                    TrySetFocus(true, true);
                    return false;
                }
            }

            return false;
        }

        internal void OnPreShow()
        {
            FSLogger.Debug("ContentView.OnPreShow");
        }

        /// <summary>
        /// Offers the tile to each loaded layer in list order. The first layer that accepts it is
        /// scrolled on screen without animation and starts receiving keys. Returns false when
        /// hidden, when nothing is loaded or when no layer accepts. Unlike the other overload, it
        /// neither reloads layers nor changes currentTileCount.
        /// </summary>
        internal bool TrySetFocus(Tile focusTile, bool withAnimation)
        {
            if (!currentVisibility)
                return false;

            FSLogger.Debug("TrySetFocus(Tile focusTile, bool withAnimation)");
            isFocus = true;
            if (contentLayerViewModelList.Count > 0)
            {
                foreach (var layerVM in contentLayerViewModelList)
                {
                    bool viewHasFocus = contentLayerViewDic.GetOrDefault(layerVM, null)?.TrySetFocus(focusTile, withAnimation) ?? false;
                    if (viewHasFocus)
                    {
                        scrollView.RequestChildOnScreen(contentLayerViewDic.GetOrDefault(layerVM, null).RootFlame(), false /*withAnimation*/);
                        contentLayerViewDic.GetOrDefault(layerVM, null).SubscribeKeyEvent();
                        return true;
                    }
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Forwards to every loaded layer before relaying and hiding the scroll view.
        /// </summary>
        internal void OnHideAfterAnimation()
        {
            FSLogger.Debug("Contentview.OnHideAfterAnimation");
            foreach (var layerVM in contentLayerViewModelList)
            {
                contentLayerViewDic.GetOrDefault(layerVM, null)?.OnHideAfterAnimation();
            }

            scrollView.UpdateLayout();
            scrollView.Hide();
        }

        /// <summary>
        /// Teardown order: layer view models are cleared and their views destroyed, then
        /// backgrounds, the animation, the layouts and the scroll view are detached and disposed,
        /// with each handler removed before its object goes.
        /// </summary>
        public void Destroy()
        {
            foreach (var pair in contentLayerViewDic)
            {
                pair.Key.Clear();
                pair.Value.Destroy();
            }
            contentLayerViewDic.Clear();

            foreach (var layerVM in contentLayerViewModelList)
            {
                contentLayerViewDic.GetOrDefault(layerVM, null)?.Destroy();
            }
            contentLayerViewModelList.Clear();

            foreach (var layer in layerBackgroundList)
            {
                layer.Dispose();
            }
            layerBackgroundList.Clear();

            EraseUtil.DisposeAndEraseAni(ref changeFocusViewAni);

            scrollButtonFrame.Unparent();
            EraseUtil.DisposeAndEraseLayout(ref scrollButtonFrame);
            bgLayout.Unparent();
            bgLayout.KeyEvent -= OnKeyEvent;
            EraseUtil.DisposeAndEraseLayout(ref bgLayout);
       
            scrollView.Unparent();
            scrollView.Relayout -= OnRelayout;
            EraseUtil.DisposeAndEraseComponent(ref scrollView);

            if (keyEventInteval != null)
            {
                keyEventInteval.Stop();
                keyEventInteval.Dispose();
                keyEventInteval = null;
            }

            scrollButtonImage.KeyEvent -= OnBottomButtonKeyEvent;
            scrollButtonImage.FocusGained -= OnButtonFocusGained;
            scrollButtonImage.FocusLost -= OnButtonFocusLost;
            EraseUtil.DisposeAndEraseComponent(ref scrollButtonImage);
        }

        /// <summary>
        /// Only logs; key subscriptions are made per layer in TrySetFocus.
        /// </summary>
        internal void SubscribeKeyEvent()
        {
            FSLogger.Debug("ContentView SubscribeKeyEvent");
        }

        /// <summary>
        /// Stops key handling on every loaded layer, and also removes the extra first-list handler
        /// of the group-0 layer.
        /// </summary>
        internal void UnSubscribeKeyEvent()
        {
            FSLogger.Debug("ContentView UnSubscribeKeyEvent");

            foreach (ContentLayerViewModel layerVM in contentLayerViewModelList)
            {
                contentLayerViewDic.GetOrDefault(layerVM, null)?.UnSubscribeKeyEvent();
            }
            if (firstLayerViewModel != null)
                contentLayerViewDic.GetOrDefault(firstLayerViewModel, null).FirstListUnSubscribeKeyEvent();
        }

        /// <summary>
        /// ModelDataChanged re-checks visibility, and ViewModelReset reloads the window at the
        /// current index; focusable changes are ignored.
        /// </summary>
        public override void OnNotify(FSViewModelEventArgs args)
        {
            FSLogger.Debug("Content Get Notified: " + args.ToString() + " " + args.Type.ToString());

            switch (args.Type)
            {
                case FSEventArgs.FSEventType.ModelDataChanged:
                    UpdateContentsBrowserVisibility();
                    break;
                case FSEventArgs.FSEventType.ViewModelReset:
                    LoadContent(currentTileCount);
                    break;
                case FSEventArgs.FSEventType.ViewModelFocusableChange:
                    break;
            }
        }

        internal void OnWindowUnfocused()
        {

        }

        /// <summary>
        /// Loads at the current index, timed by CheckTime. While currentTileCount is -1, its
        /// initial value, GetCurrentTile returns null and only the backgrounds are built.
        /// </summary>
        internal void Init()
        {
            using (var scope = new CheckTime("ContentView.Init, LoadContent"))
            {
                LoadContent(currentTileCount);
            }
        }

        /// <summary>
        /// 判断Layer对应Background是否存在
        /// </summary>
        void UpdateLayerBackground()
        {
            // Makes layerBackgroundList exactly as long as the group list, so UpdateContentLayer
            // can index it by any valid group index.
            IReadOnlyList<TileViewModel> tiles = contentVM.GetGroupList();
            bool bUpdate = false;
            //增加Layer对应背景
            if (tiles.Count > layerBackgroundList.Count)
            {
                bUpdate = true;
                bgLayout.Remove(scrollButtonFrame);
                // Appends backgrounds for new indices only; existing backgrounds keep their colour
                // and children.
                for (int i = layerBackgroundList.Count; i < tiles.Count; i++)
                {
                    Layout background = new Layout(LayoutTypes.HorizontalFlow)
                    {
                        Name = "contentLayerBackgroundFrame",
                        LayoutParam = {
                            WidthResizePolicy = ResizePolicyTypes.FillToParent,
                            Padding={ Left=0},
                        },
                        UnitSizeHeight = GUIDef.CONTENTLAYER_HEIGHT,
                    };

                    layerBackgroundList.Insert(i, background);
                    SetBackGroundColor(background, i);
                    bgLayout.Add(background);
                }
            }
            //删减Layer对应背景
            else if (tiles.Count < layerBackgroundList.Count)
            {
                bUpdate = true;
                bgLayout.Remove(scrollButtonFrame);
                // Walks down from the end so RemoveAt keeps the lower indices valid, disposing
                // each removed background.
                for (int i = layerBackgroundList.Count - 1; i >= tiles.Count; i--)
                {
                    bgLayout.Remove(layerBackgroundList[i]);
                    layerBackgroundList[i].Dispose();
                    layerBackgroundList.RemoveAt(i);
                }
            }

            // Runs only when the count changed: it re-adds the button frame after the backgrounds
            // and resizes the column, e.g. 2 groups give 2 × CONTENTLAYER_HEIGHT + 24.
            if (bUpdate)
            {
                bgLayout.Add(scrollButtonFrame);
                bgLayout.UnitSizeHeight = (tiles.Count) * GUIDef.CONTENTLAYER_HEIGHT + BUTTONLAYER_HEIGHT;
                bgLayout.UpdateLayout();
                scrollView.UpdateLayout();
            }
        }

        /// <summary>
        /// Returns the tile at group index count, or null for a negative or out-of-range index;
        /// callers use the null to detect the ends of the list.
        /// </summary>
        Tile GetCurrentTile(int count)
        {
            IReadOnlyList<TileViewModel> tiles = contentVM.GetGroupList();
            if (tiles.Count <= count || count < 0)
            {
                return null;
            }
            else
            {
                return tiles[count]?.Tile ?? null;
            }
        }

        /// <summary>
        /// Loads one layer at index tileCount and records it in contentLayerViewModelList. Requires
        /// layerBackgroundList[tileCount] to exist. LoadContent ensures this by calling
        /// UpdateLayerBackground first and passing only indices that GetCurrentTile accepted.
        /// </summary>
        void UpdateContentLayer(Tile tile, int tileCount)
        {
            using (var scope = new CheckTime("ContentView.UpdateContentLayer"))
            {
                //设置父子model关系
                contentVM.SetParentTile(tile);
                // The view model is looked up per tile, so a layer already built for this tile is
                // reused from the dictionary.
                ContentLayerViewModel layerVM = contentVM.GetContentLayerViewModel(tile);
                ContentLayerView layerView = contentLayerViewDic.GetOrDefault(layerVM, null);
                contentLayerViewModelList.Add(layerVM);

                // New layer: its views are built inside the background at tileCount, then
                // positioned, reset, titled and cached. At index 0 it also gets first-list
                // handling and the up-key callback.
                if (layerView == null)
                { //新创建ViewModel
                    FSLogger.Debug($"Layerview == null, CreateContentLayer[{tileCount}]");
                    layerView = new ContentLayerView(this, layerVM);

                    //为防止crash原因，会明确先createview 再UpdateParent
                    layerView.CreateViews(layerBackgroundList[tileCount]);
                    layerView.UpdateParent(null, tileCount);
                    layerBackgroundList[tileCount].UpdateLayout();
                    bgLayout.UpdateLayout();
                    layerView.ResetViews();
                    layerView.SetLayerTitleAndBackground(tile);

                    contentLayerViewDic.Add(layerVM, layerView);

                    if (tileCount == 0)
                    {
                        layerView.FirstListOnContentLayer();
                        layerView.FirstListUpEvent += OnFirstListUpKeyEvent;
                    }
                }
                else
                {  //复用ViewModel
                   //移动第一列图标逻辑，插入个图标，数量不变
                    if (tileCount != layerView.GetLayerCount())
                    {
                        if (tileCount == 0)
                        {
                            layerView.FirstListOnContentLayer();
                            layerView.FirstListUpEvent += OnFirstListUpKeyEvent;
                        }
                        if (layerView.GetLayerCount() == 0)
                        {
                            layerView.FirstListUnSubscribeKeyEvent();
                            layerView.FirstListUpEvent -= OnFirstListUpKeyEvent;
                        }

                        //父View发生了改变
                        layerView.UpdateParent(layerBackgroundList[tileCount], tileCount);
                        layerBackgroundList[tileCount].UpdateLayout();
                        bgLayout.UpdateLayout();
                    }
                }

                // Whichever layer sits at index 0 becomes firstLayerViewModel, which LoadContent
                // keeps loaded.
                if (tileCount == 0)
                {
                    firstLayerViewModel = layerVM;
                }
            }
        }

        /// <summary>
        /// Colours a stripe by index. Normal mode cycles five colours, or two when TIZEN_LITE_FLAG
        /// is set; high contrast alternates two opaque colours. Example: index 7 takes case 2 (7 %
        /// 5), or case 1 in lite mode.
        /// </summary>
        void SetBackGroundColor(Layout background, int index)
        {
            if (GUIDef.HIGHCONTRAST_ON == false)
            {
                switch (GUIDef.TIZEN_LITE_FLAG ? (index % 2) : (index % 5))
                {
                    case 0:
                        background.BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0x0B2223, 0.20f);
                        break;
                    case 1:
                        background.BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0x135778, 0.20f);
                        break;
                    case 2:
                        background.BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0x002E75, 0.20f);
                        break;
                    case 3:
                        background.BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0x140075, 0.20f);
                        break;
                    case 4:
                        background.BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0x630075, 0.20f);
                        break;
                }
            }
            else
            {
                switch (index % 2)
                {
                    case 0:
                        background.BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0xFF262626, 1.0f);
                        break;
                    case 1:
                        background.BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0xFF1A1A1A, 1.0f);
                        break;
                }
            }
        }

        /// <summary>
        /// oldList holds the previous load's layers. Entries reused by the new
        /// contentLayerViewModelList are dropped from it, and each remaining one is removed from
        /// the cache, its tile is released in the content view model and its view is destroyed.
        /// </summary>
        void UpdateContentLayerViewModel(ref List<ContentLayerViewModel> oldList)
        {
            //如果ViewModel 复用了，则不释放
            foreach (var layerVM in contentLayerViewModelList)
            {
                if (oldList.Contains(layerVM))
                    oldList.Remove(layerVM);
            }

            //清除旧的ISDB View的Model 释放内存
            foreach (var layerVM in oldList)
            {
                ContentLayerView layerView = contentLayerViewDic.GetOrDefault(layerVM, null);
                contentLayerViewDic.Remove(layerVM);

                if (layerView != null)
                {
                    contentVM.ClearContentLayerViewModel(layerView?.GetRootTile());

                    //释放view
                    layerView.Destroy();
                    layerView = null;
                }
            }
        }

        /// <summary>
        /// Focuses the layer of currentLayerTile and scrolls it on screen with animation; it does
        /// nothing if that layer is not loaded.
        /// </summary>
        private void ContentLayerTrySetFocus()
        {
            ContentLayerViewModel layerVM = contentVM.GetContentLayerViewModel(currentLayerTile);
            ContentLayerView layerView = contentLayerViewDic.GetOrDefault(layerVM, null);
            if (layerView != null)
            {
                layerView.TrySetFocus(true);
                scrollView.RequestChildOnScreen(layerView.RootFlame(), true /*withAnimation*/);
            }
        }

        /// <summary>
        /// Rebuilds the loaded window around layerCount: syncs the backgrounds, sets the index,
        /// loads the selected layer and, once focused, its neighbours, then destroys layers that
        /// fell out. An out-of-range layerCount leaves the loaded layers untouched and only updates
        /// the backgrounds and currentTileCount.
        /// </summary>
        internal void LoadContent(int layerCount)
        {
            using (var scope = new CheckTime("ContentView.LoadContent"))
            {
                FSLogger.Debug($"LoadContent focusedLayer : {layerCount}");
                //设置当前Layer的背景ViewModel
                UpdateLayerBackground();
                currentTileCount = layerCount;
                //当前Layer初始化
                currentLayerTile = GetCurrentTile(currentTileCount);

                if (currentLayerTile != null)
                {
                    // Copy of the previous load; it is compared after reloading to find the layers
                    // to destroy.
                    List<ContentLayerViewModel> oldLayerViewModelList = new List<ContentLayerViewModel>();
                    foreach (var layerVM in contentLayerViewModelList)
                    {
                        oldLayerViewModelList.Add(layerVM);
                    }
                    contentLayerViewModelList.Clear();
                    UpdateContentLayer(currentLayerTile, layerCount);
                    if (isFocus)
                    {
                        // Each side gets (GetContentLayerCount() - 1) / 2 neighbours. E.g. with 5,
                        // layers layerCount - 2 to layerCount + 2 load, and indices without a tile
                        // are skipped.
                        for (int i = 1; i <= (Singleton.Resolve<ViewController>().GetContentLayerCount() - 1) / 2; i++)
                        {
                            Tile preLayerTile = GetCurrentTile(layerCount - i);
                            if (preLayerTile != null)
                            {
                                UpdateContentLayer(preLayerTile, layerCount - i);
                            }

                            Tile nextLayerTile = GetCurrentTile(layerCount + i);
                            if (nextLayerTile != null)
                            {
                                UpdateContentLayer(nextLayerTile, layerCount + i);
                            }
                        }

                        // add one more layer to prevent lost down event to transfer next layer from first layer.
                        if (layerCount == 0)
                        {
                            // With a layer count of 5, group 0 also loads index 3, one past the
                            // normal window.
                            Tile nextLayerTile = GetCurrentTile(layerCount + (Singleton.Resolve<ViewController>().GetContentLayerCount() - 1) / 2 + 1);
                            if (nextLayerTile != null)
                            {
                                UpdateContentLayer(nextLayerTile, layerCount + (Singleton.Resolve<ViewController>().GetContentLayerCount() - 1) / 2 + 1);
                            }
                        }
                    }

                    // Keeps the group-0 layer in the list whatever the window, so the cleanup
                    // below does not destroy it.
                    if (!contentLayerViewModelList.Contains(firstLayerViewModel))
                    {
                        contentLayerViewModelList.Add(firstLayerViewModel);
                    }
                    UpdateContentLayerViewModel(ref oldLayerViewModelList);
                    oldLayerViewModelList.Clear();

                    bgLayout.UpdateLayout();

                    //最后刷新UI
                    scrollView.UpdateLayout();
                }

            }
        }

        void UpdateContentsBrowserVisibility()
        {
            //功能：view visibility change时，需清状态
            FSLogger.Debug($"currentVisibility {currentVisibility} {contentVM.GetContentRootVisible()}");
            // Acts only when the view model's root visibility differs from the cached value.
            // Becoming visible reloads the current window, and the view controller is told of both
            // transitions.
            if (currentVisibility != contentVM.GetContentRootVisible()) //check view visibility changed.
            {
                currentVisibility = contentVM.GetContentRootVisible();

                if (currentVisibility)
                {
                    LoadContent(currentTileCount);
                }

                Singleton.Resolve<ViewController>().UpdateContentsBrowser(currentVisibility);
            }
        }


        private void OnFirstListUpKeyEvent(object sender, int val)
        {
            // Up from the first list leaves the content browser: the index resets to none and the
            // view controller moves focus to the launcher.
            currentTileCount = -1;

            //cofus & content layer switch
            Singleton.Resolve<ViewController>().FocusToLauncher();
        }

        internal bool IsVisible()
        {
            return isResumed;
        }

        private void FocusedToContent()
        {
            if (!currentVisibility)
                return;
            FSLogger.Debug("ContentView.FocusedToContent");
            // Scrolls back to the top position when content gains focus while visible.
            scrollView.UnitPositionY = 0;
        }

        internal bool IsPrepareLoading()
        {
            // True once the group-0 layer is cached and reports at least one item.
            if (firstLayerViewModel != null)
            {
                if (contentLayerViewDic.GetOrDefault(firstLayerViewModel, null).LayerItemTotalCount() > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Main focus entry. It turns -1, or an index past the end, into 0, reloads the window,
        /// then scrolls the selected layer on screen, subscribes its keys, focuses it and clears
        /// hasFocusButton. Example: with 2 groups and index 4 stored, group 0 is focused.
        /// </summary>
        internal void TrySetFocus(bool withDefaultFocus, bool withAnimation)
        {
            if (!currentVisibility)
            {
                return;
            }

            FSLogger.Debug("TrySetFocus(bool withDefaultFocus)");
            isFocus = true;
            if (currentTileCount == -1)
            {
                currentTileCount = 0;
            }
            else
            {
                IReadOnlyList<TileViewModel> tiles = contentVM.GetGroupList();
                if (tiles.Count <= currentTileCount)
                {
                    currentTileCount = 0;
                }

            }
            LoadContent(currentTileCount);

            if (currentLayerTile != null)
            {
                ContentLayerViewModel layerVM = contentVM.GetContentLayerViewModel(currentLayerTile);
                ContentLayerView layerView = contentLayerViewDic.GetOrDefault(layerVM, null);
                if (layerView == null)
                {
                    FSLogger.Debug("layerView is null");
                    return;
                }
                scrollView.RequestChildOnScreen(layerView.RootFlame(), withAnimation);
                layerView.SubscribeKeyEvent();
                layerView.TrySetFocus(withDefaultFocus);
                hasFocusButton = false;
            }
        }

        /// <summary>
        /// Returning to the launcher clears the selection and moves the scroll view to
        /// UnitPositionY 0, either animated through changeFocusViewAni or at once.
        /// </summary>
        private void FocusedToLauncher(bool animate)
        {
            FSLogger.Debug("ContentView.FocusedToLauncher");
            //重新开始
            currentTileCount = -1;
            currentLayerTile = null;

            if (animate)
            {
                changeFocusViewAni.AnimateTo(scrollView, "UnitPositionY", 0);
                changeFocusViewAni.Play();
            }
            else
            {
                scrollView.UnitPositionY = 0;
            }
        }

        /// <summary>
        /// Same reset as FocusedToLauncher, but the target is UnitPositionY 3.
        /// </summary>
        private void FocusedToAccelerator(bool animate)
        {
            FSLogger.Debug("ContentView.FocusedToLauncher");
            //重新开始
            currentTileCount = -1;
            currentLayerTile = null;

            if (animate)
            {
                changeFocusViewAni.AnimateTo(scrollView, "UnitPositionY", 3);
                changeFocusViewAni.Play();
            }
            else
            {
                scrollView.UnitPositionY = 3;
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins. LauncherMenu to Popup is ignored; entering
        /// launcher move mode resets as for the launcher; leaving move mode is ignored; leaving a
        /// popup shows the scroll view. Otherwise, changes from LauncherMenu or to Popup or
        /// LauncherMenu are ignored, and Launcher, Content and Accelerator targets each get their
        /// own positioning.
        /// </summary>
        public void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            //launchermenu <-> popup 
            if (oldFocus.Type == FocusType.LauncherMenu && newFocus.Type == FocusType.Popup)
                return;

            //launcher menu -> movemode
            if (newFocus.Type == FocusType.Launcher && newFocus is LauncherState && (newFocus as LauncherState).IsMoveMode)
            {
                FocusedToLauncher(animate);
            }
            else if (oldFocus.Type == FocusType.Launcher && oldFocus is LauncherState && (oldFocus as LauncherState).IsMoveMode)
            {
                return;
            }
            //popup -> ttx
            else if (oldFocus.Type == FocusType.Popup)
            {
                FocusedFromPopup();
            }

            else
            {
                if (oldFocus.Type == FocusType.LauncherMenu)
                {
                    return;
                }

                if (newFocus.Type == FocusType.Popup)
                {
                    return;
                }

                if (newFocus.Type == FocusType.LauncherMenu)
                {
                    return;
                }

                if (newFocus.Type == FocusType.Launcher)
                {
                    FocusedToLauncher(animate);
                }
                else if (newFocus.Type == FocusType.Content)
                {
                    FocusedToContent();
                }
                else if (newFocus.Type == FocusType.Accelerator)
                {
                    FocusedToAccelerator(animate);
                }
            }
        }

        /// <summary>
        /// 复位contentBrowser位置
        /// </summary>
        internal void ResetScrollView(bool withAnimation)
        {
            FSLogger.Debug($"ResetScrollView LayerCount {contentLayerViewModelList.Count}");
            // Needs both the first layer and at least one background. It scrolls background 0 on
            // screen and resets the list of every loaded layer.
            if (firstLayerViewModel != null && layerBackgroundList.Count > 0)
            {
                scrollView?.RequestChildOnScreen(layerBackgroundList[0], withAnimation);

                foreach (var layerVM in contentLayerViewModelList)
                {
                    contentLayerViewDic.GetOrDefault(layerVM, null).ResetContentLayerList();
                }
            }
        }

        /// <summary>
        /// Shows or hides the scroll view directly; the move-mode, menu and popup handlers below
        /// map onto these two.
        /// </summary>
        private void HideBaseAnimation()
        {
            scrollView.Hide();
        }

        private void ShowBaseAnimation()
        {
            scrollView.Show();
        }

        private void LauncherMoveModeStarted()
        {
            HideBaseAnimation();
        }

        private void LauncherMoveModeFinished()
        {
            ShowBaseAnimation();
        }

        private void FocusedToLauncherMenu()
        {
            HideBaseAnimation();
        }

        private void FocusedFromPopup()
        {
            ShowBaseAnimation();
        }
        private void FocusedFromLauncherMenu()
        {
            ShowBaseAnimation();
        }

        /// <summary>
        /// Entry point for building the views: subscribes the focus logging, takes parent as
        /// rootLayout (a parent that is not a Layout leaves it null) and builds the scroll view.
        /// </summary>
        internal override void CreateViews(object parent)
        {
            FocusManager.Instance.FocusChanged += InstanceFocusChanged;

            rootLayout = parent as Layout;

            CreateScrollView();
        }

        /// <summary>
        /// Ignored while the view model reports the root hidden; otherwise it shows the scroll view
        /// and each loaded layer, and marks the view resumed.
        /// </summary>
        internal override void OnShow(bool withAni)
        {
            if (!currentVisibility)
            {
                return;
            }

            FSLogger.Debug($"ContentView.OnShow, withAni = {withAni}");

            scrollView.Show();

            foreach (var layerVM in contentLayerViewModelList)
            {
                contentLayerViewDic.GetOrDefault(layerVM, null)?.OnShow(withAni);
            }

            isResumed = true;
        }

        internal override void OnHide()
        {
            // Hides without checking visibility and forwards the hide to each loaded layer.
            FSLogger.Debug("ContentView.OnHide");

            scrollView.Hide();
            isResumed = false;

            
            foreach (var layerVM in contentLayerViewModelList)
            {
                contentLayerViewDic.GetOrDefault(layerVM, null)?.OnHide();
            }
        }
        internal override Tile GetFocusedTile()
        {
            // Always returns null; the parent tile comes from GetFocusedParentTile.
            return null;
        }

        internal Tile GetFocusedParentTile()
        {
            // Delegates to the content view model's current tile.
            return contentVM.GetCurrentTile();
        }
    }
}
