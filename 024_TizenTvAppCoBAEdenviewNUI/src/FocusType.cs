/*
 * Declares seven focus categories, Launcher through Content plus None, which take implicit values
 * zero to six in declared order.
 */
using System.Runtime.CompilerServices;

using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public enum FocusType
    {
        Launcher,
        Accelerator,
        LauncherMenu,
        AcceleratorMenu,
        Popup,
        Content,
        None
    }
}
