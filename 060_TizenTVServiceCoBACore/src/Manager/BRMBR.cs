/*
 * Numbers MBR state events from 0 to 4; UNDEFINED and the optical source type are both set to
 * 0x63.
 */
using Source = Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public enum MbrStateEvent
    {
        ADD = 0,
        DELETE,
        MODIFY,
        OPTICAL_ADD,
        OPTICAL_DELETE,
        UNDEFINED = 0x63
    }

    internal enum MbrSourceType
    {
        InvalidSourceType = -5,
        MbrSourceTypeOptical = 0x63
    }
}
