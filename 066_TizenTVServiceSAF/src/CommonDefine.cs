/*
 * Holds fixed background dimensions, 1920 by 1080, as shared static fields.
 */
namespace Tizen.TV.Service.SAF
{
    public static class CommonDefine
    {
        public static readonly int BG_W = 1920;
        public static readonly int BG_H = 1080;
    }
}
