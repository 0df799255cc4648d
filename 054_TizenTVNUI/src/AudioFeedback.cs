using Tizen.NUI;
using Tizen.TV.System.Manager;

namespace Tizen.TV.NUI {
	/// <summary>
	/// AudioFeedback API provides an Audio Feedback.
	/// You can play an Audio Feedback by calling Play() method.
	/// Use Stop() to stop an Audio Feedback being played.
	/// </summary>
	/// <since_tizen> 4 </since_tizen>
	public sealed class AudioFeedback {
		/// <summary>
		///  Pattern defines several styles of AudioFeedback
		/// </summary>
		public enum Pattern {

            /// <summary>
            /// This pattern defines the sound for focus navigation
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
			MoveNavigation = 65,

            /// <summary>
            /// This pattern defines the sound for the UI selection
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
			Select = 69
		}

		/// <summary>
        /// Gets or sets a value indicating whether to enable audio feedback
        /// </summary>
        /// <since_tizen>4</since_tizen>
        public bool StateAudioFeedbackEnable {
			get;
			set;
		}
		
		/// <summary>
		/// Plays an audio feedback signal of specific pattern type, when enabled
		/// </summary>
		/// <returns> 0 on success, otherwise -1(Invalid parameter). </returns>
		/// <since_tizen> 4 </since_tizen>
		/// <param name="pattern">The audio feedback pattern to be played</param>
		public int Play(Pattern pattern) {
			// When disabled, this reports success without playing anything.
			if (StateAudioFeedbackEnable) {
				return Feedback.FeedbackPlay((int) pattern);
			}
			return 0;
		}

		/// <summary>
		/// Stops the Tizen Main Feedback
		/// </summary>
		/// <returns>  0 on success, otherwise -1(Invalid parameter). </returns>
		/// <since_tizen> 4 </since_tizen>
		public int Stop() {
			return Feedback.FeedbackStop();
		}

		private bool isInitialized;
		private static readonly AudioFeedback instance = new AudioFeedback();

		/// <summary>
		/// Gets an instance of AudioFeedback
		/// </summary>
		/// <since_tizen> 4 </since_tizen>
		public static AudioFeedback Instance {
			get {
				return instance;
			}
		}

		/// <summary>
		/// The audio starts disabled. If initialisation fails, the flag is never set and the
		/// finaliser skips deinitialising.
		/// </summary>
		private AudioFeedback() {
			if (Feedback.FeedbackInitialize() == 0) {
				isInitialized = true;
				StateAudioFeedbackEnable = false;
			}
		}

		/// <summary>
		/// Deinitialisation happens only in the finaliser, and only after a successful
		/// initialisation.
		/// </summary>
		~AudioFeedback() {
			if (isInitialized) {
				Feedback.FeedbackDeinitialize();
			}
		}
	}
}
