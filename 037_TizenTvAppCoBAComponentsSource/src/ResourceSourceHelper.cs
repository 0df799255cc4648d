using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public static partial class ResourceSource
    {
    }
}
