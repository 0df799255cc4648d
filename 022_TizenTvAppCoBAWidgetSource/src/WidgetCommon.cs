/*
 * Reads the high-contrast and enlarge settings from integer config keys and exposes them as static
 * booleans.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    public class WidgetCommon
    {
        public static bool HighContrastOn
        {
            get
            {
                int intValue = 0;
                // Any nonzero stored value means on, so a stored 2 gives true, and a failed read
                // gives false.
                if (FSConfigAdapter.GetInstance().GetConfigInt(
                        FSConfigAdapter.IntKey.CobaHighContrastOn, out intValue))
                {
                    return (intValue != 0) ? true : false;
                }
                else
                {
                    return false;
                }
            }
        }

        public static bool EnlargeOn
        {
            get
            {
                int intValue = 0;
                // Reads the same way as HighContrastOn, only with the enlarge key.
                if (FSConfigAdapter.GetInstance().GetConfigInt(
                        FSConfigAdapter.IntKey.CobaEnlargeOn, out intValue))
                {
                    return (intValue != 0) ? true : false;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
