/*
 * Base class for tile views, giving the shared focus, selection and data-binding hooks that
 * subclasses override. BindData stores the visible title and subtitle for speech and subscribes to
 * the model tile's Show and Hide events; UnbindData undoes both and also resets scale and focus.
 * OnFocused speaks the tile through TtsPlayer and shows the indicator, OnUnfocused hides it, and
 * the Focused flag records which of the two ran last. The four state properties and the state
 * machine are created here for subclasses to register and fill. Static helpers pick fallback
 * values and route disposal through EraseUtil.
 */
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal abstract class TileView : Component
    {
        public object TileType { get; set; }

        /// <summary>
        /// Set only by OnFocused, OnUnfocused and ResetView.
        /// </summary>
        protected bool Focused { get; private set; }

        /// <summary>
        /// Not registered here; ViewPluginWrapper adds them to stateMachine and gives them Scale
        /// values.
        /// </summary>
        protected StateProperty NormalState = new StateProperty(StateUtility.Normal);
        protected StateProperty SelectedState = new StateProperty(StateUtility.Selected);
        protected StateProperty NormalFocusedState = new StateProperty(StateUtility.NormalFocused);
        protected StateProperty SelectedFocusedState = new StateProperty(StateUtility.SelectedFocused);
        protected StateMachine stateMachine = new StateMachine();

        /// <summary>
        /// Set in BindData and cleared in UnbindData.
        /// </summary>
        private string[] voiceData = null;
        private Tile voiceTile = null;

        public TileView(string presetName = null) : base(presetName)
        {
        }

        /// <summary>
        /// Adds the child and lets it follow this view's state changes.
        /// </summary>
        public void SetChild(Component child)
        {
            this.Add(child);
            this.JoinStatePropagation(child);
        }

        public virtual void BindData(TileViewModel data)
        {
            string title = data?.CurrentElement?.Title;
            string subtitle = data?.CurrentElement?.Subtitle;

            // Voice text is kept only while the model tile reports itself visible, and blank parts
            // are dropped: title "News" with subtitle " " gives ["News"], and null data leaves it
            // null.
            voiceData = data?.Tile?.IsVisible() == true ? new string[] { title, subtitle }?.Where(s => !string.IsNullOrWhiteSpace(s))?.ToArray() : null;
            voiceTile = data?.Tile;
            // UnbindData detaches these same handlers from voiceTile.
            if (voiceTile != null)
            {
                voiceTile.Show += OnTileShow;
                voiceTile.Hide += OnTileHide;
            }
            UpdateVoiceData();
        }


        private void OnTileShow()
        {
            UpdateVoiceData();
        }

        private void OnTileHide()
        {
            UpdateVoiceData();
        }

        private void UpdateVoiceData()
        {
        }

        public virtual void EntirelyVisibilityChanged(bool isEntirely)
        { }

        public virtual void UnbindData()
        {
            // Undoes any scale left behind by a focused or selected state.
            this.Scale = new Vector3(1f, 1f, 1f);
            // Passing null makes HideIndicator run without animation.
            OnUnfocused(null, false);
            voiceData = null;
            if (voiceTile != null)
            {
                voiceTile.Show -= OnTileShow;
                voiceTile.Hide -= OnTileHide;
            }
        }

        public virtual void ShowInfoIconAnimation()
        { }

        protected virtual void ShowIndicator(bool withAni)
        { }

        protected virtual void HideIndicator(bool withAni)
        {}

        public virtual void AttachToBridge(LinearBridge bridge)
        {
        }

        public virtual void AttachToBridge(Bridge bridge)
        {
        }

        /// <summary>
        /// Subclasses release their own children first and end by calling this.
        /// </summary>
        public virtual void DisposeItem()
        {
            this.Dispose();
        }

        public virtual bool OnSelected(TileViewModel tile)
        {
            return true;
        }

        public virtual void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode = TtsPlayer.Mode.Short, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
        {
            Focused = true;
            // With a button label, the count sent to TtsPlayer is fixed at 1 instead of
            // groupCount.
            if (buttonText == null)
            {
                TtsPlayer.Play(tile, ttsMode, groupCount, groupTile);
            }
            else
            {
                TtsPlayer.Play(tile, ttsMode, 1,  groupTile, buttonText);
            }
            // The indicator animates only when a view model is given.
            ShowIndicator(tile != null);
        }

        public virtual void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            Focused = false;
            HideIndicator(tile != null);
        }

        internal virtual Component GetRemindView()
        {
            return this;
        }

        /// <summary>
        /// Returns the view to a plain state: not focused, not selected, focus released and layout
        /// recomputed.
        /// </summary>
        internal virtual void ResetView()
        {
            Focused = false;
            this.Selected = false;
            base.KillFocus();
            UpdateLayout();
        }

        /// <summary>
        /// Returns the first string that is neither null nor empty, and whitespace counts as
        /// content; ("", null, "a.png") gives "a.png", while no match or no arguments gives
        /// GUIDef.IMG_LAU6.
        /// </summary>
        protected static string FirstNonEmpty(params string[] str)
        {
            foreach (string one in str)
            {
                if (one != null && one != string.Empty)
                {
                    return one;
                }
            }
            return GUIDef.IMG_LAU6;
        }

        /// <summary>
        /// Returns the first non-null size, or null if every size is null or none is given.
        /// </summary>
        protected static Size2D FirstNonEmpty(params Size2D[] size)
        {
            foreach (Size2D one in size)
            {
                if (one != null)
                {
                    return one;
                }
            }
            return null;
        }

        /// <summary>
        /// These wrappers take the variable by ref so EraseUtil can change the caller's field or
        /// local, and they let subclasses call it without naming the class.
        /// </summary>
        protected static void DisposeAndErase(ref TextLabel label)
        {
            EraseUtil.DisposeAndErase(ref label);
        }

        protected static void DisposeAndErase<T>(ref T view) where T : View
        {
            EraseUtil.DisposeAndErase(ref view);
        }

        protected static void DisposeAndEraseComponent<T>(ref T component) where T : Component
        {
            EraseUtil.DisposeAndEraseComponent(ref component);
        }

        protected static void DisposeAndErase<T>(ref ReversableView<T> view) where T : View
        {
            EraseUtil.DisposeAndErase(ref view);
        }

        protected static void DisposeAndEraseLayout<T>(ref T layout) where T : TV.FLUX.Component.Layout
        {
            EraseUtil.DisposeAndEraseLayout(ref layout);
        }

        protected static void DisposeAndEraseAni<T>(ref T animation) where T : Animation
        {
            EraseUtil.DisposeAndEraseAni(ref animation);
        }

        protected static void DisposeAndEraseAni(ref FrameAnimation animation)
        {
            EraseUtil.DisposeAndEraseAni(ref animation);
        }
    }
}
