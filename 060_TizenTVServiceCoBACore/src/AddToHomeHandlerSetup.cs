using T = Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.CoBA.Core
{
    partial class AddToHomeHandler
    {
    }
}
