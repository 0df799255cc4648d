namespace Tizen.TV.Security.DrmDecrypt
{
    namespace Mstar
    {
    }
}
