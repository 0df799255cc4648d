using System;
using System.ComponentModel;

namespace Tizen.TV.Multimedia.Aifw.Core
{
    /// <summary>
    /// AifwCoreResult
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    internal enum AifwCoreResult
    {
        /// <summary>
        /// Success
        /// </summary>
        Success = 1,

        /// <summary>
        /// Fail
        /// </summary>
        Fail = 0
    }

    /// <summary>
    /// Image Enhancement Types
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public enum ImageEnhancementType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Aie
        /// </summary>
        Aie,

        /// <summary>
        /// Deprecated since 8.8.0. Do not use this
        /// </summary>
        [Obsolete("Deprecated since 8.8.0. Do not use this"), EditorBrowsable(EditorBrowsableState.Never)]
        Aisr
    };

    /// <summary>
    /// Saliency Detection Types
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public enum SaliencyDetectionType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// SaliencyDetectionTypeFg
        /// </summary>
        SaliencyDetectionTypeFgNondl,
    };

    /// <summary>
    /// Face Detection Types
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public enum FaceDetectionType
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// MctbstNondl
        /// </summary>
        MctbstNondl,
    };

    /// <summary>
    /// Style Transfer Engine Types
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public enum StyleTransferEngine
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Johnson
        /// </summary>
        Johnson,

        /// <summary>
        /// Max
        /// </summary>
        Max
    };

    /// <summary>
    /// Available Style Transfer Target Style
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public enum StyleTransferTargetStyle
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Aqua
        /// </summary>
        Aqua,

        /// <summary>
        /// ArtDeco
        /// </summary>
        ArtDeco,

        /// <summary>
        /// Ink
        /// </summary>
        Ink,

        /// <summary>
        /// Wash
        /// </summary>
        Wash,

        /// <summary>
        /// Pastel
        /// </summary>
        Pastel,

        /// <summary>
        /// Feuve
        /// </summary>
        Feuve,

        /// <summary>
        /// Max
        /// </summary>
        Max
    };

    /// <summary>
    /// Box
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public struct Box
    {
        /// <summary>
        /// x
        /// </summary>
        public int x;

        /// <summary>
        /// y
        /// </summary>
        public int y;

        /// <summary>
        /// width
        /// </summary>
        public int width;

        /// <summary>
        /// height
        /// </summary>
        public int height;
    }
}
