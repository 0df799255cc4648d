
/*
 * Resource policy values, numbered implicitly from zero.
 */
namespace Tizen.TV.System.RscManCenter
{
    public enum rc_rsc_policy_e
    {
        RC_RSC_POLICY_NORMAL = 0,
        /// <summary>
        /// Implicitly 1.
        /// </summary>
        RC_RSC_POLICY_N_DECODING_MV,
        RC_RSC_POLICY_S_DECODING_MV
    }
}
