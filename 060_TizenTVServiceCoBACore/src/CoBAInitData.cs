/*
 * Carries the caller's settings into CoBA.Initialize, which reads every field.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class CoBAInitData
    {
        public string packageName;
        public string packageOwnerEmail;
        public string logTag;
        public string fileLogPath;
        public string presentationDllName;
        public string presentationPackageName;
        /// <summary>
        /// Null or empty skips the resource SetPath step in Initialize.
        /// </summary>
        public string resourcePackageName;
        public BPIMain bpiMain;
        public string initialFocusID = null;
        public bool audioFeedback = true;
    }
}
