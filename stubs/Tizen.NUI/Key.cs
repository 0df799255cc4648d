// Stand-in for Tizen.NUI.Key: a key event as the window hands it on (the host's "key" command makes a
// press and a release of one key).
namespace Tizen.NUI
{
    public class Key
    {
        public enum StateType
        {
            Down,
            Up,
            Unknown,
        }

        public Key()
        {
        }

        public string KeyPressedName { get; set; } = "";
        /// <summary>The input device the key came from (the remote control's name).</summary>
        public string DeviceName { get; set; } = "";
        public string LogicalKey { get; set; } = "";
        public string KeyPressed { get; set; } = "";
        public int KeyCode { get; set; }
        public int KeyModifier { get; set; }
        public uint Time { get; set; }
        public StateType State { get; set; } = StateType.Unknown;

        public bool IsCtrlModifier() => (KeyModifier & 2) != 0;

        public override string ToString() => KeyPressedName + " " + State;
    }
}
