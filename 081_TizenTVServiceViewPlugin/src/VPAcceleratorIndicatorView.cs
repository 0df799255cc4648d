/*
 * A tile view plugin that shows an indicator image above the tile while it is focused and its
 * current element has at least one visible menu item. UpdateView, run from Create and Update,
 * recomputes menuExists and either creates and animates the indicator or destroys it. OnFocused
 * does the same on focus, and OnUnfocused destroys it unless the tile was selected. The indicator
 * and its animation are built lazily, and DestroyIndicator disposes both, so the next focus
 * rebuilds them.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPAcceleratorIndicatorView : VPTileView
    {
        public static readonly string CLASS_ID = "VPAcceleratorIndicatorView";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display the indicator when focusing. We should use a subclass(ImagePreview)";

        private FrameImageBox indicator = null;
        private FluxAnimation indicatorAnimation = null;
        /// <summary>
        /// True once a show animation has been started; UpdateView checks it so that a refresh
        /// while focused does not restart the animation.
        /// </summary>
        private bool indicatorVisible = false;
        /// <summary>
        /// Set by UpdateView when any menu item of the current element is visible; it gates both
        /// creating and animating the indicator.
        /// </summary>
        private bool menuExists = false;

        public VPAcceleratorIndicatorView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);

            return new VPAcceleratorIndicatorView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);

            UpdateView(entity);
        }

        private void CreateIndicator()
        {
            using (new CheckTime("CreateIndicator"))
            {
                // Both null checks make creation repeatable: further focus events or updates reuse
                // the existing indicator and animation instead of adding a second child.
                if (indicator == null)
                {
                    // Anchored at the tile's top centre with its bottom centre as pivot, so it
                    // sits just above the tile, rotated 90 degrees about Z and starting fully
                    // transparent.
                    indicator = new FrameImageBox
                    {
                        Name = "Indicator",
                        UnitSize = (4, 4),
                        UnitPositionX = -2,
                        ParentOrigin = ParentOrigin.TopCenter,
                        PivotPoint = PivotPoint.BottomCenter,
                        PositionUsesPivotPoint = true,
                        FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
                        Orientation = new Rotation(new Radian(new Degree(90)), Vector3.ZAxis),
                        Opacity = 0,
                    };

                    MyFluxView.Add(indicator);
                    indicator.Hide();
                    indicator.State.ChangeStatePropertyValue(StateUtility.Normal, "Opacity", 0f);
                    indicator.State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Opacity", 1f);
                }

                if (indicatorAnimation == null)
                {
                    // Created once; ShowIndicator and HideIndicator clear it and add fresh
                    // AnimateTo segments on each call.
                    indicatorAnimation = new FluxAnimation(333);
                    indicatorAnimation.EndAction = Animation.EndActions.Cancel;
                }
            }
        }

        private void DestroyIndicator()
        {
            using (new CheckTime("DestroyIndicator"))
            {
                // Cleared before disposal so that, after a rebuild, UpdateView treats the
                // indicator as not shown and plays the show animation again.
                indicatorVisible = false;

                EraseUtil.DisposeAndEraseAni(ref indicatorAnimation);
                EraseUtil.DisposeAndErase(ref indicator);
            }
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            DestroyIndicator();
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);

            base.OnFocused(notifyEvent);
            // The indicator appears on focus only if the last UpdateView found a visible menu
            // item; otherwise any leftover indicator is removed.
            if (menuExists)
            {
                CreateIndicator();
                if (indicator != null)
                {
                    // RaiseToTop puts the indicator above its siblings before ShowIndicator
                    // animates its position and opacity.
                    indicator.Show();
                    indicator.RaiseToTop();
                    indicator.Play();
                    ShowIndicator(true);
                }
            }
            else
            {
                DestroyIndicator();
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");

            base.OnUnfocused(selected, notifyEvent);
            // When the tile loses focus because it was selected, the indicator is kept.
            if (!selected)
            {
                DestroyIndicator();
            }
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);

            base.Update(entity);
            UpdateView(entity);
        }

        protected virtual void ShowIndicator(bool withAni)
        {
            // Without a visible menu item or a created animation there is nothing to animate, so
            // both show and hide return early.
            if (!menuExists || indicatorAnimation == null)
            {
                return;
            }

            indicatorVisible = true;
            indicatorAnimation.Clear();
            // Position and opacity get separate segments with their own timing arguments (0 to 333
            // and 83 to 333) and alpha functions, so they ease independently.
            indicatorAnimation.AnimateTo(indicator, "UnitPositionY", -2, 0, 333, VPGUIDef.ALPHAFUNCTION_BASIC);
            indicatorAnimation.AnimateTo(indicator, "Opacity", 1f, 83, 333, VPGUIDef.ALPHAFUNCTION_BREATH_IN);
            indicatorAnimation.Play();
        }

        protected virtual void HideIndicator(bool withAni)
        {
            if (!menuExists || indicatorAnimation == null)
            {
                return;
            }

            indicatorVisible = false;
            indicatorAnimation.Clear();
            // Reverse of the show animation: moves UnitPositionY to 3 and fades opacity to 0, the
            // fade using the shorter 0 to 217 timing.
            indicatorAnimation.AnimateTo(indicator, "UnitPositionY", 3, 0, 333, VPGUIDef.ALPHAFUNCTION_BASIC);
            indicatorAnimation.AnimateTo(indicator, "Opacity", 0f, 0, 217, VPGUIDef.ALPHAFUNCTION_OUT);
            indicatorAnimation.Play();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        private void UpdateView(Entity entity)
        {
            // Reset first so that a null entity, element or menu clears the flag; the loop stops
            // at the first visible item.
            menuExists = false;
            if (entity?.CurrentElement?.Menu != null)
            {
                List<MenuItem> items = entity.CurrentElement.Menu;
                foreach (MenuItem item in items)
                {
                    if (item.Visible == true)
                    {
                        menuExists = true;
                        break;
                    }
                }
            }

            if (menuExists)
            {
                // Only a focused tile whose indicator is not already showing gets a new show
                // animation.
                if (Focused && !indicatorVisible)
                {
                    CreateIndicator();
                    if (indicator != null)
                    {
                        indicator.Show();
                        indicator.RaiseToTop();
                        indicator.Play();
                        ShowIndicator(true);
                    }
                }
            }
            else
            {
                DestroyIndicator();
            }
        }
    }
}
