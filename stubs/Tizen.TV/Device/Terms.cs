// Stand-in for Tizen.TV.Device.Terms, the TV's store of the terms and disclaimers the user agreed to. The
// agreements are the device's data, <TvRoot>/device/terms/agreements: one "item=value" a line (1: agreed,
// 0: not); an item that is not there is not agreed, and without the file nothing is.
using System;
using System.IO;
using System.Linq;
using Tizen.Applications;

namespace Tizen.TV.Device.Terms
{
    public class Terms
    {
        private static readonly Terms instance = new Terms();

        public static Terms GetInstance() => instance;

        /// <summary>Sets the agreement of the disclaimer item (1 agreed, 0 not); answers 0.</summary>
        public int GetDisclaimerItemAgreement(string item, ref int agreement)
        {
            if (string.IsNullOrEmpty(item))
                throw new ArgumentException("Invalid parameter: item is empty");
            string path = Path.Combine(AppHost.DeviceRoot, "terms", "agreements");
            string line = File.Exists(path) ? File.ReadAllLines(path).FirstOrDefault(l => l.Split('=')[0].Trim() == item) : null;
            agreement = line != null && int.TryParse(line.Substring(line.IndexOf('=') + 1).Trim(), out int value) ? value : 0;
            return 0;
        }
    }
}
