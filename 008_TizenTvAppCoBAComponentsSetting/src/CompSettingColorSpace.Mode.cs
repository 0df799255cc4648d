/*
 * Reads the colour space from avoc's per-input store, inside a deadlock check scope that covers
 * the whole call including the fallback.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;
using LibavocEnum = Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed partial class CompSettingColorSpace
    {
        /// <summary>
        /// The colour space that avoc holds for the current input; Auto when it cannot be read.
        /// </summary>
        private ColorSpaceMode CurrentColorSpace()
        {
            using (new CheckDeadlock("CurrentColorSpace AvocGetColorSpace"))
            {
                try
                {
                    // AvocSaveTypeInput selects the value stored for the input; the int is cast
                    // without checking, so any value avoc returns becomes a ColorSpaceMode.
                    if (Avocd.AvocGetColorSpace(out int space, LibavocEnum.AvocSaveTypee.AvocSaveTypeInput) == LibavocEnum.AvocErrTypee.AvocErr_Ok)
                    {
                        return (ColorSpaceMode)space;
                    }
                    FSLogger.Error("AvocGetColorSpace is failed");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                // Also the result when the call throws.
                return ColorSpaceMode.Auto;
            }
        }
    }
}
