namespace Tizen.TV.System.Capture
{
    /// <summary>The kinds of app asking for a capture, as the capture library numbers them. Nothing names one.</summary>
    public enum AppType
    {
    }

    /// <summary>The capture modes, as the capture library numbers them. Nothing names one.</summary>
    public enum CaptureMode
    {
    }
}
