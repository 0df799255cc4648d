using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// A menu item of a quick settings tile: the voice command that selects it is its string id.
    /// </summary>
    public abstract class CompSettingMenuBase : CommonMenuItem
    {
        public abstract string VoiceMenuCommandSid();
    }
}
