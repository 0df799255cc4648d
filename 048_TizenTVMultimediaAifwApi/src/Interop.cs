/*
 * Declares platform-invoke bindings into three native libraries, one per feature, each driven
 * through an opaque IntPtr handle. A feature is used in the order create, init, run or start, then
 * deinit and destroy, and each call returns an AifwApiResult code. The enhancer and pastiche
 * generator run file to file. AI coaching instead reports through registered callbacks and a
 * native activity array. Its size functions give native struct sizes so managed code can walk that
 * memory. The enhancer and pastiche Destroy calls take the handle by out, while AI coaching's
 * takes it by value.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Multimedia.Aifw.Api;

/// <summary>
/// The TV's AI framework API libraries, one per feature.
/// </summary>
internal static class Interop
{
    /// <summary>
    /// These are absolute paths, so the loader opens these exact files rather than searching by
    /// library name.
    /// </summary>
    internal static class Libraries
    {
        public const string PictureEnhancer = "/usr/lib/libaifw_api_vision_picture_enhancer.so";
        public const string AiCoaching = "/usr/lib/libaifw_api_vision_ai_coaching.so";
        public const string PasticheGenerator = "/usr/lib/libaifw_api_vision_pastiche_generator.so";
    }

    internal static class NativePictureEnhancer
    {
        /// <summary>
        /// The native side writes the new handle into the out argument. The handle is only usable
        /// if the result reports success.
        /// </summary>
        [DllImport(Libraries.PictureEnhancer, EntryPoint = "picture_enhancer_create")]
        internal static extern AifwApiResult Create(out IntPtr handle);

        [DllImport(Libraries.PictureEnhancer, EntryPoint = "picture_enhancer_init")]
        internal static extern AifwApiResult Init(IntPtr handle, PictureEnhancerType type);

        [DllImport(Libraries.PictureEnhancer, EntryPoint = "picture_enhancer_run_file")]
        internal static extern AifwApiResult RunFile(IntPtr handle, string src_file, string dest_file);

        [DllImport(Libraries.PictureEnhancer, EntryPoint = "picture_enhancer_deinit")]
        internal static extern AifwApiResult Deinit(IntPtr handle);

        /// <summary>
        /// Frees the enhancer and sets the handle to zero.
        /// </summary>
        [DllImport(Libraries.PictureEnhancer, EntryPoint = "picture_enhancer_destroy")]
        internal static extern AifwApiResult Destroy(out IntPtr handle);
    }

    internal static class NativePasticheGenerator
    {
        [DllImport(Libraries.PasticheGenerator, EntryPoint = "pastiche_generator_create")]
        internal static extern AifwApiResult Create(out IntPtr handle);

        [DllImport(Libraries.PasticheGenerator, EntryPoint = "pastiche_generator_init")]
        internal static extern AifwApiResult Init(IntPtr handle, PasticheGeneratorEngine engine, PasticheGeneratorTargetStyle style);

        [DllImport(Libraries.PasticheGenerator, EntryPoint = "pastiche_generator_run")]
        internal static extern AifwApiResult Run(IntPtr handle, string input_file, string output_file);

        [DllImport(Libraries.PasticheGenerator, EntryPoint = "pastiche_generator_run_with_resize")]
        internal static extern AifwApiResult Run(IntPtr handle, string input_file, string output_file, int dst_width, int dst_height);

        [DllImport(Libraries.PasticheGenerator, EntryPoint = "pastiche_generator_deinit")]
        internal static extern AifwApiResult Deinit(IntPtr handle);

        /// <summary>
        /// Takes the handle by out, like the enhancer's Destroy, so the native side can overwrite
        /// the caller's copy.
        /// </summary>
        [DllImport(Libraries.PasticheGenerator, EntryPoint = "pastiche_generator_destroy")]
        internal static extern AifwApiResult Destroy(out IntPtr handle);
    }

    internal static class NativeAiCoaching
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate int OutputCallback(IntPtr output, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate int ErrorCallback(AiCoachingErrorType error, IntPtr user_data);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate int EventCallback(AiCoachingEventType event_type, IntPtr user_data);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_create")]
        internal static extern AifwApiResult Create(out IntPtr handle);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_is_supported")]
        internal static extern bool IsSupported();

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_set_output_callback")]
        internal static extern AifwApiResult SetOutputCallback(IntPtr handle, OutputCallback callback, IntPtr user_data);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_set_error_callback")]
        internal static extern AifwApiResult SetErrorCallback(IntPtr handle, ErrorCallback callback, IntPtr user_data);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_set_event_callback")]
        internal static extern AifwApiResult SetEventCallback(IntPtr handle, EventCallback callback, IntPtr user_data);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_set_scaler_for_capture")]
        internal static extern AifwApiResult SetScalerForCapture(IntPtr handle, AiCoachingScalerType scaler_type);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_set_capture_resource_id")]
        internal static extern AifwApiResult SetCaptureResourceId(IntPtr handle, int resource_id);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_init")]
        internal static extern AifwApiResult Init(IntPtr handle);

        /// <summary>
        /// activity_list points to count native activity structs, back to back.
        /// </summary>
        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_get_activity_list")]
        internal static extern AifwApiResult GetActivityList(IntPtr handle, out IntPtr activity_list, out int count);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_start")]
        internal static extern AifwApiResult Start(IntPtr handle, string activity_name);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_start_user_position_check")]
        internal static extern AifwApiResult StartUserPositionCheck(IntPtr handle, AiCoachingDetectionArea detection_area, int checking_duration_msec);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_stop_user_position_check")]
        internal static extern AifwApiResult StopUserPositionCheck(IntPtr handle);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_stop")]
        internal static extern AifwApiResult Stop(IntPtr handle);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_deinit")]
        internal static extern AifwApiResult Deinit(IntPtr handle);

        [DllImport(Libraries.AiCoaching, EntryPoint = "ai_coaching_destroy")]
        internal static extern AifwApiResult Destroy(IntPtr handle);

        [DllImport(Libraries.AiCoaching, EntryPoint = "get_size_of_ai_coaching_activity_s")]
        internal static extern int GetSizeOfAiCoachingActivityS();

        [DllImport(Libraries.AiCoaching, EntryPoint = "get_size_of_ai_coaching_output_s")]
        internal static extern int GetSizeOfAiCoachingOutputS();
    }
}
