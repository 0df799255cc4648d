/*
 * Initializes DB without directory info, which selects its fallback data path, then obtains the
 * VIVManager instance.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.VIV
{
    public sealed class VIV
    {
        public static void Initiailize(string packageName)
        {
            DB.Initialize(packageName, null);
            VIVManager temp = VIVManager.GetInstance();
        }

        public static void Finish()
        {
        }

    }
}
