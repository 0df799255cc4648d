namespace Tizen.TV.Security.DrmDecrypt
{
    namespace Broadcom
    {
    }
}
