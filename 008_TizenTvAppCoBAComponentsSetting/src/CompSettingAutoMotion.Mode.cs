/*
 * Reads the Auto Motion Plus mode from avoc's non-volatile store, inside a deadlock check scope
 * that covers the whole call.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed partial class CompSettingAutoMotion
    {
        /// <summary>
        /// The mode that avoc holds; Off when it cannot be read.
        /// </summary>
        private AutoMotionMode CurrentAutoMotion()
        {
            using (new CheckDeadlock("CurrentAutoMotion AvocGetAutoMotionPlus"))
            {
                try
                {
                    // Zero means success; the raw int is cast to AutoMotionMode without checking,
                    // so an unknown value passes through as it is.
                    if (Avocd.AvocGetAutoMotionPlus(out int motion, AvocSaveTypee.NonVolatile) == 0)
                    {
                        return (AutoMotionMode)motion;
                    }
                    FSLogger.Error("AvocGetAutoMotionPlus is failed");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                // Reached when the result is nonzero or the call throws.
                return AutoMotionMode.Off;
            }
        }
    }
}
