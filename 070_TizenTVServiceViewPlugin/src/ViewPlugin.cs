/*
 * Static entry point: Initialize sets up DB with the package name, then obtains the
 * ViewPluginManager singleton so it exists before use.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed class ViewPlugin
    {
        static public void Initialize(string packageName, global::System.Collections.Generic.List<string> appGroups = null)
        {
            DB.Initialize(packageName);
            Singleton<ViewPluginManager>.GetInstance();
        }

        static public void Finish()
        {
        }
    }
}
