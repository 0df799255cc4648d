/*
 * Element that holds no state; Update sets UIJson to the speaker list data from
 * ResourceSoundOutput.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SpeakerListElement  : Element
    {
        public SpeakerListElement(Entity parent) : base(parent) {} 

        public override void Update()
        {
            UIJson = ResourceSoundOutput.SpeakerListData();
        }
    }
}
