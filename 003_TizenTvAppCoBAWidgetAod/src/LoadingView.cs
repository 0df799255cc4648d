/*
 * Shows a full-screen loading overlay on its own top-most layer: a background image, a content
 * panel with a looping 45-frame spinner, and title and subtitle text, all faded in and out by four
 * opacity animations. Static Show and Hide act on one lazily created instance, which is registered
 * with BPIFactory when it is created. Hide sets exitRequested and plays the exit fades. When the
 * background exit fade finishes, AnimFinExit unregisters and disposes the instance, unless a Show
 * has cleared the flag in the meantime. The constructor builds parent views before their children,
 * and Dispose tears down children before parents and the animations last.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System;
using Tizen.TV.NUI;
using static Tizen.Tv.App.CoBA.Aodview.NUI.ResourceAod;

namespace Tizen.Tv.App.CoBA.Widget.Aod
{
    /// <summary>
    /// As an ExternalWidget it receives OnShow and OnHide calls. OnHide goes through the same
    /// fade-out path as the static Hide.
    /// </summary>
    public class LoadingView : ExternalWidget
    {
        /// <summary>
        /// Number of spinner frames; the frame files are numbered 00 to 44.
        /// </summary>
        private const int LOADING_SEQ_NUM = 45;
        private Layer layer = null;
        private View rootView = null;

        private ImageView bgImage = null;
        private ImageView contentContainer = null;

        private ImageView loadingContainer = null;
        private FrameAnimation loadingAnimation = null;

        private TextLabel titleText = null;
        private TextLabel subtitleText = null;

        private Animation opacityEnterBackground = null;
        private Animation opacityExitBackground = null;
        private Animation opacityEnterContent = null;
        private Animation opacityExitContent = null;
        /// <summary>
        /// Hide sets it and Show clears it. AnimFinExit reads it, so a Show made during the exit
        /// fade keeps the instance alive.
        /// </summary>
        private bool exitRequested = false;

        /// <summary>
        /// Cubic Bezier easing with control points (0.33, 0) and (0.5, 1), shared by all four
        /// fades.
        /// </summary>
        private static readonly AlphaFunction FABLIC_COVER_IN_OUT = new AlphaFunction(new Vector2(0.33f, 0.0f), new Vector2(0.5f, 1.0f));

        /// <summary>
        /// Shared by the static Show and Hide. It is null before the first Show and again after
        /// Dispose.
        /// </summary>
        private static LoadingView instance = null;

        public static void Show()
        {
            if (instance == null)
            {
                instance = new LoadingView();
                // The constructor logs and swallows build errors, so a partly built view can still
                // be registered here. The null-conditional calls below then skip any animation
                // that was never created.
                if (instance != null)
                {
                    BPIFactory.GetInstance().RegisterWidget(instance);
                }
            }

            try
            {
                // Replaying on an instance that is still fading out stops the exit fades first, so
                // the instance is kept.
                if (instance != null)
                {
                    instance.exitRequested = false;
                }
                // Stopping the exit fades first keeps them from fighting the enter fades over the
                // same Opacity properties.
                instance?.opacityExitContent?.Stop();
                instance?.opacityExitBackground?.Stop();
                // The background fades in from 0 to 833 ms, then the content panel fades in from
                // 833 to 1433 ms.
                instance?.opacityEnterBackground?.Play();
                instance?.opacityEnterContent?.Play();
                FSLogger.Debug("opacityEnter play");
            }
            catch
            {
                //skip it;
            }
        }

        /// <summary>
        /// Does nothing when no instance exists yet.
        /// </summary>
        public static void Hide()
        {
            try
            {
                if (instance != null)
                {
                    instance.exitRequested = true;
                }
                // The content fades out from 0 to 600 ms and the background from 600 to 1433 ms.
                // When the background fade finishes, AnimFinExit runs.
                instance?.opacityExitContent?.Play();
                instance?.opacityExitBackground?.Play();
                FSLogger.Debug("opacityExit play");
            }
            catch
            {
                // If starting the exit throws, the instance is torn down at once instead of
                // waiting for AnimFinExit.
                if (instance != null)
                {
                    BPIFactory.GetInstance().UnregisterWidget(instance);
                    instance?.Dispose();
                }
            }
        }

        private LoadingView()
        {
            try
            {
                CreateLayer();
                CreateRootView();
                CreateBackGround();
                CreateContentContainer();
                CreateImageContent();
                CreateTextContent();
                CreateAnim();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Views are destroyed children-first and the animations last. Clearing instance at the end
        /// makes the next Show build and register a new view.
        /// </summary>
        private void Dispose()
        {
            try
            {
                DestroyTextContent();
                DestroyImageContent();
                DestroyContentContainer();
                DestroyBackGround();
                DestroyRootView();
                DestroyLayer();
                DestroyAnim();
                instance = null;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void OnShow()
        {
            FSLogger.Debug("");
        }


        /// <summary>
        /// A hide from the widget host takes the same fade-out and teardown path as the static
        /// Hide.
        /// </summary>
        public void OnHide()
        {
            FSLogger.Debug("");
            Hide();
        }

        /// <summary>
        /// A separate layer raised to the top keeps the overlay above the window's other content.
        /// </summary>
        private void CreateLayer()
        {
            layer = new Layer();
            Window.Instance.AddLayer(layer);
            layer.RaiseToTop();
        }


        private void DestroyLayer()
        {
            layer?.Dispose();
            layer = null;
        }

        private void CreateRootView()
        {
            rootView = new View();
            // A 1080x1920 portrait area, centered in the window by its center pivot and parent
            // origin with a zero offset.
            rootView.Size2D = new Size2D(1080, 1920);
            rootView.Position2D = new Position2D(0, 0);
            rootView.PivotPoint = Position.PivotPointCenter;
            rootView.PositionUsesPivotPoint = true;
            rootView.ParentOrigin = Position.ParentOriginCenter;
            layer.Add(rootView);
        }

        private void DestroyRootView()
        {
            this.DisposeAndErase(ref rootView);
        }


        private void CreateBackGround()
        {
            //#1
            bgImage = new ImageView
            {
                Size2D = new Size2D(1080, 1920),
                PivotPoint = PivotPoint.Center,
                Position2D = new Position2D(0, 0)
            };
            bgImage.SetImage(ImagePath(ImageType.Background));
            // Starts fully transparent; opacityEnterBackground brings it to 1.
            bgImage.Opacity = 0.0f;
            rootView.Add(bgImage);
        }

        private void DestroyBackGround()
        {
            this.DisposeAndErase(ref bgImage);
        }

        private void CreateContentContainer()
        {
            //#1
            contentContainer = new ImageView
            {
                Size2D = new Size2D(1000, 1000),
                PivotPoint = PivotPoint.Center,
                Position2D = new Position2D(40, 350)
            };
            // Attached to bgImage rather than rootView, so the background's fade also dims this
            // panel.
            contentContainer.SetImage(ImagePath(ImageType.LoadingBg));
            contentContainer.Opacity = 0.0f;
            bgImage.Add(contentContainer);
        }

        private void DestroyContentContainer()
        {
            this.DisposeAndErase(ref contentContainer);
        }

        private void CreateImageContent()
        {
            //#0 loading
            loadingContainer = new ImageView
            {
                Size2D = new Size2D(550, 550),
                PivotPoint = PivotPoint.Center,
                Position2D = new Position2D(225, 197)
            };
            contentContainer.Add(loadingContainer);

            loadingAnimation = new FrameAnimation();
            // At 15 fps, 45 frames make one loop last 3 seconds.
            loadingAnimation.FPS = 15;
            loadingAnimation.Looping = true;
            loadingAnimation.ImageArray = new string[LOADING_SEQ_NUM];

            string path = ImagePath(ImageType.PrefixLoading);
            for (int i = 0; i < LOADING_SEQ_NUM; i++)
            {
                // "D2" zero-pads the index, so frame 7 becomes prefix + "07.png".
                loadingAnimation.ImageArray[i] = path + i.ToString("D2") + ".png";
            }

            loadingAnimation.Attach(loadingContainer);
            // The spinner starts during construction and keeps looping even while opacity hides
            // it.
            loadingAnimation.Play();
        }

        private void DestroyImageContent()
        {
            if (loadingAnimation != null)
            {
                // The animation is stopped and detached before the container it draws into is
                // disposed.
                loadingAnimation.Stop(Animation.EndActions.Cancel);
                loadingAnimation.Detach();
                loadingAnimation = null;
            }
            this.DisposeAndErase(ref loadingContainer);
        }

        private void CreateTextContent()
        {
            titleText = new TextLabel
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Position2D = new Position2D(140, 549),
                SizeWidth = 720
            };
            titleText.MultiLine = true;
            titleText.LineSpacing = 6.0f;
            titleText.FontFamily = "QuavilorOneUI_400";
            titleText.PixelSize = 34;
            titleText.TextColor = Utility.Hex2Color(0xCCC2D2, 1.0f);
            titleText.ShadowColor = Utility.Hex2Color(0x000000, 0.35f);
            titleText.ShadowOffset = new Vector2(0, 1.0f);
            titleText.VerticalAlignment = VerticalAlignment.Center;
            titleText.HorizontalAlignment = HorizontalAlignment.Center;
            titleText.Text = Text(TextType.UpdateContentTitle);
            contentContainer.Add(titleText);
            // The title is measured at its 720 px width so the subtitle sits 4 px below it. For
            // example, a title height of 80 puts the subtitle at y = 549 + 80 + 4 = 633.
            int titleH = (int)titleText.GetHeightForWidth(titleText.SizeWidth);

            subtitleText = new TextLabel
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Position2D = new Position2D(140, 549 + titleH + 4),
                SizeWidth = 720
            };
            subtitleText.MultiLine = true;
            subtitleText.LineSpacing = 6.0f;
            subtitleText.FontFamily = "QuavilorOneUI_400";
            subtitleText.PixelSize = 28;
            subtitleText.TextColor = Utility.Hex2Color(0x756D79, 1.6f);
            subtitleText.ShadowColor = Utility.Hex2Color(0x000000, 0.35f);
            subtitleText.ShadowOffset = new Vector2(0, 1.0f);
            subtitleText.VerticalAlignment = VerticalAlignment.Center;
            subtitleText.HorizontalAlignment = HorizontalAlignment.Center;
            subtitleText.Text = Text(TextType.UpdateContentDescription);
            contentContainer.Add(subtitleText);
        }

        private void DestroyTextContent()
        {
            this.DisposeAndErase(ref titleText);
            this.DisposeAndErase(ref subtitleText);
        }

        private void CreateAnim()
        {
            // Each null check means CreateAnim builds only the animations that do not exist yet.
            if (opacityEnterBackground == null)
            {
                opacityEnterBackground = new Animation(833);
                opacityEnterBackground.DefaultAlphaFunction = FABLIC_COVER_IN_OUT;
                // The arguments are target, property, end value, start ms and end ms, so this fade
                // spans 0 to 833 ms.
                opacityEnterBackground.AnimateTo(bgImage, "Opacity", 1.0f, 0, 833);
                opacityEnterBackground.EndAction = Animation.EndActions.StopFinal;
            }

            if (opacityEnterContent == null)
            {
                opacityEnterContent = new Animation(600);
                opacityEnterContent.DefaultAlphaFunction = FABLIC_COVER_IN_OUT;
                // Starts at 833 ms, when the background has finished, and ends at 1433 ms.
                opacityEnterContent.AnimateTo(contentContainer, "Opacity", 1.0f, 833, 1433);
                opacityEnterContent.EndAction = Animation.EndActions.StopFinal;
            }

            if (opacityExitContent == null)
            {
                opacityExitContent = new Animation(600);
                opacityExitContent.DefaultAlphaFunction = FABLIC_COVER_IN_OUT;
                // The exit reverses the entry order: content first from 0 to 600 ms, then the
                // background.
                opacityExitContent.AnimateTo(contentContainer, "Opacity", 0.0f, 0, 600);
                opacityExitContent.EndAction = Animation.EndActions.StopFinal;
            }

            if (opacityExitBackground == null)
            {
                opacityExitBackground = new Animation(833);
                opacityExitBackground.DefaultAlphaFunction = FABLIC_COVER_IN_OUT;
                opacityExitBackground.AnimateTo(bgImage, "Opacity", 0.0f, 600, 1433);
                opacityExitBackground.EndAction = Animation.EndActions.StopFinal;
                // Only the last exit fade has a Finished handler, so teardown waits until both
                // layers are invisible.
                opacityExitBackground.Finished += AnimFinExit;
            }
        }

        /// <summary>
        /// Each animation is stopped, cleared of its animated properties and disposed, then nulled
        /// so CreateAnim would rebuild it.
        /// </summary>
        private void DestroyAnim()
        {
            if (opacityEnterBackground != null)
            {
                opacityEnterBackground.Stop();
                opacityEnterBackground.Clear();
                opacityEnterBackground.Dispose();
                opacityEnterBackground = null;
            }
            if (opacityEnterContent != null)
            {
                opacityEnterContent.Stop();
                opacityEnterContent.Clear();
                opacityEnterContent.Dispose();
                opacityEnterContent = null;
            }
            if (opacityExitBackground != null)
            {
                opacityExitBackground.Stop();
                opacityExitBackground.Clear();
                opacityExitBackground.Dispose();
                opacityExitBackground = null;
            }
            if (opacityExitContent != null)
            {
                opacityExitContent.Stop();
                opacityExitContent.Clear();
                opacityExitContent.Dispose();
                opacityExitContent = null;
            }
        }

        private void AnimFinExit(object sender, EventArgs args)
        {
            FSLogger.Debug("AnimFinExit start");
            // A Show after Hide clears this flag, so the finished fade leaves the re-shown
            // instance in place.
            if (!exitRequested)
            {
                return;
            }
            if (instance != null)
            {
                BPIFactory.GetInstance().UnregisterWidget(instance);
                // Dispose clears instance, so the next Show creates a new view and registers it
                // again.
                instance?.Dispose();
            }
        }
    }
}
