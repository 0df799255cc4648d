/*
 * Element for a DLNA source that tracks the current source state. The constructor starts a
 * current-source monitor, Update forwards the state to the base overload with true, and three
 * content and player application IDs are reported as of interest.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceDlnaElement : CompSourceElementBase
    {
        public CompSourceDlnaElement(Entity entity) : base(entity, true)
        {
            CreateCurrentSourceMonitor(null);
        }

        public override bool Update(CurrentSourceState currentSourceState)
        {
            return Update(currentSourceState, true);
        }

        public override List<string> GetInterestAPPIDs()
        {
            return new List<string> { "com.quavilor.tv.mycontents", "org.tizen.mycontent-photo-player-tv", "org.tizen.mycontent-video-player-tv" };
        }
    }
}
