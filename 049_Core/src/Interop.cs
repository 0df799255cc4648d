/*
 * Declares the P/Invoke entry points for the native vision libraries and the struct layouts they
 * share. The four vision classes each import create, init, run, deinit and destroy functions. A
 * wrapper such as StyleTransfer calls Create to get a handle, Init with enum options, and Run with
 * a pointer to NativeRgbData, then Deinit and Destroy on the same handle. Every import returns
 * AifwCoreResult, whose Fail value is 0, and callers pass it to Checker.VerifyOperation to turn
 * failure into an exception. Run outputs come back as native pointers, most with a count, and
 * NativeCommon holds matching release functions.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Tizen.TV.Multimedia.Aifw.Core;
using static Interop.Libraries;

/// <summary>
/// Internal API declarations.
/// </summary>
internal static class Interop
{
    /// <summary>
    /// Native libraries.
    /// </summary>
    internal static class Libraries
    {
        /// <summary>
        /// These absolute paths make the loader open exactly these files. They must stay const,
        /// because DllImport attribute arguments have to be compile-time constants.
        /// </summary>
        public const string ImageEnhancement = "/usr/lib/libaifw_core_vision_image_enhancement.so";
        public const string SaliencyDetection = "/usr/lib/libaifw_core_vision_saliency_detection.so";
        public const string StyleTransfer = "/usr/lib/libaifw_core_vision_style_transfer.so";
        public const string FaceDetection = "/usr/lib/libaifw_core_vision_face_detection.so";
        public const string Common = "/usr/lib/libaifw_core_common.so";
    }

    /// <summary>
    /// The Description metadata ties this layout to a function in the Common library and has no
    /// effect on marshalling.
    /// </summary>
    [Description("@So : " + Common + "@Function : get_size_of_aifw_box_s")]
    internal struct NativeBoxData
    {
        /// <summary>
        /// Field order and types define the marshalled layout, which is sequential by default for a
        /// C# struct. Reordering or retyping a field changes how native code reads the box.
        /// </summary>
        internal int x;
        internal int y;
        internal int width;
        internal int height;
    }

    /// <summary>
    /// The Description metadata ties this layout to a Common library function, as for
    /// NativeBoxData.
    /// </summary>
    [Description("@So : " + Common + "@Function : get_size_of_aifw_rgb_s")]
    internal struct NativeRgbData
    {
        /// <summary>
        /// Points to pixel bytes in unmanaged memory. ImageUtility.CreateNativeBuffer fills them
        /// from a managed array, and StyleTransfer frees them with Marshal.FreeHGlobal after Run
        /// returns.
        /// </summary>
        internal IntPtr buffer;
        internal int width;
        internal int height;
        internal int channel;
    }

    #region ImageEnhancement

    internal static class NativeImageEnhancement
    {
        /// <summary>
        /// Cdecl is the calling convention native code uses to call back. Any delegate instance
        /// passed to native code must stay referenced from managed code until the callback has
        /// fired, or the garbage collector may reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ImageEnhancementResult(IntPtr rgb_outputs, int nb_outputs, IntPtr usetData);

        [DllImport(Libraries.ImageEnhancement, EntryPoint = "image_enhancement_create")]
        internal static extern AifwCoreResult Create(out IntPtr handle);

        [DllImport(Libraries.ImageEnhancement, EntryPoint = "image_enhancement_init")]
        internal static extern AifwCoreResult Init(IntPtr handle, ImageEnhancementType type);

        /// <summary>
        /// input_rgb points to NativeRgbData input and nb_inputs gives how many records there are.
        /// On success, outputs receives a native result block of nb_output records that
        /// NativeCommon.DeleteNativeRgbData can release given the same count.
        /// </summary>
        [DllImport(Libraries.ImageEnhancement, EntryPoint = "image_enhancement_run")]
        internal static extern AifwCoreResult Run(IntPtr handle, IntPtr input_rgb,
                                    int nb_inputs, float scale_factor, out IntPtr outputs, out int nb_output);

        [DllImport(Libraries.ImageEnhancement, EntryPoint = "image_enhancement_deinit")]
        internal static extern AifwCoreResult Deinit(IntPtr handle);

        [DllImport(Libraries.ImageEnhancement, EntryPoint = "image_enhancement_destroy")]
        internal static extern AifwCoreResult Destroy(IntPtr handle);
    }
    #endregion ImageEnhancement

    #region StyleTransfer

    internal static class NativeStyleTransfer
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void StyleTransferResult(IntPtr rgb_outputs, int nb_outputs, IntPtr usetData);

        [DllImport(Libraries.StyleTransfer, EntryPoint = "style_transfer_create")]
        internal static extern AifwCoreResult Create(out IntPtr handle);

        /// <summary>
        /// Must follow Create on the same handle. The engine and style enums cross as their integer
        /// values, so None is sent as 0.
        /// </summary>
        [DllImport(Libraries.StyleTransfer, EntryPoint = "style_transfer_init")]
        internal static extern AifwCoreResult Init(IntPtr handle, StyleTransferEngine engine, StyleTransferTargetStyle style);

        /// <summary>
        /// Delivers results through the callback instead of out parameters. userdata is IntPtr.Zero
        /// when omitted.
        /// </summary>
        [DllImport(Libraries.StyleTransfer, EntryPoint = "style_transfer_run_async")]
        internal static extern AifwCoreResult RunAsync(IntPtr player, IntPtr input_rgb, int nb_inputs, StyleTransferResult callback, IntPtr userdata = default(IntPtr));

        /// <summary>
        /// StyleTransfer.Run_ uses this synchronous form, passing one input record and then
        /// requiring nb_output to be exactly 1 and output to be non-zero.
        /// </summary>
        [DllImport(Libraries.StyleTransfer, EntryPoint = "style_transfer_run")]
        internal static extern AifwCoreResult Run(IntPtr handle, IntPtr input_rgb, int nb_inputs, out IntPtr outputs, out int nb_output);

        [DllImport(Libraries.StyleTransfer, EntryPoint = "style_transfer_deinit")]
        internal static extern AifwCoreResult Deinit(IntPtr player);

        /// <summary>
        /// StyleTransfer.Deinit calls Deinit and then Destroy in that order, then zeroes its handle
        /// field so a second call returns early.
        /// </summary>
        [DllImport(Libraries.StyleTransfer, EntryPoint = "style_transfer_destroy")]
        internal static extern AifwCoreResult Destroy(IntPtr player);
    }

    #endregion StyleTransfer

    #region SaliencyDetection

    internal static class NativeSaliencyDetection
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SaliencyDetectionResult(IntPtr rgb_output, IntPtr usetData);

        [DllImport(Libraries.SaliencyDetection, EntryPoint = "saliency_detection_create")]
        internal static extern AifwCoreResult Create(out IntPtr handle);

        [DllImport(Libraries.SaliencyDetection, EntryPoint = "saliency_detection_init")]
        internal static extern AifwCoreResult Init(IntPtr handle, SaliencyDetectionType type);

        /// <summary>
        /// Takes one input record and returns one output pointer with no count.
        /// </summary>
        [DllImport(Libraries.SaliencyDetection, EntryPoint = "saliency_detection_run")]
        internal static extern AifwCoreResult Run(IntPtr handle, IntPtr input_rgb, out IntPtr output_rgb);

        [DllImport(Libraries.SaliencyDetection, EntryPoint = "saliency_detection_run_async")]
        internal static extern AifwCoreResult RunAsync(IntPtr handle, IntPtr input_rgb, SaliencyDetectionResult callback, IntPtr userdata = default(IntPtr));

        [DllImport(Libraries.SaliencyDetection, EntryPoint = "saliency_detection_deinit")]
        internal static extern AifwCoreResult Deinit(IntPtr handle);

        [DllImport(Libraries.SaliencyDetection, EntryPoint = "saliency_detection_destroy")]
        internal static extern AifwCoreResult Destroy(IntPtr handle);
    }

    #endregion SaliencyDetection

    #region FaceDetection

    internal static class NativeFaceDetection
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void FaceDetectionResult(IntPtr rgb_output, IntPtr usetData);

        [DllImport(Libraries.FaceDetection, EntryPoint = "face_detection_create")]
        internal static extern AifwCoreResult Create(out IntPtr handle);

        [DllImport(Libraries.FaceDetection, EntryPoint = "face_detection_init")]
        internal static extern AifwCoreResult Init(IntPtr handle, FaceDetectionType type);

        /// <summary>
        /// output_box receives nb_output NativeBoxData records, which matches the
        /// pointer-plus-count signature of DeleteNativeBoxData.
        /// </summary>
        [DllImport(Libraries.FaceDetection, EntryPoint = "face_detection_run")]
        internal static extern AifwCoreResult Run(IntPtr handle, IntPtr input_rgb, out IntPtr output_box, out int nb_output);

        [DllImport(Libraries.FaceDetection, EntryPoint = "face_detection_deinit")]
        internal static extern AifwCoreResult Deinit(IntPtr handle);

        [DllImport(Libraries.FaceDetection, EntryPoint = "face_detection_destroy")]
        internal static extern AifwCoreResult Destroy(IntPtr handle);
    }

    #endregion FaceDetection

    #region Common

    internal static class NativeCommon
    {
        /// <summary>
        /// Takes the pointer and the count that a run call produced.
        /// </summary>
        [DllImport(Libraries.Common, EntryPoint = "aifw_core_delete_rgbdata")]
        internal static extern AifwCoreResult DeleteNativeRgbData(IntPtr native_rgbdata, int nb_native_rgbdata);

        [DllImport(Libraries.Common, EntryPoint = "aifw_core_delete_boxdata")]
        internal static extern AifwCoreResult DeleteNativeBoxData(IntPtr native_boxdata, int nb_native_boxdata);
    }
    #endregion Common
}
