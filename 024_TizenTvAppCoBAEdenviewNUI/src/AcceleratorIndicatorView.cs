/*
 * Turns an accelerator tile's focus state into one of two indicator setups: a plain arrow over the
 * tile, or an info icon above the tile with its own arrow. BindData reads whether the tile has
 * menu items and whether its UI extension JSON asks for the info icon, then
 * UpdateIndicatorVisibility resets all three images and shows the matching ones. ShowIndicator and
 * HideIndicator animate or snap them in and out on focus changes. A one-shot one-second timer,
 * started with the animated show, sets visibleInfoIcon, which ShowInfoIconAnimation reads to
 * choose between a bounce of the grown icon and finishing an interrupted grow-in.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Tile view for accelerator.
    /// - When tile gets focus, indicators should be shown
    /// </summary>
    internal class AcceleratorIndicatorView : TileView
    {
        /// <summary>
        /// Target for ToObject on the element's UI extension JSON; a missing key leaves
        /// show_menu_on_focus false.
        /// </summary>
        public class IndicatorExtension
        {
            public bool show_menu_on_focus { get; set; } = false;
        }

        /// <summary>
        /// The arrow indicator is built at 1 / 1.28 ≈ 0.78 of its image size.
        /// </summary>
        protected static readonly float FocusScaleRatio = 1.28f;

        private static readonly Vector3 ScaleRate_infoIcon_1_44 = new Vector3(1.44f, 1.44f, 1f);
        private static readonly Vector3 ScaleRate_infoIcon_1 = new Vector3(1f, 1f, 1f);
        private static readonly Vector3 ScaleRate_infoIcon_0 = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// The info icon rests at PositionY -(19 + 1) = -20, so its bottom sits 20 above the tile's
        /// top centre.
        /// </summary>
        protected static readonly float SizeOfInfoIcon = 19f;

        /// <summary>
        /// Set in BindData from HasMenuItem; when false, ShowIndicator and HideIndicator do
        /// nothing.
        /// </summary>
        private bool menuExists;

        /// <summary>
        /// Chooses the info-icon pair over the plain arrow; it only takes effect when menuExists is
        /// also true.
        /// </summary>
        private bool infoIconExists;

        private EdenImageView indicator = null;

        private EdenImageView infoIcon = null;

        private EdenImageView infoIconIndicator = null;

        /// <summary>
        /// Shared by the focus show and hide animations, so each call clears it before adding its
        /// own steps.
        /// </summary>
        private AnimationExtension indicatorOrInfoIconAnimation = null;

        private AnimationExtension clickedInfoIconAnimation = null;

        /// <summary>
        /// 1000 ms matches the start of the info icon's grow step in the 1334 ms show animation.
        /// </summary>
        private Tizen.NUI.Timer infoIconFlagTimer = new Tizen.NUI.Timer(1000);

        private bool visibleInfoIcon = false;   // Triggered by the timer Event.

        public AcceleratorIndicatorView() : base()
        {
            using (new CheckTime("CT:IndicatorView"))
            {
                // Create focus indicator.
                indicator = new EdenImageView(GUIDef.ACCELERATOR_TILE_INDICATOR_ARROW_OLD);
                // All three images hang from the tile's top centre by their bottom edge, so
                // PositionY 40 puts an arrow 40 lower than its shown position of 0.
                indicator.PositionUsesPivotPoint = true;
                indicator.ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter;
                indicator.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
                indicator.PositionY = 40;
                indicator.Opacity = 0;
                indicator.Scale = new Vector3((1.0f / FocusScaleRatio), (1.0f / FocusScaleRatio), 1.0f);
                this.Add(indicator);

                // Create info icon.
                infoIcon = new EdenImageView(GUIDef.ACCELERATOR_TILE_INFO_ICON);
                infoIcon.PositionUsesPivotPoint = true;
                infoIcon.ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter;
                infoIcon.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
                infoIcon.PositionY = -(SizeOfInfoIcon + 1);
                infoIcon.Opacity = 1;
                infoIcon.Scale = ScaleRate_infoIcon_0;
                this.Add(infoIcon);

                // Create info icon focus indicator.
                infoIconIndicator = new EdenImageView(GUIDef.ACCELERATOR_TILE_INFO_ICON_ARROW);
                infoIconIndicator.PositionUsesPivotPoint = true;
                infoIconIndicator.ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter;
                infoIconIndicator.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
                infoIconIndicator.PositionY = 40;
                infoIconIndicator.Opacity = 0;
                infoIconIndicator.Scale = new Vector3(1.0f, 1.0f, 1.0f);
                this.Add(infoIconIndicator);

                // Its 1334 ms length matches the end of the longest step, the info icon grow from
                // 1000 to 1334 ms.
                indicatorOrInfoIconAnimation = new AnimationExtension(1334);
                indicatorOrInfoIconAnimation.EndAction = Tizen.NUI.Animation.EndActions.Cancel;
                indicatorOrInfoIconAnimation.DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_BASIC;

                clickedInfoIconAnimation = new AnimationExtension(600);
                clickedInfoIconAnimation.EndAction = Tizen.NUI.Animation.EndActions.Cancel;

                // Returning false makes the tick fire once per Start.
                infoIconFlagTimer.Tick += (object source, Tizen.NUI.Timer.TickEventArgs args) =>
                {
                    visibleInfoIcon = true;
                    return false;
                };
            }
        }

        public override void DisposeItem()
        {
            using (new CheckTime("CT:Dispose"))
            {
                // Animations are disposed before the views they target.
                DisposeAndEraseAni(ref indicatorOrInfoIconAnimation);
                DisposeAndEraseAni(ref clickedInfoIconAnimation);

                DisposeAndErase(ref infoIconIndicator);
                DisposeAndErase(ref infoIcon);
                DisposeAndErase(ref indicator);

                // The timer is stopped before disposal so no tick runs later, and it is nulled so
                // the null checks in the show, hide and click paths skip it.
                if (null != infoIconFlagTimer)
                {
                    infoIconFlagTimer.Stop();
                    infoIconFlagTimer.Dispose();
                    infoIconFlagTimer = null;
                }

                base.DisposeItem();
            }
        }

        public override void BindData(TileViewModel data)
        {
            FSLogger.Debug("BindDate " + data?.Tile?.ID);
            base.BindData(data);

            // Condition checking
            if (!FSLogger.Assert(data?.Tile != null, "Parameter data or its Tile should not be null"))
            {
                return;
            }

            // Uses the current element's extension, not the tile itself; when there is no
            // extension, ext is null and the info icon is off.
            var ext = data.CurrentElement.UiExtension?.ToObject<IndicatorExtension>();
            menuExists = data.HasMenuItem();
            infoIconExists = ext?.show_menu_on_focus ?? false;

            UpdateIndicatorVisibility();
        }

        /// <summary>
        /// Puts every image back to its hidden start position first, so a reused tile never keeps
        /// the state of the previous binding. Menu and info icon gives the info icon and its arrow;
        /// menu only gives the plain arrow; no menu hides all three.
        /// </summary>
        protected void UpdateIndicatorVisibility()
        {
            indicator.PositionY = 40;
            indicator.Opacity = 0;
            infoIcon.Scale = ScaleRate_infoIcon_0;
            infoIconIndicator.PositionY = 40;
            infoIconIndicator.Opacity = 0;

            if (true == menuExists && true == infoIconExists)
            {
                indicator.Hide();
                infoIcon.Show();
                infoIconIndicator.Show();
            }
            else if (true == menuExists)
            {
                infoIconIndicator.Hide();
                infoIcon.Hide();
                indicator.Show();
            }
            else
            {
                indicator.Hide();
                infoIcon.Hide();
                infoIconIndicator.Hide();
            }
        }

        public override void ShowInfoIconAnimation()
        {
            // Read before the timer is stopped below: a running timer means the animated show
            // began less than a second ago and the icon has not started to grow yet.
            bool growInPending = (null != infoIconFlagTimer) && infoIconFlagTimer.IsRunning();
            // Stopping the focus animation keeps it from still moving the properties the click
            // animation is about to move.
            indicatorOrInfoIconAnimation.Stop();
            if (null != infoIconFlagTimer)
            {
                infoIconFlagTimer.Stop();
            }

            // Removes the steps of the previous click before new ones are added.
            clickedInfoIconAnimation.Clear();

            // The arrow lifts to -8 in the first 233 ms and drops back to 0 by 600 ms.
            clickedInfoIconAnimation.AnimationToExtension(
                infoIconIndicator, "PositionY", -8f,
                0, 233, null);
            clickedInfoIconAnimation.AnimationToExtension(
                infoIconIndicator, "PositionY", 0f,
                233,
                600,
                null);

            // The icon is fully shown here, either after the timer tick or after a show without
            // animation. It is snapped to scale 1, springs toward 1.44 with an elastic curve, and
            // moves from -20 up to -26 and back to -20. The flag is then cleared, so a second
            // click only bounces the arrow.
            if (true == visibleInfoIcon)
            {
                infoIcon.Scale = ScaleRate_infoIcon_1;
                clickedInfoIconAnimation.AnimationToExtension(
                    infoIcon, "scale", ScaleRate_infoIcon_1_44,
                    0, 600, GUIDef.ALPHAFUNCTION_ELASTIC);

                clickedInfoIconAnimation.AnimationToExtension(
                    infoIcon, "PositionY", -(SizeOfInfoIcon + 7),
                    0, 233, GUIDef.ALPHAFUNCTION_BASIC);
                clickedInfoIconAnimation.AnimationToExtension(
                    infoIcon, "PositionY", -(SizeOfInfoIcon + 1),
                    233,
                    600,
                    GUIDef.ALPHAFUNCTION_BASIC);

                visibleInfoIcon = false;
            }
            else if (true == growInPending)
            {
                // The focus grow-in was stopped above, so the click animation grows the icon in.
                clickedInfoIconAnimation.AnimationToExtension(
                    infoIcon, "scale", ScaleRate_infoIcon_1,
                    0, 333, GUIDef.ALPHAFUNCTION_BASIC);
            }

            // Sets the arrow's end state directly, since its fade-in may have been stopped part
            // way.
            infoIconIndicator.PositionY = 0;
            infoIconIndicator.Opacity = 1.0f;

            clickedInfoIconAnimation.Play();
        }

        /// <summary>
        /// With the info icon and animation, the arrow rises and fades in over 333 ms while the
        /// icon grows from 0 to 1 between 1000 and 1334 ms. The timer restarts with visibleInfoIcon
        /// false, so the flag turns true as the grow begins.
        /// </summary>
        protected override void ShowIndicator(bool withAni)
        {
            if (false == menuExists)
            {
                return;
            }

            indicatorOrInfoIconAnimation.Clear();
            if (true == infoIconExists)
            {
                if (true == withAni)
                {
                    indicatorOrInfoIconAnimation.AnimationToExtension(infoIconIndicator, "PositionY", 0f,
                        0, 333, null);
                    indicatorOrInfoIconAnimation.AnimationToExtension(infoIconIndicator, "Opacity", 1.0f,
                        0, 333, GUIDef.ALPHAFUNCTION_BASIC);

                    indicatorOrInfoIconAnimation.AnimationToExtension(infoIcon, "scale", ScaleRate_infoIcon_1,
                        1000,
                        1334, GUIDef.ALPHAFUNCTION_BASIC);

                    if (null != infoIconFlagTimer)
                    {
                        visibleInfoIcon = false;
                        infoIconFlagTimer.Start();
                    }

                    indicatorOrInfoIconAnimation.Play();
                }
                else
                {
                    // No animation means the icon is at full size at once, so a click may bounce
                    // it without waiting for the timer.
                    visibleInfoIcon = true;
                    infoIconIndicator.PositionY = 0;
                    infoIconIndicator.Opacity = 1.0f;
                    infoIcon.Scale = ScaleRate_infoIcon_1;
                }
            }
            else
            {
                if (true == withAni)
                {
                    indicatorOrInfoIconAnimation.AnimationToExtension(indicator, "PositionY", 0f,
                        0, 333, null);
                    indicatorOrInfoIconAnimation.AnimationToExtension(indicator, "Opacity", 1.0f,
                        0, 333, null);

                    indicatorOrInfoIconAnimation.Play();
                }
                else
                {
                    indicator.PositionY = 0;
                    indicator.Opacity = 1.0f;
                }
            }
        }

        /// <summary>
        /// Reverses ShowIndicator over 333 ms; for the info icon it also shrinks the icon to 0 and
        /// stops the timer, so a later click neither bounces nor grows a hidden icon.
        /// </summary>
        protected override void HideIndicator(bool withAni)
        {
            if (false == menuExists)
            {
                return;
            }

            indicatorOrInfoIconAnimation.Clear();
            if (true == infoIconExists)
            {
                if (true == withAni)
                {
                    indicatorOrInfoIconAnimation.AnimationToExtension(infoIconIndicator, "PositionY", 40f,
                        0, 333, null);
                    indicatorOrInfoIconAnimation.AnimationToExtension(infoIconIndicator, "Opacity", 0f,
                        0, 333, null);

                    indicatorOrInfoIconAnimation.AnimationToExtension(infoIcon, "scale", ScaleRate_infoIcon_0,
                        0, 333, null);

                    if (null != infoIconFlagTimer)
                    {
                        visibleInfoIcon = false;
                        infoIconFlagTimer.Stop();
                    }

                    indicatorOrInfoIconAnimation.Play();
                }
                else
                {
                    infoIcon.Scale = ScaleRate_infoIcon_0;
                    infoIconIndicator.PositionY = 40;
                    infoIconIndicator.Opacity = 0;
                    visibleInfoIcon = false;
                }
            }
            else
            {
                if (true == withAni)
                {
                    indicatorOrInfoIconAnimation.AnimationToExtension(indicator, "PositionY", 40f,
                        0, 333, null);
                    indicatorOrInfoIconAnimation.AnimationToExtension(indicator, "Opacity", 0f,
                        0, 333, null);

                    indicatorOrInfoIconAnimation.Play();
                }
                else
                {
                    indicator.PositionY = 40;
                    indicator.Opacity = 0;
                }
            }
        }
    }
}
