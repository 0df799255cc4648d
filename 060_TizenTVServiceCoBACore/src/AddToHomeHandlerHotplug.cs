using T = Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// state Initial ==(I)=> Detected --(DS)--> Detecting
    ///  !!!!If detected successfully, A event can be received to AddToHome......
    /// </summary>
    partial class AddToHomeHandler
    {
    }
}
