/*
 * Forwards picture-size and screen-geometry requests for one profile and sub-screen over a
 * TVServiceAPIConnection. The constructor stores the profile and sub id in a TVSHandle. Every
 * method then pushes its int result slot, then the profile pair via _AddInterfaceProfiling, then
 * its own arguments, and calls MarshalHelperProxy.Run with a FunctionCode ordinal. Outputs go
 * through pointers to locals and reach the caller's ref parameters only when Run succeeds; a
 * failed Run returns SYSTEM_ERROR.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class VideoControl : TVSDisposable, IVideoControl
    {
        /// <summary>
        /// This field is static, so all VideoControl instances share it, and each constructor
        /// replaces it with the connection it was given.
        /// </summary>
        private static TVServiceAPIConnection tvsConnection = null;
        private string interfaceName = "com.quavilor.IVideoControl";

        /// <summary>
        /// Holds the profile and sub id that every call made by this instance sends.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle();

        internal enum FunctionCode
        {
            /// <summary>
            /// Ordinals are the function ids sent to the service: SetSize is 0, GetSize 1,
            /// SetPictureSize2 25, GetPictureSize2 27 and CheckPictureSize 35. Adding, removing or
            /// moving a member changes the id of every member below it, including the ones this
            /// class uses.
            /// </summary>
            SetSize,
            GetSize,
            SetCropVideo,
            GetCropVideoInfo,
            SetZOrder,
            ExecuteCrossTalkNR,
            ExecuteCrossTalkNRDemo,
            GetCrossTalkNRDemo,
            SetStill,
            GetStill,
            CheckStill,
            SetAspectRatio,
            GetAspectRatio,
            SetZoomOffSet,
            GetZoomOffSet,
            SetDefaultSize,
            GetDefaultSize,
            CheckAspectRatio,
            GetAFD,
            SetAFD,
            GetXWindow,
            GetScreenMode,
            SetScreenMode,
            GetDefaultAspectRatio,
            /// <summary>
            /// This class does not send SetPictureSize (24) or GetPictureSize (26); its
            /// picture-size methods use the two variants listed right after each of them.
            /// </summary>
            SetPictureSize,
            SetPictureSize2,
            GetPictureSize,
            GetPictureSize2,
            ResetPictureSize,
            SetZoomSize,
            GetZoomSize,
            SetZoomPosition,
            GetZoomPosition,
            SetScreenFitOption,
            GetScreenFitOption,
            CheckPictureSize,
            CheckScreenFitOption,
            SetScreenFitPosition,
            GetScreenFitPosition,
            CheckScreenFitPosition,
            CheckPictureSizeSubmenu,
            GetAutoWideOption,
            SetAutoWideOption,
            CheckAutoWideSupported,
            GetPanoramaOption,
            SetPanoramaOption,
            SetXWindow,
            GetAFDGeometryRectSize,
            SetCoarse,
            GetCoarse,
            SetFine,
            GetFine,
            SetAutoAdjustment,
            GetAutoAdjustment,
            SetPCPosition,
            GetPCPosition,
            ResetPCPicture,
            SetTimeShiftPauseStill,
        }

        /// <summary>
        /// VideoControl should support dependent multi profiling interface
        /// </summary>
        /// <param name="profileId"></param>
        /// <param name="subId"></param>
        internal VideoControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            // tvsHandle is private and set only here, so the profile pair is fixed for the
            // object's lifetime, and a different profile or sub id needs another instance.
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
        }

        /// <summary>
        /// Pushes the profile before the sub id and widens the ushort sub id to int. The pair
        /// therefore sits between the result slot and each method's own arguments.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        /// <summary>
        /// Sets and saves the new size
        /// The size is saved per channel and input source.
        /// </summary>
        /// <param name="pictureSize">Picture size</param>
        /// <param name="save">if true, save, if false, only adjust</param>
        /// <returns></returns>
        public unsafe int SetPictureSize(PictureSizeType pictureSize, bool save = true)
        {
            int rtn = (int)ErrorCode.SYSTEM_ERROR;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            // Called after the result slot and before the arguments, as in every method here;
            // moving the call changes the order of what is pushed.
            _AddInterfaceProfiling(helper);
            helper.PushIn(pictureSize);
            helper.PushIn(save);
            // Sends SetPictureSize2 (25), not SetPictureSize (24). For example,
            // SetPictureSize(P16x9) pushes the result slot, profileId, subId as int, P16x9, and
            // then true.
            if (false == helper.Run(tvsConnection, interfaceName, nameof(SetPictureSize), (int)FunctionCode.SetPictureSize2))
            {
                Logger.Error($"Fail: Run(pictureSize={pictureSize}, save={save}) rtn={rtn}");
                return (int)ErrorCode.SYSTEM_ERROR;
            }

            Logger.Debug($"Run(pictureSize={pictureSize}, save={save}) returned: rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Gets the current picture size
        /// </summary>
        /// <param name="pictureSize">Picture size</param>
        /// <returns></returns>
        public unsafe int GetPictureSize(ref PictureSizeType pictureSize)
        {
            int rtn = (int)ErrorCode.SYSTEM_ERROR;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            // P16x9 is only an initial value; it reaches the caller only if Run succeeds.
            PictureSizeType outPictureSize = PictureSizeType.P16x9;
            helper.PushOut(new ValueWrapper(&outPictureSize, outPictureSize.GetType()));

            // Sends GetPictureSize2 (27), not GetPictureSize (26).
            if (false == helper.Run(tvsConnection, interfaceName, nameof(GetPictureSize), (int)FunctionCode.GetPictureSize2))
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return (int)ErrorCode.SYSTEM_ERROR;
            }

            pictureSize = outPictureSize;
            Logger.Debug($"Run() returned: pictureSize={pictureSize}, rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Get whether changing to the input picture size is possible or not
        /// </summary>
        /// <param name="pictureSize">Picture size</param>
        /// <param name="result">A returned value</param>
        /// <returns></returns>
        public unsafe int CheckPictureSize(PictureSizeType pictureSize, ref bool result)
        {
            int rtn = (int)ErrorCode.SYSTEM_ERROR;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);

            // The queried size is pushed as an input ahead of the bool output slot, following the
            // method's parameter order.
            helper.PushIn(pictureSize);
            // Defaults to false, and result is changed only after a successful Run.
            bool outResult = false;
            helper.PushOut(new ValueWrapper(&outResult, outResult.GetType()));

            if (false == helper.Run(tvsConnection, interfaceName, nameof(CheckPictureSize), (int)FunctionCode.CheckPictureSize))
            {
                Logger.Error($"Fail: Run(pictureSize={pictureSize}) rtn={rtn}");
                return (int)ErrorCode.SYSTEM_ERROR;
            }

            result = outResult;
            Logger.Debug($"Run(pictureSize={pictureSize}) returned: result={result}, rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Sets screen size
        /// </summary>
        /// <param name="x">[in] Specifies the x-coordinate of the screen postion</param>
        /// <param name="y">[in] Specifies the y-coordinate of the screen postion</param>
        /// <param name="h">[in] Specifies a height of the window size</param>
        /// <param name="w">[in] Specifies a width of the window size</param>
        /// <returns></returns>
        public unsafe int SetSize(int x, int y, int h, int w)
        {
            int rtn = (int)ErrorCode.SYSTEM_ERROR;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(x);
            helper.PushIn(y);
            // Height is pushed before width, following this method's (x, y, h, w) parameter order;
            // GetSize returns its values in the same x, y, h, w order.
            helper.PushIn(h);
            helper.PushIn(w);
            if (false == helper.Run(tvsConnection, interfaceName, nameof(SetSize), (int)FunctionCode.SetSize))
            {
                Logger.Error($"Fail: Run(x={x}, y={y}, h={h}, w={w}) rtn={rtn}");
                return (int)ErrorCode.SYSTEM_ERROR;
            }

            Logger.Debug($"Run(x={x}, y={y}, h={h}, w={w}) returned: rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Gets position and size of screen
        /// </summary>
        /// <param name="x">[out] Returns the x-coordinate of the screen postion</param>
        /// <param name="y">[out] Returns the y-coordinate of the screen postion</param>
        /// <param name="h">[out] Returns the height of the window size</param>
        /// <param name="w">[out] Returns the width of the window size</param>
        /// <returns></returns>
        public unsafe int GetSize(ref int x, ref int y, ref int h, ref int w)
        {
            int rtn = (int)ErrorCode.SYSTEM_ERROR;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);

            // Zero placeholders; the caller's x, y, h and w stay untouched if Run fails.
            int outX = 0;
            int outY = 0;
            int outH = 0;
            int outW = 0;

            helper.PushOut(new ValueWrapper(&outX, outX.GetType()));
            helper.PushOut(new ValueWrapper(&outY, outY.GetType()));
            helper.PushOut(new ValueWrapper(&outH, outH.GetType()));
            helper.PushOut(new ValueWrapper(&outW, outW.GetType()));
            if (false == helper.Run(tvsConnection, interfaceName, nameof(GetSize), (int)FunctionCode.GetSize))
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return (int)ErrorCode.SYSTEM_ERROR;
            }

            // ValueWrapper needs raw pointers, and ref parameters can't give one without pinning,
            // so the values pass through locals and are copied back here.
            x = outX;
            y = outY;
            h = outH;
            w = outW;
            Logger.Debug($"Run() returned: rtn={rtn}, (x,y)=({x},{y}, (w,h)=({w},{h})");
            return rtn;
        }
    }
}
