/*
 * Holds one content entry as plain string fields (program, provider, service, title, flags,
 * sequence) with no logic.
 */
namespace com.quavilor.tv.safLaunchBridge
{
    public class TVOD
    {
        public string TCServiceId;
        public string cert_flag;
        public string link_type;
        public string program_id;
        public string provider_id;
        public string sequence;
        public string service_id;
        public string title;
    }
}
