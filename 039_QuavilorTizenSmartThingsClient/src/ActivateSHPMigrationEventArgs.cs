using System;

namespace Quavilor.Tizen.SmartThings.Client
{
    /* Migration Event */
    public class ActivateSHPMigrationEventArgs : System.EventArgs
    {
        /// <summary>
        /// Instances come only from inside this library, so callers receive the result through the
        /// event and never build one themselves.
        /// </summary>
        internal ActivateSHPMigrationEventArgs() { }
        /* Activation Result */
        /* true : Success	(false : Fail) */
        public bool Result { get; internal set; }
    }
}
