/*
 * A ListH that adds a Focused flag set by its users and passes both constructor arguments straight
 * to the base.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class FSListH : ListH
    {
        public bool Focused { get; set; } = false;

        public FSListH(bool AudioFeedbackEnabled, string preset) : base(AudioFeedbackEnabled, preset)
        {
        }

    }
}
