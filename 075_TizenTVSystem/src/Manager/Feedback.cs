using System;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// The TV's feedback sounds: initialize once, then play a pattern by its number. Each method
    /// returns 0 on success and a negative feedback error otherwise.
    /// </summary>
    public static class Feedback
    {
        public static int FeedbackInitialize()
        {
            return global::Interop.Feedback.feedback_initialize();
        }

        public static int FeedbackDeinitialize()
        {
            return global::Interop.Feedback.feedback_deinitialize();
        }

        public static int FeedbackPlay(int pattern)
        {
            return global::Interop.Feedback.feedback_play((FeedbackPattern)pattern);
        }

        /// <summary>Plays the pattern whose number the value of a pattern enumeration holds.</summary>
        public static int FeedbackPlay(Enum pattern)
        {
            return FeedbackPlay(Convert.ToInt32(pattern));
        }

        public static int FeedbackStop()
        {
            return global::Interop.Feedback.feedback_stop();
        }
    }

    /// <summary>The feedback patterns, numbered as the feedback library numbers them.</summary>
    public enum FeedbackPattern
    {
        Notification = 1,
    }

    /// <summary>The kinds of feedback (sound, vibration), as the feedback library numbers them. Nothing names one.</summary>
    public enum FeedbackType
    {
    }
}
