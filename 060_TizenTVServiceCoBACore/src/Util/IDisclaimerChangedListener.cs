/*
 * Listener callback for disclaimer changes, passing an untyped argument.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.CoBA.Core.Util
{
    public interface IDisclaimerChangedListener
    {
        void OnDisclaimerChanged(Object arg);
    }
}
