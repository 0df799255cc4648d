namespace Tizen.TV.Multimedia.Aifw.Api
{
    /// <summary>
    /// What the native API calls answer.
    /// </summary>
    internal enum AifwApiResult
    {
        Success = 1,
        Fail = 0
    }

    public enum PictureEnhancerType
    {
        None = 0,
        CNN8BitSmooth
    }

    public enum PasticheGeneratorEngine
    {
        None = 0
    }

    public enum PasticheGeneratorTargetStyle
    {
        None = 0
    }

    public enum AiCoachingActivityType
    {
        None = 0
    }

    public enum AiCoachingErrorType
    {
        None = 0
    }

    public enum AiCoachingEventType
    {
        None = 0
    }

    public enum AiCoachingScalerType
    {
        None = 0
    }

    public enum AiCoachingDetectionArea
    {
        None = 0
    }

    /// <summary>
    /// An activity that the coaching can follow.
    /// </summary>
    public struct AiCoachingActivity
    {
        public string name;
        public AiCoachingActivityType type;
    }

    /// <summary>
    /// The box around the user in the camera's picture.
    /// </summary>
    public struct AiCoachingBox
    {
        public int Left;
        public int Top;
        public int Width;
        public int Height;
    }

    /// <summary>
    /// What the coaching tells of the user's exercise; its layout is the native output struct's.
    /// </summary>
    public struct AiCoachingOutput
    {
        public bool IsCountIncreased;
        public bool IsPoseHolding;
        public int ConfidenceGrade;
        public AiCoachingBox Bbox;
    }
}
