/*
 * Drives the full-screen view shown when a tile is opened. It builds a scaled preview layer (tile
 * image, tinted dim, backing image, title and subtitle), a black dim layer and a full-view
 * container, then animates them in one of four ways chosen by Show. Plugin views named in the tile
 * element's UiExtension JSON are created, updated and destroyed inside the full-view container and
 * kept in dicExtension under their "class@instance" names. Three shared animation objects are
 * prepared by SetInitialFullContentState, which the Play methods call before building content. The
 * alpha animation's Finished event is switched between OnAnimationFinishedByShow, which notifies
 * plugins and the tile service, and OnAnimationFinishedToBrowser, which tears plugins down and
 * restores the browsing singletons.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Aodview.NUI;
using Tizen.Tv.App.CoBA.Aodview.UIComponent.ImageControl;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Aodview.UIComponent;
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.Service.VIV;
using System.Collections.Generic;
using Tizen.NUI;
using Newtonsoft.Json;
using static Tizen.Tv.App.CoBA.Aodview.UIComponent.RotateManager;
using Utility = Tizen.TV.NUI.Utility;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    /// <summary>
    /// Callers reach one shared instance through Singleton&lt;FullViewAnimator&gt;, so every field
    /// below survives from one Show or Hide call to the next and each method works on the state the
    /// previous one left.
    /// </summary>
    public class FullViewAnimator : Singleton<FullViewAnimator>
    {
        /// <summary>
        /// Show switches on these values, one Play method each. The member name is also written
        /// into every plugin's create parameters as animation_type, so renaming a member changes
        /// what plugins receive.
        /// </summary>
        public enum AnimationType
        {
            FirstShow = 0,
            SamePreviewSelect = 1,
            OtherPreviewSelect = 2,
            ChangeFullContent = 3,
        }

        /// <summary>
        /// Set by Show only after its null check passes, and cleared by Hide; Hide returns at once
        /// while this is false, so a second Hide in a row does nothing.
        /// </summary>
        public bool ShowState = false;

        /// <summary>
        /// Black full-screen layer, created once by UpdateFullContent and then reused; the
        /// transitions fade it between the preview layer and the full view.
        /// </summary>
        private ImageView dimImage = null;

        /// <summary>
        /// Parent of the plugin views. UpdateFullContent disposes and recreates it, while
        /// PlayChangeFullContent moves the old one into previousFullViewContainer so the two can
        /// cross-fade.
        /// </summary>
        private ImageView fullViewContainer = null;
        private ImageView previousFullViewContainer = null;

        /// <summary>
        /// Holds preview, previewDim, previewBackground, title and subtilte, and is the layer
        /// scaled between 1 and 2.1 in transitions. PlayOtherPreviewSelect moves it into
        /// previousPreviewContainer and then forces a new one to be built.
        /// </summary>
        private View previewContainer = null;
        private View previousPreviewContainer = null;
        private ImageView fabricCover = null;
        private ImageView preview = null;
        private ImageView previewDim = null;
        private ImageView previewBackground = null;
        private TextLabel title = null;
        private TextLabel subtilte = null;

        /// <summary>
        /// Created in SetInitialFullContentState with EndAction StopFinal. Stop disposes and nulls
        /// any that is playing, so a null here means it is rebuilt on the next transition. Each
        /// AnimationToExtension call adds a track given as target, property, end value, start
        /// offset, end offset and curve.
        /// </summary>
        private AnimationExtension alphaAnimation = null;
        private AnimationExtension positionAnimation = null;
        private AnimationExtension scaleAnimation = null;
        /// <summary>
        /// The preview image and its dim sit at scale 0.49 inside their container, so a full view
        /// shrunk to 0.49 lines up with them. At a container scale of 2.1 the image ends at 0.49 ×
        /// 2.1 ≈ 1.03, slightly larger than the screen.
        /// </summary>
        private Vector3 previewDefaultScale = new Vector3(0.49f, 0.49f, 1);
        private Vector3 previewFocusScale = new Vector3(1, 1, 1);
        private Vector3 previewBackgroundDefaultScale = new Vector3(1, 1, 1);
        private Vector3 previewBackgroundFocusScale = new Vector3(2.1f, 2.1f, 1);
        /// <summary>
        /// End scale for the outgoing preview layer in PlayOtherPreviewSelect: it shrinks a little
        /// while the fabric cover slides over it.
        /// </summary>
        private Vector3 previousPreviewBackgroundFocusScale = new Vector3(0.95f, 0.95f, 1);

        /// <summary>
        /// Decides for each tile whether it handles the preview image itself; when it declines,
        /// UpdatePreview sets the full pixel area and URL.
        /// </summary>
        private SmartCropSimple smartCrop = new SmartCropSimple();

        /// <summary>
        /// Values can be null when VIVManager.Create returns null, which is why calls on the values
        /// go through ?. operators.
        /// </summary>
        private Dictionary<string, ViewPlugin> dicExtension = new Dictionary<string, ViewPlugin>();
	    /// <summary>
	    /// Names from the last parsed extensionList, in order. It can include names whose plugin
	    /// was never created, so the loops filter dicExtension by this list instead of trusting it
	    /// alone.
	    /// </summary>
	    private List<string> currentExtensionList = new List<string>();
        /// <summary>
        /// First name in the current list whose plugin went through the create path. While it is
        /// empty, OnAnimationFinishedByShow does nothing.
        /// </summary>
        private string lastExtensionName = "";

        /// <summary>
        /// First instance ever created under each name. Nothing in this class removes entries, so
        /// HideCurrentView can still reach plugins that have left dicExtension.
        /// </summary>
        private Dictionary<string, ViewPlugin> dicExtensionHistory = new Dictionary<string, ViewPlugin>();
        /// <summary>
        /// Focus state last sent to plugins; its text ("True" or "False") is also written into new
        /// plugins' create parameters as current_focused.
        /// </summary>
        private bool focused = false;

        /// <summary>
        /// Text of the UiExtension last seen by UpdateExtensionViews, or null when that tile had
        /// none. PlayChangeFullContent compares against it to decide whether to rebuild.
        /// </summary>
        private string lastUiExtension;
        /// <summary>
        /// lastExtensionName as it was when focused was last sent; ShowCurrentView uses it to avoid
        /// sending the same focus twice.
        /// </summary>
        private string lastFcousedExtension;

        internal void Show(View parentView, Tile focusTile, AnimationType animationType)
        {
            // Orientation is only logged here and does not change the path taken.
            if(Singleton<RotateManager>.GetInstance().CurrentOrientation() == State.Landscape)
            {
                FSLogger.Debug("current type is landscape!!!");
            }
            
            // The Play methods and UpdatePreview dereference both parameters, so the call is
            // abandoned before ShowState changes.
            if (parentView == null || focusTile == null)
            {
                FSLogger.Error("params is null");
                return;
            }
            ShowState = true;
            FSLogger.Error($"animationType: {animationType}");
            // A value outside the four members matches no case: nothing is animated, but ShowState
            // is set and the buttons are still shown below.
            switch (animationType)
            {
                case AnimationType.FirstShow:
                    PlayFirstShow(parentView, focusTile, animationType);
                    break;
                case AnimationType.SamePreviewSelect:
                    PlaySamePreviewSelect(parentView, focusTile, animationType);
                    break;
                case AnimationType.OtherPreviewSelect:
                    PlayOtherPreviewSelect(parentView, focusTile, animationType);
                    break;
                case AnimationType.ChangeFullContent:   
                    PlayChangeFullContent(parentView, focusTile, animationType);
                    break;
            }

            // Runs after every branch, including the early return in PlayChangeFullContent.
            Singleton<FullViewButton>.GetInstance().Show(parentView);

            FSLogger.Info($"animationType: {animationType} show done.");
        }

        /// <summary>
        /// Zooms the current preview layer from 1 to 2.1 while fading it out, fades the dim in and
        /// grows the full view from 0.49 to 1 while it fades in, so the content seems to expand out
        /// of the preview. The preview is refreshed without force, reusing the existing layers.
        /// </summary>
        private void PlaySamePreviewSelect(View parentView, Tile focusTile, AnimationType animationType)
        {
            // The plugins are rebuilt before SetInitialFullContentState runs. That call must come
            // before any use of the three animations, because it creates any that are null and
            // clears their old tracks.
            UpdatePreview(parentView, focusTile, false);
            UpdateFullContent(parentView, focusTile, animationType);
            SetInitialFullContentState();

            previewContainer.Opacity = 1.0f;
            previewContainer.Scale = previewBackgroundDefaultScale;
            // The alpha tracks for the preview and the dim end at 833; the full view's alpha and
            // both scale tracks end at 1000.
            alphaAnimation.AnimationToExtension(previewContainer, "Opacity", 0.0f, 0, 833, GUIDef.PORTLAND_BASIC);

            scaleAnimation.AnimationToExtension(previewContainer, "Scale", previewBackgroundFocusScale, 0, 1000, GUIDef.PORTLAND_BASIC);
            previewContainer.RaiseToTop();
            previewContainer.Show();

            dimImage.Opacity = 0;
            alphaAnimation.AnimationToExtension(dimImage, "Opacity", 1.0f, 0, 833, GUIDef.PORTLAND_BASIC);
            dimImage.RaiseToTop();
            dimImage.Show();

            fullViewContainer.Opacity = 0;
            fullViewContainer.Scale = previewDefaultScale;
            alphaAnimation.AnimationToExtension(fullViewContainer, "Opacity", 1.0f, 0, 1000, GUIDef.PORTLAND_BASIC);
            scaleAnimation.AnimationToExtension(fullViewContainer, "Scale", previewFocusScale, 0, 1000, GUIDef.PORTLAND_BASIC);
            fullViewContainer.RaiseToTop();
            fullViewContainer.Show();

            // The show handler is removed before being added again so repeated Shows never stack
            // it. The browser handler is removed so that a pending return to the browser cannot
            // tear down the new view.
            alphaAnimation.Finished -= OnAnimationFinishedToBrowser;
            alphaAnimation.Finished -= OnAnimationFinishedByShow;
            alphaAnimation.Finished += OnAnimationFinishedByShow;

            scaleAnimation.Play();
            alphaAnimation.Play();
        }

        /// <summary>
        /// Sets every layer straight to its end state with no animation: the preview layer
        /// invisible at 2.1, and the dim and full view opaque at scale 1. Nothing is played here,
        /// so OnAnimationFinishedByShow is not triggered by this path.
        /// </summary>
        private void PlayFirstShow(View parentView, Tile focusTile, AnimationType animationType)
        {
            UpdatePreview(parentView, focusTile, false);
            UpdateFullContent(parentView, focusTile, animationType);
            SetInitialFullContentState();

            previewContainer.Opacity = 0.0f;
            previewContainer.Scale = previewBackgroundFocusScale;
            previewContainer.RaiseToTop();
            previewContainer.Show();

            dimImage.Opacity = 1.0f;
            dimImage.RaiseToTop();
            dimImage.Show();

            fullViewContainer.Opacity = 1.0f;
            fullViewContainer.Scale = previewFocusScale;
            fullViewContainer.RaiseToTop();
            fullViewContainer.Show();

            // Only the browser handler is detached; nothing in this path plays the alpha
            // animation.
            alphaAnimation.Finished -= OnAnimationFinishedToBrowser;
        }

        /// <summary>
        /// Swaps the plugin content while the screen stays in full view. The old container is kept
        /// as previousFullViewContainer and fades out while a fresh one, filled by
        /// UpdateExtensionViews, fades in.
        /// </summary>
        private void PlayChangeFullContent(View parentView, Tile focusTile, AnimationType animationType)
        {
            //The extension is being switch
            string extension = focusTile?.CurrentElement?.UiExtension?.ToString();
            FSLogger.Info("currentExtension: " + extension+ ", lastUiExtension: "+ lastUiExtension);
            // Example: a new element whose UiExtension serializes to exactly the same text as the
            // last one processed only raises and shows the existing container; animations are not
            // stopped and plugins are not rebuilt. An empty lastUiExtension never matches, so a
            // tile without UiExtension always goes on to rebuild.
            if(!string.IsNullOrEmpty(lastUiExtension) && lastUiExtension == extension)
            {
                fullViewContainer?.RaiseToTop();
                fullViewContainer?.Show();
                FSLogger.Error("UIJson is different but extension is same");
                return;
            }

            SetInitialFullContentState();
            UpdatePreview(parentView, focusTile, false);
            previewContainer.Opacity = 0.0f;
            previewContainer.Scale = previewBackgroundFocusScale;
            previewContainer.RaiseToTop();
            previewContainer.Show();

            // Any container kept from an earlier change is disposed first, so at most one outgoing
            // container lingers. The current container then becomes the outgoing layer.
            EraseUtil.DisposeAndErase<ImageView>(ref previousFullViewContainer);
            previousFullViewContainer = fullViewContainer;
            previousFullViewContainer.RaiseToTop();
            previousFullViewContainer.Show();

            dimImage.Opacity = 1.0f;
            dimImage.RaiseToTop();
            dimImage.Show();

            // The fresh container starts transparent. It has to be assigned to fullViewContainer
            // before UpdateExtensionViews runs, because plugins are created into whatever that
            // field holds at the time.
            fullViewContainer = new ImageView();
            fullViewContainer.Size2D = new Size2D(1080, 1920);
            fullViewContainer.PivotPoint = PivotPoint.Center;
            fullViewContainer.Position2D = new Position2D(0, 0);
            fullViewContainer.Opacity = 0.0f;
            parentView.Add(fullViewContainer);
            //background need to update
            UpdateExtensionViews(focusTile, out bool needBackground, out bool needFullviewAnimation, animationType);

            fullViewContainer.RaiseToTop();
            fullViewContainer.Show();

            // needFullviewAnimation stays false unless some plugin has position "0,0,1,1" and
            // IsNeedFullviewAnimation agrees. When false, both tracks run from 0 to 0 and the swap
            // is immediate; when true, they cross-fade from 0 to 1000. For example, a vivObj
            // containing VIVExtCinemagraph makes the switch immediate.
            int startTime = 0;
            int endTime = 0;
            if (needFullviewAnimation)
            {
                FSLogger.Info("fullViewContainer animation added");
                endTime = 1000;
            }
            else
            {
                FSLogger.Info("fullViewContainer has no animation, play directly");
            }

            alphaAnimation.AnimationToExtension(previousFullViewContainer, "Opacity", 0.0f, startTime, endTime, GUIDef.PORTLAND_BASIC);
            alphaAnimation.AnimationToExtension(fullViewContainer, "Opacity", 1.0f, startTime, endTime, GUIDef.PORTLAND_BASIC);

            // The browser handler is not removed here because SetInitialFullContentState's call to
            // Stop already detaches it from a surviving alpha animation.
            alphaAnimation.Finished -= OnAnimationFinishedByShow;
            alphaAnimation.Finished += OnAnimationFinishedByShow;

            alphaAnimation.Play();
        }

        /// <summary>
        /// Handles selection of a different tile. From 0 to 833 a fabric cover slides up from y
        /// 1920 to 0 while the old preview shrinks to 0.95 and the dim fades in. The full view
        /// fades in beneath the cover from 900 to 1000, then from 1333 to 2166 the cover slides
        /// back down and the dim fades out.
        /// </summary>
        private void PlayOtherPreviewSelect(View parentView, Tile focusTile, AnimationType animationType)
        {
            SetInitialFullContentState();

            // Any earlier outgoing preview layer is disposed, and the current one is kept as
            // outgoing. UpdatePreview with force then builds a wholly new container and children,
            // leaving the old children in the outgoing layer.
            EraseUtil.DisposeAndErase<View>(ref previousPreviewContainer);
            previousPreviewContainer = previewContainer;

            previousPreviewContainer.RaiseToTop();
            previousPreviewContainer.Show();

            previousPreviewContainer.Opacity = 1.0f;
            previousPreviewContainer.Scale = previewBackgroundDefaultScale;
            scaleAnimation.AnimationToExtension(previousPreviewContainer, "Scale", previousPreviewBackgroundFocusScale, 0, 1166, GUIDef.FABLIC_COVER_IN_OUT);

            UpdatePreview(parentView, focusTile, true);

            // The new preview layer gets no track: it waits, invisible at 2.1, for Hide to bring
            // it back.
            previewContainer.Opacity = 0.0f;
            previewContainer.Scale = previewBackgroundFocusScale;

            previewContainer.RaiseToTop();
            previewContainer.Show();

            dimImage.Opacity = 0.0f;
            dimImage.RaiseToTop();
            dimImage.Show();

            // The dim has two tracks on one property: it rises to 1 by 833, holds, then falls to 0
            // between 1333 and 2166.
            alphaAnimation.AnimationToExtension(dimImage, "Opacity", 1.0f, 0, 833, GUIDef.FABLIC_COVER_IN_OUT);
            alphaAnimation.AnimationToExtension(dimImage, "Opacity", 0.0f, 1333, 2166, GUIDef.FABLIC_COVER_IN_OUT);
            
            UpdateFullContent(parentView, focusTile, animationType);

            fullViewContainer.RaiseToTop();
            fullViewContainer.Opacity = 0.0f;
            fullViewContainer.Scale = previewFocusScale;
            fullViewContainer.RaiseToTop();
            fullViewContainer.Show();

            alphaAnimation.AnimationToExtension(fullViewContainer, "Opacity", 1.0f, 900, 1000, GUIDef.FABLIC_COVER_IN_OUT);

            // The cover is created once and reused; UpdateForHighContrast reloads its image.
            if (fabricCover == null)
            {
                fabricCover = new ImageView();
                fabricCover.Size2D = new Size2D(1080, 1920);
                fabricCover.SetImage(GUIPath.Convert(GUIDef.ROOT_BG_IMAGE));
                fabricCover.Position2D = new Position2D(0, 0);
                parentView.Add(fabricCover);
            }

            // y 1920 is one full screen height, placing the cover just below the visible 1080×1920
            // area.
            fabricCover.Position2D = new Position2D(0, 1920);
            fabricCover.RaiseToTop();
            fabricCover.Show();
            positionAnimation.AnimationToExtension(fabricCover, "PositionY", 0, 0, 833, GUIDef.FABLIC_COVER_IN_OUT);
            positionAnimation.AnimationToExtension(fabricCover, "PositionY", 1920, 1333, 2166, GUIDef.FABLIC_COVER_IN_OUT);

            alphaAnimation.Finished -= OnAnimationFinishedByShow;
            alphaAnimation.Finished += OnAnimationFinishedByShow;

            // The three animation objects start together, and only alphaAnimation carries the
            // Finished handler.
            positionAnimation.Play();
            scaleAnimation.Play();
            alphaAnimation.Play();
        }

        /// <summary>
        /// Runs after a show transition ends. It sends {"show_state":"finished"} to the live
        /// plugins whose names contain lastExtensionName, then asks the service manager to signal a
        /// tile change with update=show. If lastExtensionName is empty, both steps are skipped.
        /// </summary>
        private void OnAnimationFinishedByShow(object sender, EventArgs e)
        {
            FSLogger.Info("lastExtensionName:" + lastExtensionName);
            if (string.IsNullOrEmpty(lastExtensionName))
            {
                return;
            }

            for(int i = 0; i < currentExtensionList.Count; i++)
            {
                FSLogger.Debug("currentExtensionList:" + currentExtensionList[i]);
            }

            FSLogger.Info($"dicExtension:{dicExtension.Count}");
            List<string> extensionToShow = new List<string>();
            try
            {
                foreach (var extension in dicExtension)
                {
                    FSLogger.Debug("extension.key:" + extension.Key);
                    if (currentExtensionList.Contains(extension.Key))
                    {
                        FSLogger.Debug("Add " + extension.Key + " at hide list");
                        extensionToShow.Add(extension.Key);
                    }
                }

                JObject vivParam = new JObject();
                vivParam.Add("show_state", "finished");

                foreach (var extensionKey in extensionToShow)
                {
                    FSLogger.Debug("is Show? " + extensionKey);
                    // This is a substring test, not equality: with lastExtensionName "X@1", the
                    // key "X@1" matches, and so does any longer name that contains it, such as
                    // "X@10".
                    if (extensionKey.Contains(lastExtensionName))
                    {
                        dicExtension[extensionKey]?.Update(vivParam);
                    }
                }
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
            }

            // The service call sits outside the try block, so it still runs if a plugin update
            // throws.
            Dictionary<string, string> updateParam = new Dictionary<string, string>();
            updateParam.Add("update", "show");
            Singleton<ServiceManager>.GetInstance().InvokeService(Globals.UPDATE_TILE_CHANGED, updateParam, null);
            FSLogger.Info($"invoke UPDATE_TILE_CHANGED");
        }

        /// <summary>
        /// Hides and destroys every plugin in dicExtension, then empties the map.
        /// dicExtensionHistory, currentExtensionList and the views are not touched. An exception
        /// stops the loop, and the map is then left uncleared.
        /// </summary>
        internal void Destroy()
        {
            try
            {
                if (dicExtension == null || dicExtension.Count < 1)
                {
                    FSLogger.Debug("VIV does not exist");
                    return;
                }
                foreach (var extension in dicExtension)
                {
                    FSLogger.Debug("Destroy " + extension.Key);
                    extension.Value?.Hide();
                    extension.Value?.Destroy();
                }

                dicExtension.Clear();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Prepares a transition. It stops and discards any playing animation and makes sure all
        /// three exist with StopFinal. It also halts the preview and background animators, clears
        /// old tracks and hides the browsing layout, so only the full-view layers remain.
        /// </summary>
        private void SetInitialFullContentState()
        {
            FSLogger.Debug("");
            // Called without hidePreview, so a return animation caught mid-play does not restore
            // the browsing layout here.
            Stop();

            if (alphaAnimation == null)
            {
                alphaAnimation = new AnimationExtension(16);
                // With StopFinal, stopping an animation leaves its properties at their end values
                // rather than where playback stopped.
                alphaAnimation.EndAction = Tizen.NUI.Animation.EndActions.StopFinal;
            }

            if (positionAnimation == null)
            {
                positionAnimation = new AnimationExtension(16);
                positionAnimation.EndAction = Tizen.NUI.Animation.EndActions.StopFinal;
            }

            if (scaleAnimation == null)
            {
                scaleAnimation = new AnimationExtension(16);
                scaleAnimation.EndAction = Tizen.NUI.Animation.EndActions.StopFinal;
            }

            Singleton<PreviewAnmator>.GetInstance().Stop(true);
            Singleton<BackgroundAnimator>.GetInstance().Stop(true);
            // Animations that were idle keep their tracks until cleared here, so every transition
            // adds its tracks to an empty set.
            alphaAnimation.Clear();
            positionAnimation.Clear();
            scaleAnimation.Clear();

            Singleton<Background>.GetInstance().HideCurrentBackground();
            Singleton<Category>.GetInstance().Hide();
            Singleton<Indicator>.GetInstance().Hide();
            Singleton<Preview>.GetInstance().HideAll();
            Singleton<Titles>.GetInstance().Hide();
            Singleton<PreviewDim>.GetInstance().Hide();
        }

        /// <summary>
        /// Makes sure the dim layer exists, replaces the full-view container and fills it through
        /// UpdateExtensionViews. Exceptions from the plugin work are logged so the transition that
        /// called this can continue.
        /// </summary>
        private void UpdateFullContent(View parentView, Tile focusTile, AnimationType animationType)
        {
            if (dimImage == null)
            {
                dimImage = new ImageView();
                dimImage.Size2D = new Size2D(1080, 1920);
                dimImage.PivotPoint = PivotPoint.Center;
                dimImage.Position2D = new Position2D(0, 0);
                dimImage.BackgroundColor = Color.Black;
                parentView.Add(dimImage);
            }

            EraseUtil.DisposeAndErase<ImageView>(ref fullViewContainer);
            if (fullViewContainer == null)
            {
                fullViewContainer = new ImageView();
                fullViewContainer.Size2D = new Size2D(1080, 1920);
                fullViewContainer.PivotPoint = PivotPoint.Center;
                fullViewContainer.Position2D = new Position2D(0, 0);

                parentView.Add(fullViewContainer);
            }

            try
            {
                // The out flags are discarded on this path; only PlayChangeFullContent acts on
                // them.
                UpdateExtensionViews(focusTile, out var needBackground, out var needFullviewAnimation, animationType);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Builds or refreshes the preview layer from the tile's current element. With force, a new
        /// container and new children are created even if old ones exist. Without it, existing
        /// views are reused and only the image, dim colour, texts and subtitle position change.
        /// </summary>
        private void UpdatePreview(View parentView, Tile focusTile, bool force = false, bool needSynchronosLoading = true)
        {
            FSLogger.Info("UpdatePreview start");
            // Applied to two bools, | gives the same result as || but evaluates both sides.
            if (previewContainer == null | force)
            {
                previewContainer = new View();
                previewContainer.Size2D = new Size2D(1080, 1920);
                previewContainer.PivotPoint = PivotPoint.Center;
                previewContainer.Position2D = new Position2D(0, 0);

                parentView.Add(previewContainer);
            }

            if (preview == null | force)
            {
                preview = new ImageView();
                preview.Size2D = new Size2D(1080, 1920);
                preview.PivotPoint = PivotPoint.Center;
                preview.Position2D = new Position2D(0, 0);
                // The 0.49 scale matches previewDefaultScale, which Hide and PlaySamePreviewSelect
                // use for the full view.
                preview.Scale = new Vector3(0.49f, 0.49f, 1);
                previewContainer.Add(preview);
            }

            // When smartCrop handles the tile, it configures preview itself. Otherwise the whole
            // image is shown: pixel area 0,0,1,1 with the element's FocusedIcon as the URL.
            bool bProcessCrop = smartCrop.IsProcessCrop(focusTile.InstanceID, preview, focusTile.CurrentElement.FocusedIcon);
            if(bProcessCrop == false)
            {
                preview.PixelArea = new RelativeVector4(0.0f, 0.0f, 1.0f, 1.0f);
                preview.ResourceUrl = focusTile.CurrentElement.FocusedIcon;
            }

            
            // Every caller shown uses the default of true, so the image loads synchronously
            // instead of in the background.
            preview.SynchronosLoading = needSynchronosLoading;
            FSLogger.Info($"UpdatePreview needSynchronosLoading: {needSynchronosLoading}");

            preview.RaiseToTop();
            preview.Show();
            FSLogger.Info("UpdatePreview preview.Show done");

            if (previewDim == null | force)
            {
                previewDim = new ImageView();
                previewDim.Size2D = new Size2D(1080, 1920);
                previewDim.PivotPoint = PivotPoint.Center;
                previewDim.Position2D = new Position2D(0, 0);
                previewDim.Scale = new Vector3(0.49f, 0.49f, 1);

                previewContainer.Add(previewDim);
            }

            // A zero opacity is replaced by 0.1; any other value is passed through unchanged.
            if (focusTile.CurrentElement.FocusedIconOpacity == 0)
            {
                previewDim.BackgroundColor = Utility.Hex2Color(0x463B54, 0.1f);
            }
            else
            {
                previewDim.BackgroundColor = Utility.Hex2Color(0x463B54, focusTile.CurrentElement.FocusedIconOpacity);
            }

            previewDim.RaiseToTop();
            previewDim.Show();

            if (previewBackground == null | force)
            {
                previewBackground = new ImageView();
                // 812 wide at x 134 centres the backing image, since 134 + 812 + 134 = 1080.
                previewBackground.Size2D = new Size2D(812, 1920);
                previewBackground.SetImage(GUIPath.Convert(GUIDef.PREVIEW_BG_IMAGE));
                previewBackground.Position2D = new Position2D(134, 0);

                previewContainer.Add(previewBackground);
            }

            previewBackground.RaiseToTop();
            previewBackground.Show();

            if (title == null | force)
            {
                title = new TextLabel();
                title.PositionUsesPivotPoint = true;
                title.ParentOrigin = ParentOrigin.TopLeft;
                title.PivotPoint = PivotPoint.TopLeft;
                title.Position2D = new Position2D(306, 1558);
                title.SizeWidth = 468;
                title.MultiLine = true;
                title.LineSpacing = 6;
                title.FontFamily = "QuavilorOneUI_700";
                title.PixelSize = 36;
                title.TextColor = Utility.Hex2Color(0x7B7282, 0.8f);
                title.ShadowColor = Utility.Hex2Color(0x1C1919, 1);
                title.ShadowOffset = new Vector2(0, 1);
                title.VerticalAlignment = VerticalAlignment.Center;
                title.HorizontalAlignment = HorizontalAlignment.Center;

                previewContainer.Add(title);
            }

            title.Text = focusTile.CurrentElement.Title;
            title.RaiseToTop();
            title.Show();
            // The measured height of the wrapped title at its 468 width decides where the subtitle
            // is placed below.
            var titleHeight = (int)title.GetHeightForWidth(title.SizeWidth);
            

            if (subtilte == null | force)
            {
                subtilte = new TextLabel();
                subtilte.PositionUsesPivotPoint = true;
                subtilte.ParentOrigin = ParentOrigin.TopLeft;
                subtilte.PivotPoint = PivotPoint.TopLeft;
                subtilte.Position2D = new Position2D(306, 1610);
                subtilte.SizeWidth = 468;
                subtilte.MultiLine = true;
                subtilte.LineSpacing = 6;
                subtilte.FontFamily = "QuavilorOneUI_700";
                subtilte.PixelSize = 28;
                subtilte.TextColor = Utility.Hex2Color(0x7B7282, 0.6f);
                subtilte.ShadowColor = Utility.Hex2Color(0x1C1919, 1);
                subtilte.ShadowOffset = new Vector2(0, 1);
                subtilte.VerticalAlignment = VerticalAlignment.Center;
                subtilte.HorizontalAlignment = HorizontalAlignment.Center;

                previewContainer.Add(subtilte);
            }

            subtilte.Text = focusTile.CurrentElement.Subtitle;
            // Example: a title measuring 46 or less keeps the subtitle at y 1610. A title
            // measuring 90 moves it to 1558 + 90 + 6 = 1654, that is 6 below the title's bottom
            // edge.
            if (titleHeight > 46)
            {
                subtilte.Position2D = new Position2D(306, 1558 + titleHeight + 6);
            }
            else
            {
                subtilte.Position2D = new Position2D(306, 1610);
            }
            subtilte.RaiseToTop();
            subtilte.Show();

            FSLogger.Info("UpdatePreview done");

        }

        /// <summary>
        /// Refreshes the existing preview layer for another tile, with no animation and without
        /// forcing new views.
        /// </summary>
        internal void UpdateCurrentPreview(View parentView, Tile tile)
        {
            UpdatePreview(parentView, tile, false);
        }

        /// <summary>
        /// Reverses the full view. Current plugins are hidden. Over 1000 the full view shrinks from
        /// 1 to 0.49 and fades out with the dim, while the preview layer returns to scale 1 and
        /// full opacity. When the alpha animation finishes, OnAnimationFinishedToBrowser restores
        /// the browsing layout.
        /// </summary>
        internal void Hide()
        {
            FSLogger.Debug($"ShowState: {ShowState}");
            if (!ShowState)
            {
                return;
            }

            HideCurrentContent();
            ShowState = false;
            previousFullViewContainer?.Hide();
            previousPreviewContainer?.Hide();
            fabricCover?.Hide();

            // The show handler is removed first, so ending this return animation does not tell
            // plugins that a show finished.
            alphaAnimation.Finished -= OnAnimationFinishedByShow;
            // Because of StopFinal, stopping snaps any unfinished show tracks to their end values
            // before the reverse tracks are added.
            alphaAnimation.Stop();
            alphaAnimation.Clear();
            scaleAnimation.Stop();
            scaleAnimation.Clear();

            // Each Play method leaves this layer at opacity 0 and scale 2.1, so these tracks are
            // what bring the preview back.
            previewContainer.Show();
            alphaAnimation.AnimationToExtension(previewContainer, "Opacity", 1.0f, 0, 1000, GUIDef.PORTLAND_BASIC);
            scaleAnimation.AnimationToExtension(previewContainer, "Scale", previewFocusScale, 0, 1000, GUIDef.PORTLAND_BASIC);
            alphaAnimation.AnimationToExtension(fullViewContainer, "Opacity", 0.0f, 0, 1000, GUIDef.PORTLAND_BASIC);
            scaleAnimation.AnimationToExtension(fullViewContainer, "Scale", previewDefaultScale, 0, 1000, GUIDef.PORTLAND_BASIC);
            alphaAnimation.AnimationToExtension(dimImage, "Opacity", 0.0f, 0, 1000, GUIDef.PORTLAND_BASIC);

            alphaAnimation.Finished -= OnAnimationFinishedToBrowser;
            alphaAnimation.Finished += OnAnimationFinishedToBrowser;

            scaleAnimation.Play();
            alphaAnimation.Play();

            Singleton<FullViewButton>.GetInstance().Hide();
        }

        /// <summary>
        /// Hides, but does not destroy, the live plugins named in currentExtensionList;
        /// OnAnimationFinishedToBrowser destroys them once the return animation ends.
        /// </summary>
        private void HideCurrentContent()
        {
            FSLogger.Debug("");
            for (int i = 0; i < currentExtensionList.Count; i++)
            {
                FSLogger.Debug("currentExtensionList:" + currentExtensionList[i]);
            }

            FSLogger.Debug($"dicExtension:{dicExtension.Count}");
            List<string> extensionToHide = new List<string>();
            try
            {
                foreach (var extension in dicExtension)
                {
                    FSLogger.Debug("extension.key:" + extension.Key);
                    if (currentExtensionList.Contains(extension.Key))
                    {
                        FSLogger.Debug("Add " + extension.Key + " at hide list");
                        extensionToHide.Add(extension.Key);
                    }
                }

                foreach (var extensionKey in extensionToHide)
                {
                    FSLogger.Debug("Hide " + extensionKey);
                    dicExtension[extensionKey]?.Hide();
                }
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
            }
        }

        /// <summary>
        /// Completes the return to browsing. It destroys the current plugins, brings back the
        /// background, indicator, preview, titles, preview dim and category, and hides this class's
        /// own preview layer. Stop also calls it directly with null arguments.
        /// </summary>
        private void OnAnimationFinishedToBrowser(object sender, EventArgs e)
        {
            FSLogger.Info("OnAnimationFinishedToBrowser");
            DestroyCurrentExtensions();

            Singleton<Background>.GetInstance().ShowCurrentBackground();

            Singleton<Indicator>.GetInstance().Show();
            Singleton<Preview>.GetInstance().ShowCurrentPreview();
            Singleton<Titles>.GetInstance().Show();
            Singleton<PreviewDim>.GetInstance().Show();
            previewContainer?.Hide();
            Singleton<Category>.GetInstance().Show();
        }

        /// <summary>
        /// Disposes and nulls each animation that is currently playing; idle ones are kept for
        /// reuse. With hidePreview set and the alpha animation playing, the browser restore runs at
        /// once instead of waiting for Finished.
        /// </summary>
        internal void Stop(bool hidePreview = false)
        {
            FSLogger.Debug($"hidePreview: {hidePreview}");
            if (alphaAnimation?.State == Tizen.NUI.Animation.States.Playing)
            {
                if (alphaAnimation != null)
                {
                    alphaAnimation.Stop();
                    alphaAnimation.Clear();
                    alphaAnimation.Dispose();
                    alphaAnimation = null;
                }

                if (hidePreview)
                {
                    OnAnimationFinishedToBrowser(null, null);
                }

            }

            // Reached with a non-null alpha animation only when it was not playing. Detaching the
            // browser handler keeps the next show from ending in a browser restore.
            if (alphaAnimation != null)
            {
                alphaAnimation.Finished -= OnAnimationFinishedToBrowser;
            }

            if (positionAnimation?.State == Tizen.NUI.Animation.States.Playing)
            {
                if (positionAnimation != null)
                {
                    positionAnimation.Stop();
                    positionAnimation.Clear();
                    positionAnimation.Dispose();
                    positionAnimation = null;
                }
            }

            if (scaleAnimation?.State == Tizen.NUI.Animation.States.Playing)
            {
                if (scaleAnimation != null)
                {
                    scaleAnimation.Stop();
                    scaleAnimation.Clear();
                    scaleAnimation.Dispose();
                    scaleAnimation = null;
                }
            }
        }

        /// <summary>
        /// Reconciles plugins with the UiExtension JSON: extensionList holds the names, and
        /// extensionCreateParam and extensionUpdateParam map each name to JSON text. Each listed
        /// name is recorded; an existing plugin is normally destroyed and recreated from create
        /// parameters that gain current_focused and animation_type. Plugins left out of the list
        /// are destroyed. The out flags report whether any full-screen plugin asked for the default
        /// background or for a cross-fade.
        /// </summary>
        private void UpdateExtensionViews(Tile focusedTile, out bool needBackground, out bool needFullviewAnimation, AnimationType animationType)
        {
            needBackground = false;
            needFullviewAnimation = false;
            // Reset first, so a tile without UiExtension leaves it null and the next
            // PlayChangeFullContent rebuilds.
            lastUiExtension = null;
            if (focusedTile == null || focusedTile.CurrentElement == null)
            {
                FSLogger.Info("focusedTile == null || focusedTile.CurrentElement == null");
                return;
            }
            if (focusedTile.CurrentElement.UiExtension == null)
            {
                FSLogger.Info("focusedTile.CurrentElement.UiExtension == null");
                return;
            }

            lastUiExtension = focusedTile.CurrentElement.UiExtension.ToString();

            FSLogger.Debug($"UiExtension: {focusedTile.CurrentElement.UiExtension}");
            // The value is parsed again from its text to get a JArray. If it is missing, the
            // method returns below before currentExtensionList is touched, so the previous list
            // and lastExtensionName stay as they were.
            JArray itemArray = focusedTile.CurrentElement.UiExtension["extensionList"] == null ? null : JArray.Parse(focusedTile.CurrentElement.UiExtension["extensionList"].ToString());
            Dictionary<string, string> createArray = new Dictionary<string, string>();
            if (focusedTile.CurrentElement.UiExtension["extensionCreateParam"] != null)
            {
                createArray = JsonConvert.DeserializeObject<Dictionary<string, string>>(focusedTile.CurrentElement.UiExtension["extensionCreateParam"]?.ToString());
            }

            FSLogger.Debug($"jItemArray: {itemArray}");
            if (itemArray == null)
            {
                FSLogger.Info("jItemArray is null");
                return;
            }

            currentExtensionList.Clear();
            lastExtensionName = "";
            foreach (JToken item in itemArray)
            {
                string extensionName = item.ToString();
                currentExtensionList.Add(extensionName);

                FSLogger.Debug("extensionName: " + extensionName);

                string classID = "";
                string instancdID = "";
                // Example: "Name@1" splits into class "Name" and instance "1", which are only
                // logged. A name without "@" makes IndexOf return -1, so Substring throws and the
                // loop stops for every later name.
                classID = extensionName.Substring(0, extensionName.IndexOf("@"));
                instancdID = extensionName.Substring(extensionName.IndexOf("@") + 1);

                FSLogger.Debug("extensionName: " + extensionName + " classID: " + classID + " instancdID: " + instancdID);

                // createArray starts as an empty map and is null only if extensionCreateParam
                // deserializes to null. So an existing plugin is normally torn down here and
                // recreated below, and the update branch further down is reached only when
                // createArray is null.
                if (createArray != null)
                {
                    try
                    {
                        if (dicExtension.ContainsKey(extensionName))
                        {
                            FSLogger.Debug(extensionName + " is destroy now. Not destroyed before.");
                            dicExtension[extensionName]?.Hide();
                            dicExtension[extensionName]?.Destroy();
                            dicExtension.Remove(extensionName);
                        }
                    }
                    catch (Exception e)
                    {
                        // If the teardown fails, the entry is still removed so the create branch
                        // below runs for this name.
                        dicExtension.Remove(extensionName);
                        FSLogger.Exception(e);
                    }
                }

                if (!dicExtension.ContainsKey(extensionName))
                {
                    try
                    {
                        ViewPlugin viv = null;
                        if (createArray != null && createArray.ContainsKey(extensionName))
                        {
                            FSLogger.Debug("Create Param: " + createArray[extensionName]);
                            // Example: create text {"position":"0,0,1,1"} with focused false and
                            // FirstShow gains "current_focused":"False" and
                            // "animation_type":"FirstShow".
                            createArray[extensionName] = UpdateJson(createArray[extensionName], "current_focused", focused.ToString());
                            createArray[extensionName] = UpdateJson(createArray[extensionName],"animation_type", animationType.ToString());
                            FSLogger.Debug("=> Update Create Param: " + createArray[extensionName]);

                            // The flags count only for a plugin covering the whole screen. Each
                            // out flag is only ever set to true in this loop, so one qualifying
                            // plugin is enough.
                            if(IsFullVIV(JObject.Parse(createArray[extensionName])))
                            {
                                if(IsNeedBackgroundImage(JObject.Parse(createArray[extensionName])))
                                {
                                    FSLogger.Info("needBackground true");
                                    needBackground = true;
                                    fullViewContainer.SetImage(GUIDef.FULLVIEW_BG_IMAGE); // 일단 디폴트 백그라운드 강제로 넣는 것으로...
                                    FSLogger.Info("fullViewContainer set default background image");
                                }

                                if(IsNeedFullviewAnimation(JObject.Parse(createArray[extensionName])))
                                {
                                    FSLogger.Info("needFullviewAnimation true");
                                    needFullviewAnimation = true;
                                }
                            }

                            // The plugin is created with fullViewContainer as its parent, so
                            // whichever container that field holds at this moment receives it.
                            viv = Singleton<VIVManager>.GetInstance().Create(fullViewContainer, JObject.Parse(createArray[extensionName]));
                            FSLogger.Info("extensionName is created: " + extensionName);
                            if (viv == null)
                            {
                                FSLogger.Exception(new Exception("VIVManager Create but null returned."));
                            }

                            // A null result is still stored, so the name counts as present until
                            // the next reconcile tears it down.
                            dicExtension[extensionName] = viv;
                            dicExtension[extensionName]?.Show();

                            // Only the first instance per name is recorded; later recreations
                            // leave the history entry unchanged.
                            if (!dicExtensionHistory.ContainsKey(extensionName))
                            {
                                dicExtensionHistory[extensionName] = viv;
                            }

                            FSLogger.Debug($"dicExtensionHistory.Count: {dicExtensionHistory.Count}");

                            // Keeps the first created name, which OnAnimationFinishedByShow and
                            // ShowCurrentView rely on.
                            if (string.IsNullOrEmpty(lastExtensionName))
                            {
                                lastExtensionName = extensionName;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
                else
                {
                    // Reached only when the name is still in dicExtension. Its
                    // extensionUpdateParam entry, if any, is parsed and passed to Update.
                    Dictionary<string, string> updateParam = new Dictionary<string, string>();
                    FSLogger.Debug($"updateParam: {focusedTile.CurrentElement.UiExtension["extensionUpdateParam"]}");
                    if (focusedTile.CurrentElement.UiExtension["extensionUpdateParam"] != null)
                    {
                        updateParam = JsonConvert.DeserializeObject<Dictionary<string, string>>(focusedTile.CurrentElement.UiExtension["extensionUpdateParam"]?.ToString());
                    }

                    if (updateParam != null && updateParam.ContainsKey(extensionName))
                    {
                        dicExtension[extensionName]?.Update(JObject.Parse(updateParam[extensionName]));
                    }
                }
            }

            // Stale plugins are those in dicExtension but not in the new list. Keys are collected
            // first because removing entries from a Dictionary while enumerating it throws.
            List<string> extensionToDestroy = new List<string>();
            foreach (var extension in dicExtension)
            {
                if (!currentExtensionList.Contains(extension.Key))
                {
                    FSLogger.Debug("Add " + extension.Key + " at destroy list");
                    extensionToDestroy.Add(extension.Key);
                }
            }

            try
            {
                foreach (var extensionKey in extensionToDestroy)
                {
                    FSLogger.Debug("Destroy " + extensionKey);
                    dicExtension[extensionKey]?.Hide();
                    dicExtension[extensionKey]?.Destroy();
                    dicExtension.Remove(extensionKey);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            FSLogger.Info("UiExtension UpdateExtensionViews done.");
        }

        /// <summary>
        /// Sends {"status":"focused"} to the live current plugins. It returns early when already
        /// focused with the same lastExtensionName, so repeated focus events are not resent. The
        /// state is updated before sending, so it is recorded even if an Update throws.
        /// </summary>
        internal void ShowCurrentView()
        {
            FSLogger.Info($"lastExtensionName:{lastExtensionName}, lastFcousedExtension: {lastFcousedExtension}, focused: {focused}");
            if(lastExtensionName == lastFcousedExtension && focused == true)
            {
                FSLogger.Info("Already focused return");
                return;
            }

            List<string> extensionToShow = new List<string>();
            try
            {
                //was focused
                FSLogger.Info("[focused check] send viv focused");
                focused = true;
                lastFcousedExtension = lastExtensionName;
                foreach (var extension in dicExtension)
                {
                     FSLogger.Debug("extension.key:" + extension.Key);
                    if (currentExtensionList.Contains(extension.Key))
                    {
                        FSLogger.Debug("Add " + extension.Key + " at hide list");
                        extensionToShow.Add(extension.Key);
                    }
                }

                JObject vivParam = new JObject();
                vivParam.Add("status", "focused");

                foreach (var extensionKey in extensionToShow)
                {
                    FSLogger.Debug("is Show? " + extensionKey);
                    dicExtension[extensionKey]?.Update(vivParam);
                }
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
            }
        }

        /// <summary>
        /// Sends unfocused messages only when the window is not focused and either the resume flag
        /// is off or dim state is on. It detaches the show handler so a running show will not later
        /// report finished. It then sends {"status":"unfocused"} to the live current plugins and
        /// "unfocused_for_focused_before" to history entries not among them.
        /// </summary>
        internal void HideCurrentView()
        {
            FSLogger.Info("lastExtensionName:" + lastExtensionName);
            FSLogger.Info($"[unfocused check] IsWindowFocused:{Singleton.Resolve<ViewController>().IsWindowFocused()}");
            FSLogger.Info($"[unfocused check] isDimState:{Singleton.Resolve<ViewController>().IsDimState()}");
            FSLogger.Info($"[unfocused check] IsResume:{Singleton.Resolve<ViewController>().GetResumeFlag()}");

            // Example: window unfocused, resume flag set and not dimmed sends nothing; the same
            // state with dim on sends the messages.
            if (!Singleton.Resolve<ViewController>().IsWindowFocused() && (!Singleton.Resolve<ViewController>().GetResumeFlag() || Singleton.Resolve<ViewController>().IsDimState()))
            {
                FSLogger.Info("[unfocused check] send viv unfocused");
                try
                {
                    if(alphaAnimation != null)
                    {
                        alphaAnimation.Finished -= OnAnimationFinishedByShow;
                        FSLogger.Info("[unfocused check] alphaAnimation.Finished remove");
                    }
                }
                catch (Exception exception)
                {
                    FSLogger.Exception(exception);
                }
                try
                {
                    // Clearing this lets the next ShowCurrentView send focused again, even for the
                    // same extension.
                    focused = false;
                    List<string> extensionToShow = new List<string>();
                    foreach (var extension in dicExtension)
                    {
                        FSLogger.Debug("extension.key:" + extension.Key);
                        if (currentExtensionList.Contains(extension.Key))
                        {
                            FSLogger.Debug("Add " + extension.Key + " at hide list");
                            extensionToShow.Add(extension.Key);
                        }
                    }

                    JObject vivParam = new JObject();
                    vivParam.Add("status", "unfocused");

                    foreach (var extensionKey in extensionToShow)
                    {
                        FSLogger.Debug("is Show? " + extensionKey);
                        dicExtension[extensionKey]?.Update(vivParam);
                    }

                    JObject vivParamForFocusedBefore = new JObject();
                    vivParamForFocusedBefore.Add("status", "unfocused_for_focused_before");

                    foreach (var extension in dicExtensionHistory)
                    {
                        FSLogger.Debug("dicExtensionHistory extension.key:" + extension.Key);
                        // A history entry that is also a current plugin already received
                        // "unfocused" above, so it is skipped here.
                        if (extension.Key != null && !extensionToShow.Contains(extension.Key))
                        {
                            dicExtensionHistory[extension.Key]?.Update(vivParamForFocusedBefore);
                        }
                    }
                }
                catch (Exception exception)
                {
                    FSLogger.Exception(exception);
                }
            }
        }

        /// <summary>
        /// Hides, destroys and removes the live plugins named in currentExtensionList. Other
        /// plugins, the list itself and dicExtensionHistory remain.
        /// </summary>
        private void DestroyCurrentExtensions()
        {
            FSLogger.Info("DestroyCurrentExtensions");
            if (dicExtension == null || currentExtensionList == null)
            {
                FSLogger.Info("invalid dicExtension or currentExtensionList");
                return;
            }
            
            List<string> extensionToDestroy = new List<string>();
            foreach (var extension in dicExtension)
            {
                if (currentExtensionList.Contains(extension.Key))
                {
                    FSLogger.Debug("Add " + extension.Key + " at destroy list");
                    extensionToDestroy.Add(extension.Key);
                }
            }

            foreach (var extensionKey in extensionToDestroy)
            {
                FSLogger.Debug("Destroy " + extensionKey);
                dicExtension[extensionKey]?.Hide();
                dicExtension[extensionKey]?.Destroy();
                dicExtension.Remove(extensionKey);
            }
        }

        /// <summary>
        /// Reloads the two images built from GUIDef paths. The if tests use the NUI handle's
        /// boolean conversion, which is false for a view that was never created.
        /// </summary>
        internal void UpdateForHighContrast()
        {
            FSLogger.Debug("UpdateForHighContrast");
            if(fabricCover)
            {
                fabricCover.SetImage(GUIPath.Convert(GUIDef.ROOT_BG_IMAGE));
                FSLogger.Debug("fabricCover updated");
            }
            
            if(previewBackground)
            {
                previewBackground.SetImage(GUIPath.Convert(GUIDef.PREVIEW_BG_IMAGE));
                FSLogger.Debug("previewBackground updated");
            }
        }

        /// <summary>
        /// True when need_background_image is exactly "Y", or when vivObj contains VIVClock and
        /// mode is missing or has any other value than clock_wheather_partial. Example:
        /// {"vivObj":"VIVClock","mode":"clock_wheather_partial"} gives false unless
        /// need_background_image is "Y".
        /// </summary>
        private bool IsNeedBackgroundImage(JObject param)
        {
            bool needBackground = false;
            if (param == null)
            {
                return needBackground;
            }

            if (param["need_background_image"] != null && param["need_background_image"].ToString() == "Y")// by default N
            {
                needBackground = true;
            }

            if (param["vivObj"] != null && param["vivObj"].ToString().Contains("VIVClock"))
            {
                if (param["mode"] == null)
                {
                    needBackground = true;
                }
                else if(param["mode"].ToString() != "clock_wheather_partial")// clock_wheather_partial no need background
                {
                    needBackground = true;
                }
            }

            return needBackground;
        }

        /// <summary>
        /// Starts true and turns false when need_fullview_animation is "N" or vivObj contains
        /// VIVExtCinemagraph; a null param keeps the default true.
        /// </summary>
        private bool IsNeedFullviewAnimation(JObject param)
        {
            bool needFullviewAnimation = true;
            if (param == null)
            {
                return needFullviewAnimation;
            }

            if (param["need_fullview_animation"] != null && param["need_fullview_animation"].ToString() == "N")// by default Y
            {
                needFullviewAnimation = false;
            }

            if (param["vivObj"] != null && param["vivObj"].ToString().Contains("VIVExtCinemagraph"))// VIVExtCinemagraph should not have animation
            {
                needFullviewAnimation = false;
            }

            return needFullviewAnimation;
        }

        private bool IsFullVIV(JObject param)
        {
            if (param["position"] == null) // position 은 항상 있어야 함.
            {
                return false;
            }

            // This is an exact text match: "0,0,1,1" counts, while "0, 0, 1, 1" does not.
            if (param["position"].ToString() == "0,0,1,1")
            {
                FSLogger.Info("IsFullVIV true");
                return true;
            }

            return false;

        }

        /// <summary>
        /// Sets key to the string value in JSON object text and returns it re-serialized. If param
        /// cannot be parsed, the original text is returned. An existing value whose text already
        /// equals value is left as it is: a boolean false prints as "False", so it stays a boolean.
        /// </summary>
        private string UpdateJson(string param, string key, string value)
        {
            FSLogger.Info("");
            try
            {
                JObject vivParam = JObject.Parse(param);
                if (vivParam[key] == null)
                {
                    vivParam.Add(key, value);
                }
                else
                {
                    if(vivParam[key].ToString() != value)
                    {
                        vivParam[key] = value;
                    }
                }

                return vivParam.ToString();

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return param;
            }
        }
    }
}
