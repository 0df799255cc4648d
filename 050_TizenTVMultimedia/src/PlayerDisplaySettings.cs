using System;
using Tizen.Multimedia;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Player's display settings.
    /// </summary>
    public class PlayerDisplaySettings : Tizen.Multimedia.PlayerDisplaySettings
    {
        private const string LogTag = Tizen.TV.Multimedia.Player.LogTag;

        internal class VideoWindowControl : IVideoWindowControl
        {
            private PlayerDisplaySettings displaySettings;

            internal VideoWindowControl(PlayerDisplaySettings displaySettings)
            {
                this.displaySettings = displaySettings;
                // Constructing a control forces ROI mode so that SetDisplayArea can take effect.
                displaySettings.Mode = PlayerDisplayMode.Roi;
            }

            public void SetDisplayArea(int x, int y, int width, int height)
            {
                // If the caller later changes Mode, area requests are only logged and do not
                // change the display.
                if (displaySettings.Mode == PlayerDisplayMode.Roi)
                {
                    displaySettings.SetRoi(new Rectangle(x, y, width, height));
                }
                else
                {
                    Log.Warn(LogTag, "Display Mode is not set to ROI");
                }
            }

            /// <summary>
            /// Deliberately empty; this control only uses the display area.
            /// </summary>
            public void SetEcoreWindowHandle(IntPtr handle)
            {
            }
        }

        protected internal PlayerDisplaySettings(Player player) : base(player) {}

        internal static PlayerDisplaySettings Create(Player player)
        {
            return new PlayerDisplaySettings(player);
        }

        /// <summary>
        /// Gets a value indicating whether setting the display rotation is supported on the current media player.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        /// <exception cref="PlayerException">Internal error.</exception>
        public bool IsRotatable
        {
            get
            {
                PlayerErrorCode err = Interop.NativeDisplay.IsRotatable(Player.Handle, out bool ret);
                err.ThrowIfFailed("Failed to get IsRotatable");
                return ret;
            }
        }

        /// <summary>
        /// Sets the window to UHD fit.
        /// </summary>
        /// <param name="fit">Specifies whether to fit the player window to UHD mode
        /// (false= Full HD, true= UHD)</param>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <remarks>
        /// This is a default value for UHD, if user does not call this for UHD resolution.
        /// Player will be played in "UHD" resolution. While this function can apply UHD fit(Full HD) video on the UHD window.
        /// </remarks>
        public void SetUHDFit(bool fit)
        {
            PlayerErrorCode err = Interop.NativeDisplay.SetUhdFit(Player.Handle, fit);
            err.ThrowIfFailed("Failed to set UHD Fit");
        }

        /// <summary>
        /// Displays the video at preparing. This should be called before Prepare / PrepareAsync functions.
        /// </summary>
        /// <param name="visible">Enable display at preparing (true - visible / false - invisible).</param>
        /// <exception cref="PlayerException">Internal error.</exception>
        /// <remarks>
        /// Visible state control at preparing is optional.
        /// If no additional setting is done, visible state will be set to true (visible).
        /// The function only supports visible = true. If visible = false is given by callers,
        /// this function will simply return without doing additional task.
        /// </remarks>
        public void SetVisibleAtPreparing(bool visible)
        {
            // The native call named for paused display is the one used at preparing; per the
            // remarks, a false value does nothing.
            PlayerErrorCode err = Interop.NativeDisplay.DisplayVideoAtPaused(Player.Handle, visible);
            err.ThrowIfFailed("Failed to set visible video at preparing");
        }

        /// <summary>
        /// Gets a VideoWindowControl object to control the video window.
        /// </summary>
        /// <privilege>http://tizen.org/privilege/mediastorage</privilege>
        /// <privilege>http://tizen.org/privilege/externalstorage</privilege>
        /// <privilege>http://tizen.org/privilege/externalstorage.appdata</privilege>
        /// <privilege>http://tizen.org/privilege/dockinfo</privilege>
        /// <privilege>http://tizen.org/privilege/healthinfo</privilege>
        /// <privilege>http://tizen.org/privilege/network.get</privilege>
        /// <privilege>http://tizen.org/privilege/content.write</privilege>
        /// <privilege>http://tizen.org/privilege/content.read</privilege>
        public IVideoWindowControl GetVideoWindowControl()
        {
            // Each call creates a new control and sets the mode to ROI again.
            return new VideoWindowControl(this);
        }
    }
}
