/*
 * Shows an animation inside the component in one of two modes: as a sequence of bitmap frames (an
 * ImageView driven by a FrameAnimation) or as a JSON vector animation (an
 * AnimatedVectorImageView). The isVector flag picks which child view every public member talks to.
 * The source comes from ImageArray, from JsonFilePath, or from a folder given to the constructor
 * or FolderPath, which is scanned and whose first file's extension decides the mode. Loop count,
 * overlay color and start frame are kept in fields and pushed again through SetProperty after each
 * new source, so they can be set before or after the source. Play, Pause and Stop forward to the
 * active child, and Finished is raised only from the vector view's Finished event.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Uix.Tts;
using Tizen.TV.System;
using Log = Tizen.Log;
using UIConfig = Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The frame animation class.It provide a set of pictures and you can Specify the frame number of the start and end.
    /// Folder path specifies the folder where the pictures are. A frameimagebox only a path.
    /// If you want to change you picture,you can change the path.
    /// if you specify folder path,you must has pictures(usually，it has required frame count).”
    /// </summary>
    /// <example>
    /// The follow example shows how to use FrameImageBox.
    /// <code>
    /// NUILocator.CommonPackage.UseThemeResource = true;
    /// frame = new FrameImageBox()
    /// {
    ///     Size = new Size(550,430),
    ///     Position = new Position(0,0),
    /// };
    /// frame.ImageArray = new string[] { NUILocator.CommonPackage.GetFullPath("image/01.png"), NUILocator.CommonPackage.GetFullPath("image/02.png"), NUILocator.CommonPackage.GetFullPath("image/03.png") };
    /// frame.FolderPath = NUILocator.CommonPackage.GetFullPath("image/Images");
    /// frame.JsonFilePath = NUILocator.CommonPackage.GetFullPath("image/rabbit.json");
    /// window.Add(frame);
    /// </code>
    /// </example>
    public class FrameImageBox : Component
    {
        /// <summary>
        /// EventArgs of FinishedEventHandler
        /// </summary>
        public class FinishedEventArgs : EventArgs
        {
            /// <summary>
            /// Constructor of FinishedEventArgs
            /// </summary>
            public FinishedEventArgs()
            {
            }
        }

        /// <summary>
        /// Play status
        /// </summary>
        public enum AnimationStates
        {
            /// <summary>
            /// Animation State Stopped
            /// </summary>
            Stopped, /// <summary> Animation State Playing </summary>
            Playing, /// <summary> Animation State Paused </summary>
            Paused,
        }

        /// <summary>
        /// Specifies loop infinity.
        /// </summary>
        public const int INFINITELOOP = -1;

        /// <summary>
        /// Action of stopped animation
        /// </summary>
        public enum EndActions
        {
            /// <summary>
            /// Stop the animation at the current frame.
            /// </summary>
            Cancel, /// <summary> Stop the animation and discard any modifications made by this animation. </summary>
            Discard,  /// <summary> Stop the animation and discard any modifications made by this animation.
                      /// StopFinal is like the Discard state except you cannot play this animation again as the animation
                      /// is destroyed.
                      /// </summary>
            StopFinal,
            /// <summary>Stop the animation at the current frame (Cancel).</summary>
            EndCurrentFrame = Cancel
        }

        /// <summary>
        /// Defaults shared by the field initializers and InitProperty; SetProperty treats a value
        /// equal to its default as "not set" and skips pushing it to the child view.
        /// </summary>
        private readonly static Color defaultOverlayColor = Color.Transparent;
        private readonly static int defaultCurrentFrameIndex = 0;
        private readonly static int defaultLoopCount = 0;

        /// <summary>
        /// Backing delegate for Finished; it is invoked only from AnimatedVectorFinished, so in
        /// frame-image mode this code never raises Finished.
        /// </summary>
        private EventHandler<FinishedEventArgs> finishedHandler;
        /// <summary>
        /// Cached state returned by AnimationState when no child can be asked; it starts as Stopped
        /// because that is the enum's zero value.
        /// </summary>
        private AnimationStates animationStates;

        /// <summary>
        /// The event that is emitted when FrameImageBox is playback is finished.
        /// </summary>
        public event EventHandler<FinishedEventArgs> Finished
        {
            add
            {
                finishedHandler += value;
            }
            remove
            {
                finishedHandler -= value;
            }
        }

        private int fileLength = 0;
        private ImageView imageView = null;
        /// <summary>
        /// Full ordered list of frame paths; SetMinandMaxFrame and CurrentFrameIndex both index
        /// into this array, not into a selected sub-range.
        /// </summary>
        private string[] frameImageArry = null;
        /// <summary>
        /// Sub-range built by SetMinandMaxFrame and handed to FrameAnimation; frameImageArry stays
        /// intact, so a later range still indexes the full set.
        /// </summary>
        private string[] userImageArry = null;
        /// <summary>
        /// Created together with imageView in ImageArray and UpdateResource; the code checks
        /// imageView != null as the sign that both exist.
        /// </summary>
        private FrameAnimation frameAnimation = null;

        private AnimatedVectorImageView vectorAnimationView = null;
        /// <summary>
        /// Selects which child receives every call. JsonFilePath sets it true, ImageArray sets it
        /// false, and UpdateResource sets it from the first file's extension. Both child views can
        /// exist at once, but only the flagged one is driven.
        /// </summary>
        private bool isVector = false;
        /// <summary>
        /// Full path of the JSON file picked from a scanned folder, also assigned as the vector
        /// view's ResourceURL.
        /// </summary>
        private string vectorResourceUrl = null;
        private string folderPath = null;
        private int currentFrameIndex = defaultCurrentFrameIndex;
        private string jsonFilePath = null;
        private Color overlayColor = defaultOverlayColor;
        private int loopCount = defaultLoopCount;
        /// <summary>
        /// Cache for TotalFrameCount; it keeps the last computed value, starting at 0, when no
        /// source is loaded.
        /// </summary>
        private int totalFrameCount = 0;
        /// <summary>
        /// Cache for LastFrameIndex; it starts at 0, not -1, so with no source loaded the getter
        /// returns 0.
        /// </summary>
        private int lastFrameIndex = 0;
        private string themeOverlayColorPreset = null;
        private string themeOverlayColorChip = null;

        /// <summary>
        /// When true (the default) and the device lacks FeatureManager.IsSupportFluxAnimation, Play
        /// stops the animation with StopFinal right after starting it.
        /// </summary>
        private bool liteAnimationoff = true;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public FrameImageBox()
        {
            // No folder is given, so Initialize returns at once; child views are created only when
            // a source is assigned.
            Initialize();
        }

        /// <summary>
        /// Constructor required not to delete the frame animation of  folder path and file count.
        /// </summary>
        /// <param name="folderPath"> folder of pictures or JsonFilePath </param>
        public FrameImageBox(string folderPath)
        {
            // Scans the folder right away, so the constructor throws InvalidDataException when the
            // folder holds no files.
            Initialize(folderPath);
        }

        /// <summary>
        /// Passes the preset and name to Component and loads no source.
        /// </summary>
        internal FrameImageBox(string preset, string name)
            : base(preset, name)
        {
            Initialize();
        }

        /// <summary>
        /// Called when Dispose() is performed.
        /// </summary>
        /// <param name="type">Dispose state</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Guards against running the teardown twice.
            if (disposed == true)
            {
                return;
            }

            // Child views, the frame animation and theme mappings are released only on explicit
            // dispose; base.Dispose runs in both cases.
            if (type == DisposeTypes.Explicit)
            {
                // A theme color mapping exists only if a preset or chip was set; only the child
                // that is active now is unmapped.
                if (themeOverlayColorPreset != null || themeOverlayColorChip != null)
                {
                    if (isVector == true)
                    {
                        UIConfig.ThemeHelper.Instance.UnMapColorChip(vectorAnimationView, "Color");
                    }
                    else
                    {
                        UIConfig.ThemeHelper.Instance.UnMapColorChip(imageView, "Color");
                    }
                }
                // The frame animation is destroyed first, then the image view it was attached to.
                DestroyUtility.DestroyFrameAnimation(ref frameAnimation);
                DestroyUtility.DestroyView(ref imageView);
                if (vectorAnimationView != null)
                {
                    // The Finished handler is detached and the vector animation stopped before the
                    // view is destroyed, so its events no longer route to this box.
                    vectorAnimationView.Finished -= new EventHandler(AnimatedVectorFinished);
                    vectorAnimationView.Stop(AnimatedVectorImageView.EndActions.Cancel);
                    DestroyUtility.DestroyView(ref vectorAnimationView);
                }
            }

            // Always reached for a box that is not yet disposed, whatever the dispose type.
            base.Dispose(type);
        }

        /// <summary>
        /// Frame imagedbox starts animation by default.
        /// </summary>
        public void Play()
        {
            // A child that was never created makes this a no-op through the null-conditional
            // calls.
            if (isVector == true)
            {
                this.vectorAnimationView?.Play();
                // On devices without full animation support, and with LiteAnimationOff true,
                // StopFinal is issued right after Play, so the animation does not keep running.
                if(!FeatureManager.IsSupportFluxAnimation && liteAnimationoff)
                {
                    this.vectorAnimationView?.Stop(AnimatedVectorImageView.EndActions.StopFinal);
                }
            }
            else
            {
                // Same rule as the vector branch, applied to the frame animation with
                // Animation.EndActions.StopFinal.
                this.frameAnimation?.Play();
                if (!FeatureManager.IsSupportFluxAnimation && liteAnimationoff)
                {
                    this.frameAnimation?.Stop(Animation.EndActions.StopFinal);
                }
            }
        }

        /// <summary>
        /// FrameImageBox suspends animation.
        /// </summary>
        public void Pause()
        {
            // Forwards to the active child; with no child created nothing happens.
            if (isVector == true)
            {
                this.vectorAnimationView?.Pause();
            }
            else
            {
                this.frameAnimation?.Pause();
            }
        }

        /// <summary>
        /// FrameImageBox stop animation
        /// Cancel state and discard all resources
        /// </summary>
        /// <param name="action"> the end actions </param>
        public void Stop(EndActions action = EndActions.Cancel)
        {
            // The casts convert by numeric value (Cancel 0, Discard 1, StopFinal 2, and
            // EndCurrentFrame equals Cancel), so the member order of EndActions decides which NUI
            // action is chosen.
            if (isVector == true)
            {
                this.vectorAnimationView?.Stop((AnimatedVectorImageView.EndActions)action);
            }
            else
            {
                this.frameAnimation?.Stop((Animation.EndActions)action);
            }
        }

        /// <summary>
        /// SetMinandMaxFrame specifies the frame number of the start and end in a set of pictures.
        /// </summary>
        /// <param name="minFrame"> The minimum specifies the frame to start </param>
        /// <param name="maxFrame"> The maximum specifies the frame to stop </param>
        /// <param name="reverse"> Specifies if need to play it in reverse </param>
        public void SetMinandMaxFrame(int minFrame, int maxFrame, bool reverse = false)
        {
            // Vector mode hands the bounds to the view. With reverse, RepeatMode becomes Reverse
            // and the bounds are passed in swapped order (maxFrame first).
            if (isVector)
            {
                if (reverse)
                {
                    this.vectorAnimationView.RepeatMode = AnimatedVectorImageView.RepeatModes.Reverse;
                    this.vectorAnimationView.SetMinAndMaxFrame(maxFrame, minFrame);
                }
                else
                {
                    this.vectorAnimationView.RepeatMode = AnimatedVectorImageView.RepeatModes.Restart;
                    this.vectorAnimationView.SetMinAndMaxFrame(minFrame, maxFrame);
                }
            }
            else
            {
                // Frame mode copies the inclusive range into a new array. For example, minFrame 2
                // and maxFrame 4 give a length of 3: forward yields frames [2,3,4], reverse yields
                // [4,3,2]. Both indices must lie inside frameImageArry. maxFrame one below
                // minFrame gives an empty array, and a smaller maxFrame makes the array size
                // negative, which throws.
                int i = 0;
                userImageArry = new string[maxFrame - minFrame + 1];

                if (reverse)
                {
                    for (int idx = maxFrame; idx >= minFrame; idx--)
                    {
                        userImageArry[i++] = frameImageArry[idx];
                    }
                }
                else
                {
                    for (int idx = minFrame; idx <= maxFrame; idx++)
                    {
                        userImageArry[i++] = frameImageArry[idx];
                    }
                }
                // The animation is given the sub-range and attached again to the image view; the
                // full array is left unchanged.
                this.frameAnimation.ImageArray = userImageArry;
                this.frameAnimation.Attach(this.imageView);
            }
        }

        /// <summary>
        /// Get/set the corresponding animation of set of pictures and start playing.
        /// </summary>
        /// <example>
        /// <code>
        ///Frame.ImageArray = new string[] { NUILocator.CommonPackage.GetFullPath("Images/01.png"), NUILocator.CommonPackage.GetFullPath("Images/02.png"),
        ///                                 NUILocator.CommonPackage.GetFullPath("Images/03.png")，NUILocator.CommonPackage.GetFullPath("Images/04.png"),
        ///                                 NUILocator.CommonPackage.GetFullPath("Images/05.png")，NUILocator.CommonPackage.GetFullPath("Images/06.png");
        /// </code>
        /// </example>
        /// <since_tizen> 3 </since_tizen>
        public string JsonFilePath
        {
            get
            {
                return jsonFilePath;
            }
            set
            {
                // The setter's work is timed between Start and Stop for tracing.
                PerformanceTracker Ptrack = new PerformanceTracker();
                Ptrack.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_MINOR_COMPONENT);

                // The vector view is created once, centred on the box, added as a child and
                // lowered below the box's other children; later assignments reuse it.
                if (vectorAnimationView == null)
                {
                    vectorAnimationView = new AnimatedVectorImageView()
                    {
                        ParentOrigin = ParentOrigin.Center,
                        PivotPoint = PivotPoint.Center,
                        PositionUsesPivotPoint = true,
                    };
                    vectorAnimationView.Finished += new EventHandler(AnimatedVectorFinished);
                    this.Add(vectorAnimationView);
                    vectorAnimationView.LowerToBottom();
                }

                jsonFilePath = value;
                vectorAnimationView.ResourceURL = jsonFilePath;
                // Rewinds to the first frame for the newly assigned file.
                vectorAnimationView.CurrentFrame = 0;
                // Switches to vector mode even if an image view exists; from here on, calls ignore
                // the image view.
                isVector = true;
                // Pushes the stored loop count, color and frame index into the vector view and
                // makes it fill the box.
                SetProperty();

                Ptrack.Stop(string.Format("{0}(FrameImageBox)::JsonFilePath::{1}", this, jsonFilePath));
            }
        }

        /// <summary>
        /// Get/set the corresponding animation of set of pictures and start playing.
        /// </summary>
        /// <example>
        /// <code>
        ///Frame.ImageArray = new string[] { NUILocator.CommonPackage.GetFullPath("Images/01.png"), NUILocator.CommonPackage.GetFullPath("Images/02.png"),
        ///                                 NUILocator.CommonPackage.GetFullPath("Images/03.png")，NUILocator.CommonPackage.GetFullPath("Images/04.png"),
        ///                                 NUILocator.CommonPackage.GetFullPath("Images/05.png")，NUILocator.CommonPackage.GetFullPath("Images/06.png");    
        /// </code>
        /// </example>
        /// <since_tizen> 3 </since_tizen>
        public string[] ImageArray
        {
            get
            {
                return frameImageArry;
            }
            set
            {
                // The image view and its FrameAnimation are created together on first use and
                // lowered below the box's other children.
                if (imageView == null)
                {
                    imageView = new ImageView();
                    frameAnimation = new FrameAnimation();
                    this.Add(imageView);
                    imageView.LowerToBottom();
                }

                frameImageArry = new String[value.Length];
                frameImageArry = value;

                // The whole array replaces any range set earlier by SetMinandMaxFrame and is
                // attached to the image view.
                this.frameAnimation.ImageArray = frameImageArry;
                this.frameAnimation.Attach(this.imageView);

                // Switches to frame mode; SetProperty then reapplies the stored settings to the
                // image view.
                isVector = false;
                SetProperty();
            }
        }

        /// <summary>
        /// Get/set folder path.
        /// </summary>
        /// <example>
        /// <code>
        /// NUILocator.CommonPackage.UseThemeResource = true;
        /// frame.FolderPath = NUILocator.CommonPackage.GetFullPath("image/Images");
        /// </code>
        /// </example>
        public string FolderPath
        {
            get
            {
                return folderPath;
            }
            set
            {
                // Stores the path and rescans it with the same rules as the constructor; null
                // leaves the current source in place.
                folderPath = value;
                UpdateResource(folderPath);
            }
        }

        /// <summary>
        /// Get toatl frame count of animation.
        /// </summary>
        public int TotalFrameCount
        {
            get
            {
                // Vector mode reads TotalFrame from the view; frame mode counts the full
                // frameImageArry, not a SetMinandMaxFrame sub-range. Without a source the cached
                // value is returned.
                if (isVector)
                {
                    if (vectorAnimationView != null)
                    {
                        totalFrameCount = vectorAnimationView.TotalFrame;
                    }
                }
                else
                {
                    if (imageView != null && frameImageArry != null)
                    {
                        totalFrameCount = frameImageArry.Length;
                    }
                }

                return totalFrameCount;
            }
        }

        /// <summary>
        /// Get last frame index.
        /// </summary>
        public int LastFrameIndex
        {
            get
            {
                // Always one less than the count. For example, six images give 5. Without a source
                // the cached value, 0 at first, is returned.
                if (isVector)
                {
                    if (vectorAnimationView != null)
                    {
                        lastFrameIndex = vectorAnimationView.TotalFrame - 1;
                    }
                }
                else
                {
                    if (imageView != null && frameImageArry != null)
                    {
                        lastFrameIndex = frameImageArry.Length - 1;
                    }
                }

                return lastFrameIndex;
            }
        }

        /// <summary>
        /// Shows the frameImageBox
        /// </summary>
        /// <since_tizen>5</since_tizen>
        new public void Show()
        {
            // Wraps base.Show with performance tracing. Because the method uses new, a call
            // through a base-type reference runs base.Show without tracing.
            PerformanceTracker Ptrack = new PerformanceTracker();
            Ptrack.Start(PerformanceTracker.TRACING_LEVEL.SERIAL_MINOR_COMPONENT);

            base.Show();

            Ptrack.Stop(string.Format("{0}(FrameImageBox)::Show", this));
        }

        /// <summary>
        /// sets low performance animation on or off.
        /// </summary>
        /// <since_tizen>8</since_tizen>
        public bool LiteAnimationOff
        {
            get
            {
                return liteAnimationoff;
            }
            set
            {
                // Only stored; it takes effect on the next Play call.
                liteAnimationoff = value;
            }
        }

        /// <summary>
        /// The first show image in a set of pictures.
        /// </summary>
        public int CurrentFrameIndex
        {
            get
            {
                return currentFrameIndex;
            }
            set
            {
                // Stored even when no child exists, so SetProperty can apply a nonzero index once
                // a source arrives.
                currentFrameIndex = value;

                if (isVector)
                {
                    if (vectorAnimationView != null)
                    {
                        vectorAnimationView.CurrentFrame = currentFrameIndex;
                    }
                }
                else
                {
                    if (imageView != null)
                    {
                        // Frame mode discards the running animation and shows that single frame as
                        // a still image. The index refers to the full frameImageArry and must be
                        // inside it; the animation is not restarted here.
                        frameAnimation.Stop(Animation.EndActions.Discard);
                        imageView.ResourceUrl = frameImageArry[currentFrameIndex];
                    }
                }
            }
        }

        /// <summary>
        /// inetrmediate color of images it should be multiplied with, opacity is maintained
        /// </summary>
        /// <example>
        /// <code>
        /// Frame.OverlayColor = new Color(255.0f, 0, 0, 1.0f);
        /// </code>
        /// </example>
        /// <since_tizen>6</since_tizen>
        public Color OverlayColor
        {
            get
            {
                return overlayColor;
            }
            set
            {
                // Stored first, then applied to the active child's Color if that child exists, so
                // SetProperty can push it later.
                overlayColor = value;

                if (isVector)
                {
                    if (vectorAnimationView != null)
                    {
                        vectorAnimationView.Color = overlayColor;
                    }
                }
                else
                {
                    if (imageView != null)
                    {
                        imageView.Color = overlayColor;
                    }
                }
            }
        }

        /// <summary>
        /// animation looping count.
        /// </summary>
        /// <example>
        /// <code>
        /// Frame.LoopCount = 2;
        /// </code>
        /// </example>
        public int LoopCount
        {
            get
            {
                return loopCount;
            }
            set
            {
                // Stored so SetProperty can reapply it; a value of 0 equals the default and is not
                // reapplied.
                loopCount = value;

                if (isVector)
                {
                    if (vectorAnimationView != null)
                    {
                        // The vector view's RepeatCount is one less than LoopCount. For example, 2
                        // gives 1 and 1 gives 0.
                        vectorAnimationView.RepeatCount = loopCount - 1;
                    }
                }
                else
                {
                    if (imageView != null)
                    {
                        // A negative count such as INFINITELOOP sets Looping instead of LoopCount;
                        // zero and positive values go to LoopCount as they are.
                        if (loopCount < 0)
                        {
                            frameAnimation.Looping = true;
                        }
                        else
                        {
                            frameAnimation.LoopCount = loopCount;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get/Set ThemeOverlayColorChip of ColorPreset.
        /// </summary>
        /// <since_tizen>6</since_tizen>
        public string ThemeOverlayColorPreset
        {
            get
            {
                return themeOverlayColorPreset;
            }
            set
            {
                // The preset is resolved to the chip for the current state and mapped onto the
                // active child's Color. Later state changes swap the chip in ApplyStateColor, but
                // only while no explicit chip is set.
                themeOverlayColorPreset = value;

                var preset = ColorPresetManager.GetColorPreset(themeOverlayColorPreset);
                string currentColorChip = preset.ColorPresetSet[State.CurrentState];
                Log.Fatal("TV.FLUX.Component", "themeOverlayColorPreset :" + themeOverlayColorPreset + ", CurrentState:" + State.CurrentState + ", CurrentColorChip :" + currentColorChip);

                if (isVector)
                {
                    if (vectorAnimationView != null)
                    {
                        UIConfig.ThemeHelper.Instance.MapColorChip(vectorAnimationView, "Color", currentColorChip);
                    }
                }
                else
                {
                    if (imageView != null)
                    {
                        UIConfig.ThemeHelper.Instance.MapColorChip(imageView, "Color", currentColorChip);
                    }
                }
            }
        }

        /// <summary>
        /// Get/Set themeOverlayColorChip of theme service
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public string ThemeOverlayColorChip
        {
            get
            {
                return themeOverlayColorChip;
            }
            set
            {
                // Without a preset a new mapping is created; with a preset the existing mapping is
                // changed to this chip. A non-null chip also stops ApplyStateColor from following
                // state changes.
                themeOverlayColorChip = value;
                Log.Fatal("TV.FLUX.Component", "themeOverlayColorChip :" + themeOverlayColorChip);
                if (isVector)
                {
                    if (vectorAnimationView != null)
                    {
                        if (themeOverlayColorPreset == null)
                        {
                            UIConfig.ThemeHelper.Instance.MapColorChip(vectorAnimationView, "Color", themeOverlayColorChip);
                        }
                        else
                        {
                            UIConfig.ThemeHelper.Instance.ChangeColorchip(vectorAnimationView, "Color", themeOverlayColorChip);
                        }
                    }
                }
                else
                {
                    if (imageView != null)
                    {
                        if (themeOverlayColorPreset == null)
                        {
                            UIConfig.ThemeHelper.Instance.MapColorChip(imageView, "Color", themeOverlayColorChip);
                        }
                        else
                        {
                            UIConfig.ThemeHelper.Instance.ChangeColorchip(imageView, "Color", themeOverlayColorChip);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Play status.
        /// </summary>
        public AnimationStates AnimationState
        {
            get
            {
                if (isVector == true)
                {
                    // State is read live from the vector view, or from the frame animation in
                    // frame mode. Without either, the last stored value is returned, and Stopped
                    // is the default.
                    animationStates = (AnimationStates)this.vectorAnimationView?.AnimationState;
                }
                else if (this.frameAnimation != null)
                {
                    // The cast converts by numeric value, so the order Stopped, Playing, Paused
                    // decides how each Animation state is reported.
                    animationStates = (AnimationStates)this.frameAnimation.State;
                }

                return animationStates;
            }
        }

        /// <summary>
        /// Deprecated Deprecated since Tizen6.0  User don't need to inherit this APIs. And this method works before only 6.0(API 8.8.0)
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("Deprecated Deprecated since Tizen6.0  User don't need to inherit this APIs. And this method works before only 6.0(API 8.8.0)\\ningroup Tizen.TV.FLUX.Component\\nbrief ChangeStateColor\\nsince_tizen 6.0\\nversion 1.1.25\\nprivlevel platform\\nprivilege")]
        protected override void ChangeStateColor()
        {
        }

        /// <summary>
        /// Runs on state changes. When a preset is set and no explicit chip is set, the preset's
        /// chip for the new state replaces the current mapping on the active child. The base
        /// handling always follows.
        /// </summary>
        internal override void ApplyStateColor(string currentState)
        {
            if (themeOverlayColorPreset != null && themeOverlayColorChip == null)
            {
                var preset = ColorPresetManager.GetColorPreset(themeOverlayColorPreset);
                string currentColorChip = preset.ColorPresetSet[currentState];
                Log.Fatal("TV.FLUX.Component", "themeOverlayColorPreset :" + themeOverlayColorPreset + ", CurrentState:" + currentState + ", CurrentColorChip :" + currentColorChip);
                if (isVector)
                {
                    if (vectorAnimationView != null)
                    {
                        UIConfig.ThemeHelper.Instance.ChangeColorchip(vectorAnimationView, "Color", currentColorChip);
                    }
                }
                else
                {
                    if (imageView != null)
                    {
                        UIConfig.ThemeHelper.Instance.ChangeColorchip(imageView, "Color", currentColorChip);
                    }
                }
            }
            base.ApplyStateColor(currentState);
        }

        /// <summary>
        /// With the default null, nothing is loaded; the child views wait for a source setter.
        /// </summary>
        private void Initialize(string folderPath = null)
        {
            UpdateResource(folderPath);
        }

        private void UpdateResource(string folderPath)
        {
            // A null path returns before any change, so the current source and settings stay.
            if (folderPath == null)
            {
                return;
            }

            // GetFiles lists only files directly in the folder. An empty folder throws
            // InvalidDataException.
            DirectoryInfo di = new DirectoryInfo(folderPath);
            FileInfo[] fileInfo = di.GetFiles();
            if (fileInfo != null)
            {
                if (fileInfo.Length == 0)
                {
                    throw new InvalidDataException("There are no files in " + folderPath);
                }
            }

            // Only the first entry of the listing decides the mode; its extension alone is
            // checked.
            isVector = ExistJsonFile(fileInfo[0]);
            if (isVector == true)
            {
                if (vectorAnimationView == null)
                {
                    vectorAnimationView = new AnimatedVectorImageView()
                    {
                        ParentOrigin = ParentOrigin.Center,
                        PivotPoint = PivotPoint.Center,
                        PositionUsesPivotPoint = true,
                    };
                    vectorAnimationView.Finished += new EventHandler(AnimatedVectorFinished);
                    this.Add(vectorAnimationView);
                    vectorAnimationView.LowerToBottom();
                }
                else
                {
                    // When the view is reused, only the stored loop, frame and color fields return
                    // to their defaults; SetProperty then skips them, so values already on the
                    // view are not pushed again.
                    InitProperty();
                }
            }
            else
            {
                if (imageView == null)
                {
                    imageView = new ImageView();
                    frameAnimation = new FrameAnimation();
                    this.Add(imageView);
                    imageView.LowerToBottom();
                }
                else
                {
                    InitProperty();
                }
            }

            SetFiles(fileInfo);
        }

        /// <summary>
        /// Forwards the vector view's Finished event to Finished subscribers, but only while vector
        /// mode is active; the event args carry no data.
        /// </summary>
        private void AnimatedVectorFinished(object sender, EventArgs e)
        {
            Log.Debug("TV.FLUX.Component", string.Format("isVector :{0}, AnimatedVectorFinished", isVector));
            if (isVector == true)
            {
                if (finishedHandler != null)
                {
                    FinishedEventArgs args = new FinishedEventArgs();
                    finishedHandler(this, args);
                }
            }
        }


        /// <summary>
        /// Resets only the fields; the child views are not touched here.
        /// </summary>
        private void InitProperty()
        {
            loopCount = defaultLoopCount;
            currentFrameIndex = defaultCurrentFrameIndex;
            overlayColor = defaultOverlayColor;
        }

        /// <summary>
        /// Case-insensitive match of the extension against ".json".
        /// </summary>
        private bool ExistJsonFile(FileInfo fileInfo)
        {
            string fileExtension = fileInfo.Extension;

            if (fileExtension != null)
            {
                if (fileExtension.ToLower().CompareTo(".json") == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Vector mode uses the first listed file as the resource.
        /// </summary>
        private void SetFiles(FileInfo[] fileInfo)
        {
            if (isVector == true)
            {
                vectorResourceUrl = fileInfo[0].FullName;
                this.vectorAnimationView.ResourceURL = vectorResourceUrl;
            }
            else
            {
                // Files are ordered by the digits in the name part before the first dot. For
                // example, "frame_2.png" gives 2 and "frame_12.png" gives 12, so 2 sorts before
                // 12, unlike plain string order.
                Array.Sort(fileInfo, (f1, f2) =>
                {
                    string[] str1 = f1.Name.Split('.');
                    string[] str2 = f2.Name.Split('.');
                    string value1 = null;
                    string value2 = null;

                    try
                    {
                        // Removes every non-digit character, leaving only the number embedded in
                        // the name.
                        value1 = global::System.Text.RegularExpressions.Regex.Replace(str1[0], "[^0-9]+", "");
                        value2 = global::System.Text.RegularExpressions.Regex.Replace(str2[0], "[^0-9]+", "");
                    }
                    catch (ArgumentException e)
                    {
                        Log.Error("TV.FLUX.Component", "Failed to extract numbers from string : " + e.Message);
                    }
                    catch (global::System.Text.RegularExpressions.RegexMatchTimeoutException e)
                    {
                        Log.Error("TV.FLUX.Component", "Failed to extract numbers from string : " + e.Message);
                    }
                        
                    // TryParse fails when no digits remain, when a value is null after a caught
                    // error, or when the number exceeds the int range. The comparer then returns
                    // -1 for that pair.
                    bool res1 = int.TryParse(value1, out int i1);
                    bool res2 = int.TryParse(value2, out int i2);
                    if (res1 && res2)
                    {
                        return i1.CompareTo(i2);
                    }

                    return -1;
                });

                List<string> imgList = new List<string>();

                // Non-image files are dropped only after sorting; only .jpg, .png and .bmp files
                // are kept.
                foreach (FileInfo file in fileInfo)
                {
                    if (CheckImageType(file.Extension))
                    {
                        imgList.Add(file.FullName);
                    }
                }

                // When no image is found, the method returns before SetProperty, and the previous
                // frameImageArry and animation stay in place.
                if (imgList.Count == 0)
                {
                    return;
                }

                // The sorted image list becomes the new full frame set and is attached to the
                // image view.
                frameImageArry = imgList.ToArray();
                this.frameAnimation.ImageArray = frameImageArry;
                this.frameAnimation.Attach(this.imageView);
            }

            SetProperty();
        }

        /// <summary>
        ///  Limits file suffix the image.
        /// </summary>
        /// <param name="extension"> file format </param>
        /// <returns> Whether it matches the guidelines </returns>
        private bool CheckImageType(string extension)
        {
            // A null extension is rejected; otherwise the check is case-insensitive.
            if (extension == null)
            {
                return false;
            }

            string fileExtension = extension.ToLower();
            if (fileExtension.CompareTo(".jpg") == 0 ||
                fileExtension.CompareTo(".png") == 0 ||
                fileExtension.CompareTo(".bmp") == 0)
            {
                return true;
            }

            return false;
        }

        private void SetProperty()
        {
            // Non-default stored values are pushed again through the public setters, in the order
            // loop count, color, frame index. Because frame index comes last, a nonzero index in
            // frame mode leaves the animation discarded and a still frame shown.
            if (loopCount != 0)
            {
                LoopCount = loopCount;
            }

            if (overlayColor != Color.Transparent)
            {
                OverlayColor = overlayColor;
            }

            if (currentFrameIndex != 0)
            {
                CurrentFrameIndex = currentFrameIndex;
            }

            // Whichever child is active is sized to fill the box.
            if (isVector)
            {
                vectorAnimationView.WidthResizePolicy = ResizePolicyType.FillToParent;
                vectorAnimationView.HeightResizePolicy = ResizePolicyType.FillToParent;
            }
            else
            {
                imageView.WidthResizePolicy = ResizePolicyType.FillToParent;
                imageView.HeightResizePolicy = ResizePolicyType.FillToParent;
            }
        }
    }
}
