namespace Tizen.TV.Security.DrmDecrypt
{
    namespace Topology
    {
    }
}
