/*
 * Holds the fixed layout numbers for the notification center panel, its title bar, badge, icons
 * and return button, plus its timeout in milliseconds.
 */
using Tizen.TV.NUI;

namespace Com.Quavilor.TV.NotificationApp
{
    public static class NotificationCenterData
    {
        public const int NPATCH_OFFSET = 20;
        public const int SIZE_W = 585;
        public const int SIZE_H = 864;
        public const int TITLE_H = 107;
        public const int BODY_H = 928;
        public const int LIST_SCROLL_SHADOW_W = 585;
        public const int LIST_SCROLL_SHADOW_H = 36;

        // IconData 
        public const int ICON_SIZE_W = 107;
        public const int ICON_SIZE_H = 126;

        // Return Btn
        public const int BUTTON_RETURN_SIZE_W = 345;
        public const int BUTTON_RETURN_SIZE_H = 44;

        // Timer
        public const int TIMEOUT_MS = 60 * 1000;    // 60 seconds

        // Title
        public const int TITLE_TEXT_POS_X_WITH_BADGE = 78;
        public const int TITLE_TEXT_POS_X_WITHOUT_BADGE = 43;

        public const int TITLE_BADGE_POS_X = 20;
        public const int TITLE_BADGE_SIZE_W = 54;
        public const int TITLE_BADGE_GAP_WITH_TITLETEXT = 4;

        // Title Shadow
        public const int TITLE_SHADOW_SIZE_H = 15;
    }    
}
