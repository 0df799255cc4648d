namespace Tizen.TV.Multimedia
{
    /// <summary>The kind of DRM a DRMManager handles.</summary>
    public enum DRMType
    {
        Playready,
        ClearKey,
    }

    /// <summary>The result codes of the DRM manager library (Interop.DRMManagerAPI).</summary>
    internal enum DMGRRet
    {
        DM_ERROR_NONE = 0,
        DM_ERROR_INVALID_PARAM = -1,
    }
}
