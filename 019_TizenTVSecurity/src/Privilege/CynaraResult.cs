namespace Tizen.TV.Security.Privilege
{
    public static partial class Cynara
    {
        /// <summary>
        /// The results of CynaraCheck, under the names its callers use.
        /// </summary>
        public static class CynaraResult
        {
            public const int CynaraDeny = 1;
            public const int CynaraAllow = CYNARA_API_ACCESS_ALLOWED;
            public const int DENY = CynaraDeny;
            public const int ALLOW = CynaraAllow;
        }
    }
}
