using Tizen.TV.System.Manager;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class representing AudioFeedback.
    /// </summary>
    internal class AudioFeedback : global::System.IDisposable
    {
        /// <summary>
        /// Manages the AudioFeedback initialized state.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// The value of AudioFeedback.
        /// </summary>
        private static readonly AudioFeedback instance = new AudioFeedback();

        /// <summary>
        /// Prevents a default instance of the AudioFeedback class from being created.
        /// </summary>
        private AudioFeedback()
        {
            // A zero return from FeedbackInitialize counts as success; any other value leaves
            // isInitialized false.
            if (Tizen.TV.System.Manager.Feedback.FeedbackInitialize() == 0)
            {
                isInitialized = true;
            }
        }

        /// <summary>
        /// AudioFeedback Pattern
        /// </summary>
        public enum Pattern
        {
            /// <summary>
            /// These values are passed unchanged to FeedbackPlay.
            /// </summary>
            MoveNavigation = 65,	///< The feedback pattern to support move navigation function.
            Select = 69, ///< The feedback pattern to support selected by user.
        }

        /// <summary>
        /// Gets value of AudioFeedback instance.
        /// </summary>
        public static AudioFeedback Instance
        {
            get
            {
                // The single instance is created by the static initializer, which the runtime runs
                // once, before first use.
                return instance;
            }
        }

        /// <summary>
        /// Plays the feedback pattern for asynchronous mode.
        /// </summary>
        public int Play(Pattern pattern)
        {
            // Returns the feedback service's result code unchanged.
            return Tizen.TV.System.Manager.Feedback.FeedbackPlay(pattern);
        }

        /// <summary>
        /// Stops the played feedback in asynchronous mode.
        /// </summary>
        public int Stop()
        {
            // Returns the feedback service's result code unchanged.
            return Tizen.TV.System.Manager.Feedback.FeedbackStop();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Deinitialization runs only when initialization succeeded in the constructor.
            if (isInitialized)
            {
                Tizen.TV.System.Manager.Feedback.FeedbackDeinitialize();
            }
        }
    }
}
