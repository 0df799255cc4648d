namespace Tizen.TV.Security.Privilege
{
    /// <summary>
    /// The codes of CynaraInitialize and CynaraCheck as enums, under the names their callers use.
    /// </summary>
    public enum CynaraErrorCode
    {
        Success = 0,
        CYNARA_API_SUCCESS = Success,
        CYNARA_API_ACCESS_ALLOWED = Cynara.CYNARA_API_ACCESS_ALLOWED,
    }

    /// <summary>
    /// The results of CynaraCheck (Cynara.CynaraResult) as an enum.
    /// </summary>
    public enum CynaraResultCode
    {
        Deny = Cynara.CynaraResult.CynaraDeny,
        Allow = Cynara.CynaraResult.CynaraAllow,
    }
}
