/*
 * Holds the text of one popup: a detail string, a title, a description and up to three button
 * labels. All six start as empty strings, so they read as null only if a caller assigns null.
 */
using com.quavilor.tv.safLaunchBridge;
using static com.quavilor.tv.safLaunchBridge.CommonDefines;

namespace com.quavilor.tv.safLaunchBridge
{
    public class LaunchBridgeModel
    {
        public LaunchBridgeModel()
        {
            popupDetail = "";
            titleText = "";
            descText = "";
            button1Text = "";
            button2Text = "";
            button3Text = "";
        }

        public string popupDetail { get; set; }
        public string titleText { get; set; }
        public string descText { get; set; }
        public string button1Text { get; set; }
        public string button2Text { get; set; }
        public string button3Text { get; set; }

    }
}
