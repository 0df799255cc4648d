// Stand-in for Tizen.TV.Network.Speaker: the TV's network (multiroom) speakers (AcmApi). The speakers are <TvRoot>/device/acm/speakers, one a line, tab-separated: id, list
// name, speaker type, selected (2 when the TV plays on it), connection type; their settings are
// <TvRoot>/device/acm/settings ("network_speaker" 1 when the TV can use them, "last_connect_index",
// "multiroom_link_settings" and "cancel_multiroom_link" 1 when allowed).
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;

namespace Tizen.TV.Network.Speaker
{
    public static class AcmApi
    {
        private static readonly DeviceState state = new DeviceState("acm");

        public struct NetSpkListInfo
        {
            public int m_nID;
            public string m_strListName;
            public string m_strSpeakerType;
            public int m_nSelected;
        }

        public static bool FlagEnableNetworkSpeaker() => state.Get("network_speaker") == "1";

        public static NetSpkListInfo[] GetNetSpkListInfo(out int count)
        {
            var list = new List<NetSpkListInfo>();
            foreach (string[] speaker in Speakers())
                list.Add(new NetSpkListInfo { m_nID = int.Parse(speaker[0]), m_strListName = speaker[1], m_strSpeakerType = speaker[2], m_nSelected = int.Parse(speaker[3]) });
            count = list.Count;
            return list.ToArray();
        }

        /// <summary>The speaker's connection type, or -1 for no such speaker.</summary>
        public static int GetSpksConnectionTypeByID(int id)
        {
            foreach (string[] speaker in Speakers())
                if (int.Parse(speaker[0]) == id)
                    return int.Parse(speaker[4]);
            return -1;
        }

        public static int GetLastConnectSatIdx() => state.GetInt("last_connect_index", -1);

        public static bool CanEnterMultiroomLinkSettings() => state.Get("multiroom_link_settings") == "1";

        public static bool CanCancelMultiroomLink() => state.Get("cancel_multiroom_link") == "1";

        private static IEnumerable<string[]> Speakers()
        {
            string path = Path.Combine(AppHost.DeviceRoot, "acm", "speakers");
            if (!File.Exists(path))
                yield break;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split('\t');
                if (fields.Length >= 5 && !line.StartsWith("#"))
                    yield return fields;
            }
        }
    }
}
