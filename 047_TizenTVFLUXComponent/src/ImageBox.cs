using System;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

using Log = Tizen.Log;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class for rendering a single image without any child container<br></br>
    /// <br></br>
    /// A view that displays an image
    /// <br></br>
    /// FLUX provides an API that wraps the ImageView class.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class ImageBox : Component
    {
        private EventHandler<ResourceReadyEventArgs> resourceReadyHandler;
        private ImageView imageView = null;
        private string resourceUrl = null;
        private bool synchronousLoading = false;
        private bool preMultipliedAlpha = false;
        private ScaleTypes scaleType = ScaleTypes.Fill;
        private string alphaMaskUrl = null;
        private Color overlayColor = null;
        private string themeOverlayColorPreset = null;
        private string themeOverlayColorChip = null;
        private bool useOverlayColor = true;
        private readonly string overlayDefaultColor = "OverlayColorWhite";
        private bool isMap = false;
        private Size2D imageBufferSize = null;
        private bool isImageBufferURL = false;
        private Extents unitPadding = null;
        private Tizen.NUI.ReleasePolicyType releasePolicy = Tizen.NUI.ReleasePolicyType.Detached;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public ImageBox()
        {
        }

        /// <summary>
        /// Constructor with image url
        /// </summary>
        /// <param name="url"> image url</param>
        /// <since_tizen> 6 </since_tizen>
        /// <seealso cref="ResourceUrl"/>
        public ImageBox(string url)
        {
            // The view is created before the URL is assigned, so the ResourceUrl setter finds it
            // already present.
            Initialize();

            ResourceUrl = url;
        }

        /// <summary>
        /// Updates the layout.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override void UpdateLayout()
        {
            // A change of size changes the view ratio, so the crop area is recomputed. Fill and
            // Fit are handled by the visual itself.
            if (ScaleType == ScaleTypes.Crop)
            {
                SetClipMode();
            }
        }

        /// <summary>
        /// Dispose ImageBox
        /// </summary>
        /// <param name="type">Dispose type</param>
        /// <since_tizen> 6 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

               // Managed children are released only on explicit dispose. The base class still runs
               // in both cases.
               if (type == DisposeTypes.Explicit)
               {
                // The colour chip mapping is removed while imageView still exists, before the view
                // is destroyed below.
                if (isMap)
                {
                    ThemeHelper.Instance.UnMapColorChip(imageView, "Color");
                }
                if (imageView != null)
                {
                    // The handler is detached before the view is destroyed, so no ResourceReady
                    // arrives for a disposed box.
                    this.imageView.ResourceReady -= OnResourceReady;
                    DestroyUtility.DestroyView(ref imageView);
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Reloads the image.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <seealso cref="Tizen.NUI.BaseComponents.ImageView.Reload()"/>
        public void Reload()
        {
            // These calls do nothing until a URL has created the inner view.
            imageView?.Reload();
        }

        /// <summary>
        /// Plays all frames of animated image.
        /// If the image is a single image, do nothing.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <seealso cref="Tizen.NUI.BaseComponents.ImageView.Play()"/>
        public void Play()
        {
            imageView?.Play();
        }

        /// <summary>
        /// Pause animation of animated image.
        /// If the image is a single image, do nothing.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <seealso cref="Tizen.NUI.BaseComponents.ImageView.Pause()"/>
        public void Pause()
        {
            imageView?.Pause();
        }

        /// <summary>
        /// Stops animation of animated image.
        /// If the image is a single image, do nothing.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <seealso cref="Tizen.NUI.BaseComponents.ImageView.Stop()"/>
        public void Stop()
        {
            imageView?.Stop();
        }

        /// <summary>
        ///  Notification for image load was finished
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public event EventHandler<ResourceReadyEventArgs> ResourceReady
        {
            add
            {
                resourceReadyHandler += value;
            }
            remove
            {
                resourceReadyHandler -= value;
            }
        }

        /// <summary>
        /// Enumeration for indicating the image loading status.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public enum LoadingStatusTypes
        {
            /// <summary>
            /// Preparing loading.
            /// </summary>
            Preparing = 0,

            /// <summary>
            /// Loading is success.
            /// </summary>
            Ready = 1,
            Succeed = Ready,

            /// <summary>
            /// Loading is failed.
            /// </summary>
            Failed = 2,
            Error = Failed
        }

        /// <summary>
        /// the Enumeration of release policy
        /// <para>ImageBox.ReleasePolicyTypes.Detached				default behaviour, textures are released when this image is detached from the stage</para>
        /// <para>ImageBox.ReleasePolicyTypes.Destroyed				keep the loaded image when this image is detached from the stage, the texture is only released when the ImageView is destroyed</para>
        /// <para>ImageBox.ReleasePolicyTypes.Never					keep the loaded image until this is destroyed</para>
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public enum ReleasePolicyTypes
        {
            /// <summary>
            /// default behaviour, textures are released when this image is detached from the stage
            /// </summary>
            Detached = 0,

            /// <summary>
            /// keep the loaded image when this image is detached from the stage, the texture is only released when the ImageView is destroyed
            /// </summary>
            Destroyed = 1,

            /// <summary>
            /// keep the loaded image until this is destroyed
            /// </summary>
            Never = 2
        }

        /// <summary>
        /// Gets LoadingStatus.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public LoadingStatusTypes LoadingStatus
        {
            get
            {
                if (imageView == null)
                {
                    // Before any URL has been set there is no inner view, so the status is
                    // reported as Preparing.
                    return LoadingStatusTypes.Preparing;
                }

                // This cast relies on LoadingStatusTypes having the same numeric values as
                // ImageView.LoadingStatusType.
                return (LoadingStatusTypes)imageView.LoadingStatus;
            }
        }

        /// <summary>
        /// <para>The URL to an image(s) for the alpha mask.</para>
        /// <para>The alpha mask image's red component determines the final image's opacity - i.e. alpha mask's color channel = 255(full red) will result in the image being 100% opaque and color channel = 128(half red) will result in the final image being 50% opaque.</para>
        /// <para>
        ///  If an image is set to ResourceUrl, the alpha mask is applied to that image. Otherwise a mask is applied to the ImageView's natural size buffer or, if unknown, the stage.
        ///  Border Mask images only: With a Border mask image, scaling of the border will be uniform (preserving aspect ratio).
        ///  In addition, if the wrap mode is not set to CLAMP, portions of the mask will be scaled using the width and height given in Border.
        /// </para>
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <seealso cref="ResourceUrl"/>
        public string AlphaMaskUrl
        {
            get
            {
                return alphaMaskUrl;
            }
            set
            {
                alphaMaskUrl = value;
                if (imageView != null)
                {
                    imageView.AlphaMaskURL = alphaMaskUrl;
                }
            }
        }

        /// <summary>
        /// <para> The path to image resource.
        /// </para>
        /// The URLs can be:
        /// <para>1 file:// path for local resources</para>
        /// <para>2 embedded:// path for embedded resources</para>
        /// <para>3 http:// path for remote resources</para>
        /// <para>If not specified, ImageView will display nothing</para>
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ResourceUrl
        {
            get
            {
                return resourceUrl;
            }
            set
            {
                resourceUrl = value;
                // A plain URL drops any size left from an earlier ImageBuffer, so crop falls back
                // to the natural size of the image.
                if (!isImageBufferURL)
                {
                    imageBufferSize = null;
                }
                // The inner ImageView is created on the first URL assignment. Properties set
                // before that are only stored, and ApplyProperty pushes them once the view exists.
                if (imageView == null)
                {
                    Initialize();
                }
                imageView.ResourceUrl = resourceUrl;
                ApplyProperty();
            }
        }

        /// <summary>
        /// <para>Whether the image should be loaded synchronously.</para>
        /// <para>The default is false</para>
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <seealso cref="Tizen.NUI.BaseComponents.ImageView.SynchronosLoading"/>
        public bool SynchronousLoading
        {
            get
            {
                return synchronousLoading;
            }
            set
            {
                synchronousLoading = value;
                if (imageView != null)
                {
                    imageView.SynchronosLoading = value;
                }
            }
        }

        /// <summary>
        /// <para>The scale mode of the image</para>
        /// <para>The default is Fill</para>
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public ScaleTypes ScaleType
        {
            get
            {
                return scaleType;
            }
            set
            {
                scaleType = value;
                // With no URL there is no image to scale. The value is stored, and ApplyProperty
                // applies it when a URL is set.
                if (resourceUrl != null && imageView != null)
                {
                    ApplyScaleType();
                }
            }
        }

        /// <summary>
        /// <para>Whether the alpha channel of the images to display has already been pre-multiplied</para>
        /// <para>The default value is false</para>
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool PreMultipliedAlpha
        {
            get
            {
                return preMultipliedAlpha;
            }
            set
            {
                preMultipliedAlpha = value;
                if (imageView != null)
                {
                    imageView.PreMultipliedAlpha = value;
                }
            }
        }

        /// <summary>
        /// Apply overlay color to image view
        /// <para>1 Default property is true, overlay color is white</para>
        /// <para>2 If false, the default overlay color chip is applied</para>
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool UseOverlayColor
        {
            get
            {
                return useOverlayColor;
            }
            set
            {
                useOverlayColor = value;
                if (imageView != null)
                {
                    string colorChip = overlayDefaultColor;

                    // Chip priority is: the preset for the current state, then the single chip,
                    // then OverlayColorWhite. When UseOverlayColor is false, OverlayColorWhite is
                    // always used.
                    if (useOverlayColor)
                    {
                        if (themeOverlayColorPreset != null)
                        {
                            colorChip = ColorPresetManager.GetColorPreset(themeOverlayColorPreset).ColorPresetSet[State.CurrentState];
                        }
                        else if (themeOverlayColorChip != null)
                        {
                            colorChip = themeOverlayColorChip;
                        }
                    }
                    Log.Debug("TV.FLUX.Component", $"useOverlayColor:{useOverlayColor} , currentColorChip : {colorChip}");

                    // The first call maps the "Color" property to a chip, and later calls only
                    // change the chip. isMap records which of the two has happened, and Dispose
                    // relies on it.
                    if (!isMap)
                    {
                        ThemeHelper.Instance.MapColorChip(imageView, "Color", colorChip);
                        isMap = true;
                    }
                    else
                    {
                        ThemeHelper.Instance.ChangeColorchip(imageView, "Color", colorChip);
                    }
                }
            }
        }

        /// <summary>
        /// Apply overlay color to image view
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Color OverlayColor
        {
            get
            {
                return overlayColor;
            }
            set
            {
                overlayColor = value;
                if (imageView != null)
                {
                    imageView.Color = overlayColor;
                }
            }
        }

        /// <summary>
        /// Apply color preset on Theme css to image view.
        /// Default is OverlayColorWhite.
        /// You can change the overlay color set FLUX supports according to the state the button  has.
        /// </summary>
        /// <seealso cref="ColorPresetManager"/>
        /// <since_tizen> 6 </since_tizen>
        public string ThemeOverlayColorPreset
        {
            get
            {
                return themeOverlayColorPreset;
            }
            set
            {
                themeOverlayColorPreset = value;
                if (imageView != null)
                {
                    string colorChip = overlayDefaultColor;

                    // A preset set here takes priority over any ThemeOverlayColorChip. The colour
                    // is resolved for the current state.
                    if (useOverlayColor)
                    {
                        colorChip = ColorPresetManager.GetColorPreset(themeOverlayColorPreset).ColorPresetSet[State.CurrentState];
                    }
                    Log.Fatal("TV.FLUX.Component", $"useOverlayColor:{useOverlayColor} , currentColorChip : {colorChip}");

                    if (!isMap)
                    {
                        ThemeHelper.Instance.MapColorChip(imageView, "Color", colorChip);
                        isMap = true;
                    }
                    else
                    {
                        ThemeHelper.Instance.ChangeColorchip(imageView, "Color", colorChip);
                    }
                }
            }
        }

        /// <summary>
        ///  Apply specific color preset on Theme css to image view.
        /// </summary>
        /// <seealso cref="ColorPresetManager"/>
        /// <since_tizen> 6 </since_tizen>
        public string ThemeOverlayColorChip
        {
            get
            {
                return themeOverlayColorChip;
            }
            set
            {
                themeOverlayColorChip = value;
                if (imageView != null)
                {
                    string colorChip = overlayDefaultColor;

                    // The chip set here is used only while UseOverlayColor is true. Otherwise the
                    // default chip applies.
                    if (useOverlayColor)
                    {
                        colorChip = themeOverlayColorChip;
                    }
                    Log.Debug("TV.FLUX.Component", $"useOverlayColor:{useOverlayColor} , currentColorChip : {colorChip}");

                    if (!isMap)
                    {
                        ThemeHelper.Instance.MapColorChip(imageView, "Color", colorChip);
                        isMap = true;
                    }
                    else
                    {
                        ThemeHelper.Instance.ChangeColorchip(imageView, "Color", colorChip);
                    }

                }
            }
        }

        /// <summary>
        /// Padding is applied to four sides.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public Extents UnitPadding
        {
            get
            {
                return unitPadding;
            }
            set
            {
                unitPadding = value;

                // Unit values are converted to pixels and narrowed to ushort. The argument order
                // is Start, End, Top, Bottom. A null value is stored, but the padding already on
                // the view is left unchanged.
                if (imageView != null && unitPadding != null)
                {
                    imageView.Padding = new Extents((ushort)DisplayMetrics.Instance.UnitToPixel(unitPadding.Start), (ushort)DisplayMetrics.Instance.UnitToPixel(unitPadding.End), (ushort)DisplayMetrics.Instance.UnitToPixel(unitPadding.Top), (ushort)DisplayMetrics.Instance.UnitToPixel(unitPadding.Bottom));
                }
            }
        }

        /// <summary>
        /// Set image by ImageBuffer class.
        /// This property is different from AlphaMask property.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public ImageBuffer ImageBuffer
        {
            set
            {
                // The flag tells the ResourceUrl setter to keep imageBufferSize, because that
                // setter clears it for plain URLs. The flag must be set before the assignment and
                // reset straight after. A null buffer clears both the size and the URL.
                isImageBufferURL = true;
                imageBufferSize = value != null ? value.GetSize() : null;
                ResourceUrl = value != null ? value.GetTextureUrl() : null;
                isImageBufferURL = false;
            }
        }

        /// <summary>
        /// This specifies how textures should be released.
        /// For example, ImageBox.ReleasePolicyTypes.Destroyed, it will keep the loaded image when this image is staged which can be re-used when the ImageBox is shown again.
        /// </summary>
        /// <seealso cref="Tizen.NUI.BaseComponents.ImageView.ReleasePolicy"/>
        /// <since_tizen> 6 </since_tizen>
        public ReleasePolicyTypes ReleasePolicyType
        {
            get
            {
                return (ReleasePolicyTypes)releasePolicy;
            }
            set
            {
                // The enum is stored by numeric cast, so ReleasePolicyTypes values must match
                // Tizen.NUI.ReleasePolicyType.
                releasePolicy = (Tizen.NUI.ReleasePolicyType)value;

                if (imageView != null)
                {
                    imageView.ReleasePolicy = releasePolicy;
                }
            }
        }

        /// <since_tizen> 6.0 </since_tizen>
        /// <remarks> Deprecated since Tizen6.0 <br>User don't need to inherit this APIs. And this method works before only 6.0(API 8.8.0)</br></remarks>
        /// <deprecated> Deprecated</deprecated>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Deprecated Deprecated since Tizen6.0  User don't need to inherit this APIs. And this method works before only 6.0(API 8.8.0)\\ningroup Tizen.TV.FLUX.Component\\nbrief ChangeStateColor\\nsince_tizen 6.0\\nversion 1.1.25\\nprivlevel platform\\nprivilege")]
        protected override void ChangeStateColor()
        {

        }

        /// <since_tizen> 6.0 </since_tizen>
        internal override void ApplyStateColor(string currentState)
        {
            // Following the focus state happens only when a preset is set and no fixed chip is
            // set, because a fixed chip does not vary by state.
            if (themeOverlayColorPreset != null && themeOverlayColorChip == null)
            {
                if (imageView != null)
                {
                    string colorChip = overlayDefaultColor;
                    if (useOverlayColor)
                    {
                        // The state passed in is used rather than State.CurrentState, so the
                        // colour matches the state that is being applied.
                        colorChip = ColorPresetManager.GetColorPreset(themeOverlayColorPreset).ColorPresetSet[currentState];
                    }
                    Log.Debug("TV.FLUX.Component", $"useOverlayColor:{useOverlayColor} , currentColorChip : {colorChip}");

                    if (!isMap)
                    {
                        ThemeHelper.Instance.MapColorChip(imageView, "Color", colorChip);
                        isMap = true;
                    }
                    else
                    {
                        ThemeHelper.Instance.ChangeColorchip(imageView, "Color", colorChip);
                    }
                }
            }
            // The base class always runs, whether or not a preset is set.
            base.ApplyStateColor(currentState);
        }

        private void Initialize()
        {
            if (imageView == null)
            {
                imageView = new ImageView();
            }
            // The image fills the box and is centred on it, so PixelArea crops stay symmetric.
            this.imageView.WidthResizePolicy = ResizePolicyType.FillToParent;
            this.imageView.HeightResizePolicy = ResizePolicyType.FillToParent;
            this.imageView.PivotPoint = Tizen.NUI.PivotPoint.Center;
            this.imageView.PositionUsesPivotPoint = true;
            this.imageView.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            this.imageView.ResourceReady += OnResourceReady;

            this.Add(imageView);
            // The image is kept behind any other children added to this component.
            imageView.LowerToBottom();
        }

        private void OnResourceReady(object sender, Tizen.NUI.BaseComponents.ImageView.ResourceReadyEventArgs e)
        {
            if (imageView?.LoadingStatus == ImageView.LoadingStatusType.Ready)
            {
                // Crop depends on the natural size, which is only known once loading is Ready, so
                // the crop is recomputed here.
                if (scaleType == ScaleTypes.Crop)
                {
                    SetClipMode();
                }
            }

            // Subscribers are notified on every ResourceReady from the inner view, whatever the
            // loading status. They can read LoadingStatus to tell success from failure.
            if (this.resourceReadyHandler != null)
            {
                ResourceReadyEventArgs args = new ResourceReadyEventArgs();
                this.resourceReadyHandler(this, args);
            }
        }

        private void ApplyScaleType()
        {
            // The visual map and PixelArea are reset first, so a crop or fit from an earlier scale
            // type does not carry over into the new one.
            ReSetToFillMode();

            if (scaleType == ScaleTypes.Fit)
            {
                SetFitMode();
            }
            else if (scaleType == ScaleTypes.Crop)
            {
                SetClipMode();
            }
        }

        private void ReSetToFillMode()
        {
            // Assigning Image replaces the whole visual map. The URL and alpha mask are therefore
            // written into it again here, otherwise the mask would be lost.
            imageView.PixelArea = new RelativeVector4(0, 0, 1, 1);
            ImageVisual image = new ImageVisual
            {
                URL = resourceUrl,
                AlphaMaskURL = alphaMaskUrl,
                VisualFittingMode = VisualFittingModeType.Fill
            };

            imageView.Image = image.OutputVisualMap;
        }

        private void SetClipMode()
        {
            if (imageView == null)
            {
                return;
            }

            Vector3 size;

            // An ImageBuffer source uses the size reported by the buffer. Other sources use the
            // natural size of the ImageView, which is only known after the resource has loaded.
            if (imageBufferSize != null)
            {
                size = new Vector3
                {
                    Width = imageBufferSize.Width,
                    Height = imageBufferSize.Height
                };
            }
            else
            {
                size = imageView.GetNaturalSize();
            }

            // Guard before the ratio math. A zero image or view dimension would divide by zero
            // below, so the whole texture is shown instead. The view size can still be zero before
            // layout has run.
            if (size == null || size.Width == 0 || size.Height == 0 || SizeWidth.Equals(0.0f) || SizeHeight.Equals(0.0f))
            {
                imageView.PixelArea = new RelativeVector4(0, 0, 1, 1);
                return;
            }

            // Crop is not applied when the image is smaller than the view in both dimensions. The
            // full texture is shown instead.
            if (size.Width < SizeWidth && size.Height < SizeHeight)
            {
                Log.Error("TV.FLUX.Component", "image size is smaller than view size.. Apply the other mode accoording to UX spec");
                imageView.PixelArea = new RelativeVector4(0, 0, 1, 1);
                return;
            }

            // Crop keeps the view's aspect ratio and cuts the excess from the image's longer side,
            // centred. Example: view 400x200 (ratio 2) and image 1000x400 (ratio 2.5). Then h =
            // 400/200 = 2, tempW = 800 and x = 800/1000 = 0.8. The PixelArea becomes (0.1, 0, 0.8,
            // 1), trimming 10% from the left and 10% from the right.
            float viewRatio = SizeWidth / SizeHeight;
            float imageRatio = size.Width / size.Height;

            if (imageRatio > viewRatio)
            {
                float h = (size.Height / SizeHeight);
                float tempW = SizeWidth * h;
                float x = tempW / size.Width;
                imageView.PixelArea = new RelativeVector4(0.5f * (1 - x), 0, x, 1);
            }
            else if (imageRatio < viewRatio)
            {
                // This mirrors the branch above for an image that is taller than the view.
                // Example: view 400x200 and image 400x400 give w = 1, tempH = 200 and y = 0.5. The
                // PixelArea becomes (0, 0.25, 1, 0.5).
                float w = (size.Width / SizeWidth);
                float tempH = SizeHeight * w;
                float y = tempH / size.Height;
                imageView.PixelArea = new RelativeVector4(0, 0.5f * (1 - y), 1, y);
            }
            else
            {
                imageView.PixelArea = new RelativeVector4(0, 0, 1, 1);
            }
        }

        private void SetFitMode()
        {
            // The aspect ratio is kept, and the image fits entirely inside the bounds.
            ImageVisual image = new ImageVisual
            {
                URL = resourceUrl,
                AlphaMaskURL = alphaMaskUrl,
                VisualFittingMode = VisualFittingModeType.FitKeepAspectRatio
            };

            imageView.Image = image.OutputVisualMap;
        }

        /// <summary>
        /// Every stored setting is pushed to a newly assigned URL, because ResourceUrl may create
        /// the view after the other properties were set. ApplyScaleType runs after the alpha mask,
        /// and the fill reset copies the mask into the new visual map.
        /// </summary>
        private void ApplyProperty()
        {
            if (imageView != null)
            {
                imageView.SynchronosLoading = synchronousLoading;
                imageView.PreMultipliedAlpha = preMultipliedAlpha;
                imageView.ReleasePolicy = releasePolicy;
                // A null mask is not pushed, so a mask already on the view stays.
                if (alphaMaskUrl != null)
                {
                    imageView.AlphaMaskURL = alphaMaskUrl;
                }

                string colorChip = overlayDefaultColor;

                if (useOverlayColor)
                {
                    if (themeOverlayColorPreset != null)
                    {
                        colorChip = ColorPresetManager.GetColorPreset(themeOverlayColorPreset).ColorPresetSet[State.CurrentState];
                    }
                    else if (themeOverlayColorChip != null)
                    {
                        colorChip = themeOverlayColorChip;
                    }
                }
                Log.Debug("TV.FLUX.Component", $"useOverlayColor:{useOverlayColor} , currentColorChip : {colorChip}");

                if (!isMap)
                {
                    ThemeHelper.Instance.MapColorChip(imageView, "Color", colorChip);
                    isMap = true;
                }
                else
                {
                    ThemeHelper.Instance.ChangeColorchip(imageView, "Color", colorChip);
                }


                ApplyScaleType();

                if (unitPadding != null)
                {
                    imageView.Padding = new Extents((ushort)DisplayMetrics.Instance.UnitToPixel(unitPadding.Start), (ushort)DisplayMetrics.Instance.UnitToPixel(unitPadding.End), (ushort)DisplayMetrics.Instance.UnitToPixel(unitPadding.Top), (ushort)DisplayMetrics.Instance.UnitToPixel(unitPadding.Bottom));
                }
            }
        }

        /// <summary>
        /// Controls whether the source is resized to be inside the bounds or not.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <seealso cref="Tizen.NUI.BaseComponents.ImageView.FittingMode"/>
        public enum ScaleTypes
        {
            /// <summary>
            /// Default.
            /// Make the source resized to fit exactly on View bounds (probably changing the aspect ratio of it).
            /// </summary>
            Fill = 0,

            /// <summary>
            /// Make the source resized to fit the View bounds entirely (keeping the aspect ratio of it).
            /// </summary>
            Fit = 1,

            /// <summary>
            /// Crop image if aspect ratio is not same as a original image.
            /// It will be set applying clipping property as PixelArea Because clipping is not supported yet, so cropping may occur guard areas (white area).
            /// If you load an image whose aspect ratio is different from the original image, we recommend using this mode.
            /// </summary>
            Crop = 2,
            CropToFit = Crop,
            CenterCrop = Crop,
            ScaleToFill = Fill,
            Image = Fit
        }

        /// <summary>
        /// Class for the NotifyResourceReadyEventArg object
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public class ResourceReadyEventArgs : EventArgs
        {
            ///<summary>
            /// constructor for ResourceReadyEventArgs
            /// </summary>
            /// <since_tizen> 6 </since_tizen>
            public ResourceReadyEventArgs()
            {

            }
        }
    }
}
