/*
 * Keeps a deprecated, editor-hidden FSPackageManagerAgent as a thin facade over
 * PackageManagerAgent. A single instance is created eagerly in a static field and the constructor
 * is private, so GetInstance is the only way to get one. Finish, Remove and both Path overloads
 * hold no state of their own and forward their arguments and results to
 * PackageManagerAgent.GetInstance().
 */
using System;
using System.ComponentModel;

namespace Tizen.TV.Service.CoBA.Common
{
    [Obsolete("FSPackageManagerAgent is deprecated, please use PackageManagerAgent(Tizen.TV.Service.CoBA.Common) instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FSPackageManagerAgent
    {
        [Obsolete("GetInstance of FSPackageManagerAgent is deprecated, please use GetInstance of PackageManagerAgent(Tizen.TV.Service.CoBA.Common) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static FSPackageManagerAgent GetInstance()
        {
            return instance;
        }

        [Obsolete("Finish of FSPackageManagerAgent is deprecated, please use Finish of PackageManagerAgent(Tizen.TV.Service.CoBA.Common) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Finish()
        {
            PackageManagerAgent.GetInstance().Finish();
        }

        [Obsolete("Remove of FSPackageManagerAgent is deprecated, please use Remove of PackageManagerAgent(Tizen.TV.Service.CoBA.Common) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Remove(string packageId)
        {
            PackageManagerAgent.GetInstance().Remove(packageId);
        }

        [Obsolete("Path of FSPackageManagerAgent is deprecated, please use Path of PackageManagerAgent(Tizen.TV.Service.CoBA.Common) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Path(string packageId)
        {
            return PackageManagerAgent.GetInstance().Path(packageId);
        }

        [Obsolete("Path of FSPackageManagerAgent is deprecated, please use Path of PackageManagerAgent(Tizen.TV.Service.CoBA.Common) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Path(string packageId, ref bool privilege)
        {
            // privilege is passed by ref straight through, so whatever PackageManagerAgent writes
            // to it reaches the caller.
            return PackageManagerAgent.GetInstance().Path(packageId, ref privilege);
        }

        /// <summary>
        /// Initialized with the class and never reassigned, so GetInstance never returns null.
        /// </summary>
        static private FSPackageManagerAgent instance = new FSPackageManagerAgent();

        private FSPackageManagerAgent()
        {
        }
        ~FSPackageManagerAgent()
        {
        }
    }
}
