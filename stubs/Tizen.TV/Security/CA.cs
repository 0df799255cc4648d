// Stand-in for Tizen.TV.Security.CA, the TV's conditional-access (CA module / operator "TV key") API.
// This device has no CA module: each API getter answers null, as the TV's does when no module is in.
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Security.CA
{
    public static class API
    {
        public static General GetGeneral() => null;

        public static OperatorProfile GetOperatorProfile() => null;

        public static OperatorApplications GetOperatorApplications() => null;

        public static SignalSubscriber GetSignalSubscriber(SignalSubscriber.SignalCallback callback) => null;
    }

    /// <summary>The module's general commands.</summary>
    public class General
    {
        private General()
        {
        }

        /// <summary>Asks the module to release the screen to the TV.</summary>
        public void SendAskRelease()
        {
            throw new InvalidOperationException("no CA module");
        }
    }

    /// <summary>The operator profile the module holds.</summary>
    public class OperatorProfile
    {
        public enum OPLogoType
        {
            Source,
            Guide,
        }

        public class OperatorProfileData
        {
            public int slotId;
            public TvMode tvMode;
        }

        private OperatorProfile()
        {
        }

        public bool GetOperatorLogo(OPLogoType type, out string logoPath, out string operatorName)
        {
            logoPath = null;
            operatorName = null;
            return false;
        }

        public bool GetInstalledOperatorProfiles(out List<OperatorProfileData> profiles)
        {
            profiles = new List<OperatorProfileData>();
            return false;
        }
    }

    /// <summary>The operator's own applications (guide, home, ...).</summary>
    public class OperatorApplications
    {
        public enum OperatorAppType
        {
            Guide,
            Home,
            Popup,
            ChannelList,
        }

        public class Info
        {
            public string applicationURL;
        }

        private OperatorApplications()
        {
        }

        public Info GetApplicationInfo(OperatorAppType type) => new Info();

        public void TryLaunchOperatorApplication(OperatorAppType type)
        {
            throw new InvalidOperationException("no CA module");
        }
    }

    /// <summary>Signals of the module.</summary>
    public class SignalSubscriber
    {
        public enum SignalType
        {
            CHANGED_SOURCE_CHANGED,
            CHANGED_PROFILE,
        }

        public delegate int SignalCallback(SignalType signalType, Profile profile, ushort screenId, SignalData signalData, IntPtr userData);

        private SignalSubscriber()
        {
        }

        public void Subscribe(SignalType signalType, IntPtr userData, Profile profile, ushort screenId)
        {
        }
    }
}
