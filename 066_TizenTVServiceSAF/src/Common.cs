namespace Tizen.TV.Service.SAF
{
}
