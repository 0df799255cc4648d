using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public static partial class ResourceSource
    {
        /// <summary>
        /// The text ids that callers pass to ResourceHelper.Text by name.
        /// </summary>
        public static class KeyMap
        {
            public const string TV_SID_SOURCE_MIX_CASEP_EXTERNAL_DEVICE_WITH = "TV_SID_SOURCE_MIX_CASEP_EXTERNAL_DEVICE_WITH";
        }
    }
}
