/*
 * Holds the launcher's static GUI settings and a small badge view. GUIDef caches device flags on
 * first read, derives layout sizes from the window unit size, builds resource paths from a
 * settable root prefix, and scales font sizes when the enlarge flag is on. GetPaddingInfo loads
 * scale ratios and paddings from a JSON file chosen by the wall flag; until it runs, the ratios
 * stay at 100 (1.0) and the spacing getters return built-in fallbacks. Several ratio and rotation
 * getters write their first computed value to Vdb through SetCustomKey. RES_PREFIX must be set
 * before paths are read, because the lazily cached background paths keep the prefix that was
 * current at their first read. BadgeLabel draws a number as one image per digit, centered over a
 * background image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.Multimedia;
using Tizen.TV.NUI;

using Tizen.TV.UIFW.UIConfig;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Edenview.NUI {
    /// <summary>
    /// Static-only holder: every member is static, so all callers share one set of flags, caches
    /// and ratios for the whole process.
    /// </summary>
    public class GUIDef {
		/// <summary>
		/// Null means the wall flag has not been read yet; the first THE_WALL_FLAG read stores
		/// FSSystemProperty.IsTheWall here and every later read reuses that value.
		/// </summary>
		private static bool? the_wall_flag = null;
        /// <summary>
        /// Same lazy pattern as the wall flag, but the value comes from whether a marker file
        /// exists.
        /// </summary>
        private static bool? show_image_size = null;
        public static bool THE_WALL_FLAG
        {
            get
            {
                if(the_wall_flag == null)
                {
                    the_wall_flag = FSSystemProperty.IsTheWall;
                }

                return (bool)the_wall_flag;
            }
        }

        public static bool SHOW_IMAGE_SIZE_FLAG
        {
            get
            {
                if (show_image_size == null)
                {
                    // The file check runs only once, so creating or deleting the marker file later
                    // changes nothing while the process runs.
                    show_image_size = File.Exists("/home/owner/share/showimagesize");
                }
                return (bool)show_image_size;
            }
        }

        /// <summary>
        /// Always equal to THE_WALL_FLAG.
        /// </summary>
        public static bool BRIGHT_BACKGROUND => THE_WALL_FLAG ? true : false; //D2472: Icube1D: extended WALL_FLAG for EDEN.

        /// <summary>
        /// A negative value is the "not cached yet" sentinel for the ratio getters below; any
        /// negative value, not only -1, triggers a recompute.
        /// </summary>
        private static float ratio_launcher = -1;
        private static float ratio_accelerator = -1;
        /// <summary>
        /// Rotation uses the same sentinel; the getter turns it into 0 on first use.
        /// </summary>
        private static int rotation = -1;

        public static bool IS_THEME_MODE
        {
            get;
            set;
        } = false;

        public static Color THEME_COLOR
        {
            get;
            set;
        } = null;

        /// <summary>
        /// Filled on the first WINDOW_WIDTH or WINDOW_HEIGHT read from Window.Instance and never
        /// refreshed afterwards, so later window size changes are not picked up.
        /// </summary>
        private static UnitSize window_size = null;

        public static float SCALE_RATIO
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// On wall devices this returns LAUNCHER_RATIO on every read, skipping both the cache and
        /// Vdb, so the setter has no effect there. Elsewhere the first read caches LAUNCHER_RATIO
        /// and writes it to Vdb once. For example, launcher_ratio 80 from JSON caches 0.8. A read
        /// before GetPaddingInfo caches 1.0 (100/100), and that value stays even after the JSON
        /// loads.
        /// </summary>
        public static float SCALE_RATIO_FOR_LAUNCHER
        {
            get
            {
                if (THE_WALL_FLAG)
                {
                    return LAUNCHER_RATIO;
                }// Vdb Get
                if(ratio_launcher < 0) //ratio = -1(기본값). 평소에는 항상 -1. "외부"에서 Get 요청하는 초기 시점에 저장(cache).
                {
                    ratio_launcher = LAUNCHER_RATIO;

                    // A negative ratio from the JSON is replaced by 1.0 before it is cached and
                    // stored.
                    if(ratio_launcher < 0)
                    {
                        ratio_launcher = 1.0f;
                    }

                    // SetCustomKey에 0이 들어가면 PrivDb.SetValue 에서 에러발생.
                    Singleton<Vdb>.GetInstance().SetCustomKey("scale_ratio_launcher", ratio_launcher);
                }
                return ratio_launcher;
            }

            // The value is stored as-is. Assigning a negative value makes the next non-wall read
            // recompute the ratio from LAUNCHER_RATIO and write it to Vdb again.
            set
            {
                ratio_launcher = value;
            }
        }

        /// <summary>
        /// On wall devices the ratio follows STYLE_ONLY_PREVIEW on every read (preview_only_ratio
        /// or preview_ratio). Other devices ignore that flag, cache ACCELERATOR_RATIO on first read
        /// and store it under "scale_ratio".
        /// </summary>
        public static float SCALE_RATIO_FOR_ACCELERATOR
        {
            get
            {
                if (THE_WALL_FLAG)
                {
                    return STYLE_ONLY_PREVIEW ? ACCELERATOR_ONLY_RATIO : ACCELERATOR_RATIO;//덱스 모드에 따라 비율이 달라질 수 있다.
                }// Vdb Get
                if (ratio_accelerator < 0) //ratio = -1(기본값). 평소에는 항상 -1. "외부"에서 Get 요청하는 초기 시점에 저장(cache).
                {
                    ratio_accelerator = ACCELERATOR_RATIO;

                    if (ratio_accelerator < 0)
                    {
                        ratio_accelerator = 1.0f;
                    }

                    // SetCustomKey에 0이 들어가면 PrivDb.SetValue 에서 에러발생.
                    Singleton<Vdb>.GetInstance().SetCustomKey("scale_ratio", ratio_accelerator);
                }
                return ratio_accelerator;
            }

            // Works like the launcher setter: a negative value re-arms the compute-and-store path
            // in the getter.
            set
            {
                ratio_accelerator = value;
            }
        }

        /// <summary>
        /// Wall devices always get 0. Elsewhere the first read with the negative sentinel settles
        /// on 0 and writes it to Vdb once.
        /// </summary>
        public static int ROTATION
        {
            get
            {
                if (THE_WALL_FLAG) {
                    return 0; // D2472: Icube1D. 월시스템에서는 회전을 시키지 않는다. 
                }
                if (rotation < 0)
                {
                    rotation = 0;       //기본값으로 회전하지 않음을 선언
                    Singleton<Vdb>.GetInstance().SetCustomKey("rotation", rotation);   //Vdb에 저장
                }
                return rotation;
            }

            // Values above 3 collapse to 0, so 0 to 3 pass through. For example, 5 becomes 0 and 2
            // stays 2. A negative value is kept, and the next non-wall read turns it into 0 and
            // writes it to Vdb again.
            set
            {
                rotation = value;
                if (rotation > 3) //3이 초과되면 회전을 하지 않는 것으로 설정.
                {
                    rotation = 0;
                }
            }
        }

        /// <summary>
        /// Re-reads the config on every call. Returns true when the running package is the
        /// configured accelerator app or one fixed package id.
        /// </summary>
        public static bool FIRSTSCREEN_APP
        {
            get
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ACCELERATOR_APP, out string accelerator_app);
                return (FSLogger.PackageName() == accelerator_app || FSLogger.PackageName() == "com.quavilor.tv.hotel.daldatra") ? true : false;
            }
        }

        public static string APP_TITLE { get; set; }
        /// <summary>
        /// The virtual screen name changes with STYLE_ONLY_PREVIEW, so that flag must be set before
        /// the window is laid out with this value.
        /// </summary>
        public static string WINDOW_VIRTUAL_SCREEN => STYLE_ONLY_PREVIEW ? "Bottom_Center_60" : "Eden";  //Dex만 사용하는 모드에서는 하단 형상 호출

        public static string WALL_MODE { get; set; }

        /// <summary>
        /// Width and height share window_size, so whichever is read first fixes both values.
        /// </summary>
        public static int WINDOW_WIDTH
        {
            get
            {
                if (window_size == null)
                {
                    window_size = Tizen.TV.FLUX.TVWindow.GetWindowUnitSize(Window.Instance);
                }

                return window_size.Width;
            }
        }
        public static int WINDOW_HEIGHT
        {
            get
            {
                if (window_size == null)
                {
                    window_size = Tizen.TV.FLUX.TVWindow.GetWindowUnitSize(Window.Instance);
                }

                return window_size.Height;
            }
        }
        /// <summary>
        /// These aliases all resolve to the cached window width and height.
        /// </summary>
        public static int COMMON_WIDTH => WINDOW_WIDTH;
        public static int WINDOW_UNIT_WIDTH => WINDOW_WIDTH; //1080 같이 기본 단위와 하위 객체 단위가 같고, 그 비율을 scale_factor로 계산하는 경우 필요.
        public static int WINDOW_UNIT_HEIGHT => WINDOW_HEIGHT;
        /// <summary>
        /// The heights and offsets below are fixed numbers. They do not depend on the window size,
        /// the ratios or any flag unless their own expression says so.
        /// </summary>
        public static int COMMON_HEIGHT => 67;  //24년 7월 15일 : 디자인 상하 여백 확인하여 -4 수정
        public static int COMMON_NOCONTENT_HEIGHT => 55;//기기 영상이 겹침 형태로 나타나는 경우 사용. //24년 7월 15일 : 디자인 상하 여백 확인하여 -4 수정
        public static int ACCELERATOR_WIDTH => WINDOW_WIDTH;
        public static int ACCELERATOR_HEIGHT => 42;  // 33(contents height) + 4(내부 패딩) + 4(외부 패딩)   //24년 7월 15일 : 디자인 상하 여백 확인하여 -4 수정
        public static int ACCELERATOR_NO_PREVIEW_HEIGHT => 31;//COMMON_NOCONTENT_HEIGHT + 4(외부 패딩)(그림자 포함 높이는 67. 아이템 포함 55 높이다. 차이는 12픽셀. => 6픽셀 차이로 바뀜)
        public static int MENU_BACKGROUND_HEIGHT => 40;
        public static int PARTIAL_CONTENT_HEIGHT => 12;

        public static int LAUNCHER_WIDTH => WINDOW_WIDTH;         //For unit px
        public static int LAUNCHER_HEIGHT_FOCUSED => 19;        //For unit px
        public static int LAUNCHER_HEIGHT_SELECTED => 15; //23년 12월 28일 : 디자인 변경 57pt->60pt //24년 6월 30일 : 60pt->57pt UX변이 - 파동 메뉴 서포트 작업 //24년 7월 15일 : 디자인 상하 여백 확인하여 -2.5 수정//24년 7월 15일 : -14 -> -13으로 상단 띄우기 완료
        public static int LAUNCHER_BG_TOP_Y => 35;  // 화면 최상단에서 국내 런처용으로 떠 있는 Eden 처음화면 문구 Area 높이
        /// <summary>
        /// Returns -4 while the launcher is moving and 0 otherwise.
        /// </summary>
        public static int LAUNCHER_TOP_Y(bool moveState) => moveState ? -4 : 0;    //23년 12월 28일 : UX변이 : Focus 변경될 때 움직이는 듯한 인상 완화 

        /// <summary>
        /// Resolves ViewController on every read, so the result tracks the current contents-browser
        /// state: 7 when it is shown, otherwise 4.
        /// </summary>
        public static int LAUNCHER_TOP_Y_SELECTED {
            get
            {
                return Singleton.Resolve<ViewController>().ShowContentsBrowser() ? 7 : 4;
            }
        }
        public static int LAUNCHER_TOP_Y_SHOWMENU => -30;
        public static int LAUNCHER_MENU_HEIGHT => 21;//23년 12월 28일 : 디자인 변경 62pt->65pt
        
        public static int LAUNCHER_MENUITEM_WIDTH => 39;  //4월 24일 설계 확인 결과 56프로.//23년 12월 28일 : 디자인 변경 58->62pt
        public static int LAUNCHER_MENUITEM_HEIGHT => 9;
        public static int LAUNCHER_MENU_TOP_Y => -21;   //23년 12월 28일 : 디자인 변경 59->62pt , 메뉴 높이가 변경되어 위치 변경.
        public static int LAUNCHER_TOP_GAP_FOCUSED => 3;
        public static int LAUNCHER_TOP_GAP_SELECTED => 1;

        /// <summary>
        /// Evaluates to 53.
        /// </summary>
        public static int CONTENTLAYER_HEIGHT  //24년 7월 15일 : 디자인 상하 여백 확인하여 -6 수정
        {
            get {
                return 55 - 2;
            }
        } //아이템 높이보다 크게 주어지면 에러.//24년 7월 15일 : 그림자 고려해서 -4 수정
        /// <summary>
        /// Returns -30 while moving and 0 otherwise.
        /// </summary>
        public static float LAUNCHER_ITEM_Y_NORMAL(bool moveState) => moveState ? -30 : 0;
        /// <summary>
        /// Returns 22 only on wall devices that are not in preview-only style; in every other case
        /// it returns 34.
        /// </summary>
        public static float LAUNCHER_ITEM_Y_UNFOCUSED => (THE_WALL_FLAG && !STYLE_ONLY_PREVIEW) ? 22 : 34;
        public static float LAUNCHER_ITEM_Y_FOCUSED => 38;
        public static float LAUNCHER_ITEM_Y_SELECTED => 26;
        public static int FUNCTION_ICON_WIDTH => 238;
        /// <summary>
        /// Preview-only style uses a narrower setting icon (210 instead of 220).
        /// </summary>
        public static int SETTING_ICON_WIDTH => STYLE_ONLY_PREVIEW ? 210 : 220;

        // LIVETV default Channel
        public static int LIVETV_DEFAULT_CH_WIDTH => 225;
        
        //App에 진입 시에는 런처 포커스가 CONTINUE WATCHING 이고 안에 컨텐츠는 프리뷰로 재생
        public static uint VIDEO_PLAY_PREPARE_TIME => 900;
        /// <summary>
        /// Before the first assignment this returns the "&lt;ROOT_NOT_SET&gt;" placeholder, and
        /// every derived path starts with it. The setter also hands the prefix to the view plugin
        /// ResourceManager, so both resolve files under the same root.
        /// </summary>
        public static string RES_PREFIX
        {
            get
            {
                return res_prefix;
            }

            set
            {
                res_prefix = value;
                Tizen.TV.Service.ViewPlugin.Common.ResourceManager.GetInstance().SetResourcePath(res_prefix);
            }
        }
        /// <summary>
        /// Rebuilt on every read, so it follows the current prefix. For example, prefix "P/" gives
        /// "P/Resource/images/".
        /// </summary>
        public static string IMG_FOLDER
        {
            get { return RES_PREFIX + "Resource/images/"; }
        }

        //24.01.02 : 전부 Sky Dark로 변경.
        public static string EDEN_LAUNCHER_BG
        {
            // The path is built once, on the first read, and then cached; a later RES_PREFIX
            // change does not update it. Assigning null through the setter makes the next read
            // rebuild the default path from the current prefix.
            get
            {
                if (eden_launcher_bg == null)
                {
                    eden_launcher_bg = IMG_FOLDER + "eden_bg_02.png";
                }
                return eden_launcher_bg;
            }

            set
            {
                eden_launcher_bg = value;
            }
        }
        public static string EDEN_COMMON_BG
        {
            // Same first-read caching as the launcher background.
            get
            {
                if (eden_common_bg == null)
                {
                    eden_common_bg = IMG_FOLDER + "eden_bg_01.png";
                }
                return eden_common_bg;
            }

            set
            {
                eden_common_bg = value;
            }
        }

        public static string EDEN_COMMON_BG_NOPREVIEW
        {
            // Same first-read caching as the launcher background.
            get
            {
                if (eden_common_bg_nopreview == null)
                {
                    eden_common_bg_nopreview = IMG_FOLDER + "eden_bg_01_nopreview.png";
                }
                return eden_common_bg_nopreview;
            }

            set
            {
                eden_common_bg_nopreview = value;
            }
        }

        /// <summary>
        /// The image paths from here on are recomputed on every read, so prefix and high-contrast
        /// changes apply at once.
        /// </summary>
        public static string EDEN_ACCELERATOR_BG_SHADOW => IMG_FOLDER + "eden_bg_shadow.png";

        public static string EDEN_LAUNCHER_SCROLL_SHADOW => IMG_FOLDER + "eden_launcher_scrollshadow_n.png";


        /// <summary>
        /// In high-contrast mode this returns an absolute system icon path that ignores RES_PREFIX.
        /// </summary>
        public static string ACCELERATOR_TILE_INDICATOR_ARROW_OLD => HIGHCONTRAST_ON ? "/usr/share/resources/image/icon/r_icon_arrow_b/r_icon_xs_arrow_t_b.png"
                                                                                     : IMG_FOLDER + "eden_launcher_arrow_up.png";
        public static string ACCELERATOR_TILE_INDICATOR_ARROW => Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("PRINCIPLE", "FLUX/i_icon_arrow_s");
        public static string IMG_LEFT_ARROW => "/usr/share/resources/image/icon/r_icon_arrow/r_icon_xs_arrow_l.png";
        public static string IMG_RIGHT_ARROW => "/usr/share/resources/image/icon/r_icon_arrow/r_icon_xs_arrow_r.png";
        public static string IMG_LEFT_ARROW_HIGHCONTRAST => "/usr/share/resources/image/icon/r_icon_arrow_b/r_icon_xs_arrow_l_b.png";
        public static string IMG_RIGHT_ARROW_HIGHCONTRAST => "/usr/share/resources/image/icon/r_icon_arrow_b/r_icon_xs_arrow_r_b.png";
        public static string IMG_LAU6 => IMG_FOLDER + "lau6.jpg";

        public static string IMG_EDEN_BTN_OPTION_N => IMG_FOLDER + "eden_btn_option_n.png";
        public static string IMG_EDEN_BTN_OPTION_F => IMG_FOLDER + "eden_btn_option_f.png";

        public static string EDEN_FUNCTION_ICON_BG_N => IMG_FOLDER + "eden_funtion_icon_bg_n.png";
        public static string EDEN_FUNCTION_ICON_BG_F => IMG_FOLDER + "eden_funtion_icon_bg_f.png";
        public static string EDEN_FUNCTION_ICON_BG_S => IMG_FOLDER + "eden_funtion_icon_bg_s.png";
        
        /// <summary>
        /// Uses the 9x9 dot when high contrast or the wall flag is on, otherwise the 10x10 dot; the
        /// focused variant below follows the same rule.
        /// </summary>
        public static string PAGINATION_N => RES_PREFIX + "Resource/settings/Pagination/" +
            ( (HIGHCONTRAST_ON || THE_WALL_FLAG) ? "c_paganation_small_dot_normal_9x9.png" : "c_paganation_small_dot_normal_10x10.png" );
        public static string PAGINATION_F => RES_PREFIX + "Resource/settings/Pagination/" +
            ( (HIGHCONTRAST_ON || THE_WALL_FLAG) ? "c_pagination_highcontast_small_dot_focus_9x9.png" : "c_paganation_small_dot_focus_10x10.png" );
        public static string PAGINATION_OUT => RES_PREFIX + "Resource/settings/Pagination/c_paganation_small_dot_normal_out_10x10.png";

        public static string LAUNCHER_TILE_LOCK_N => IMG_FOLDER + "eden_launcher_cptile_lock_n.png";
        public static string LAUNCHER_TILE_LOCK_F => IMG_FOLDER + "eden_launcher_cptile_lock_f.png";
        /// <summary>
        /// The number is appended as-is. For example, 3 on a non-Lite device gives
        /// "...eden_i_icon_badge_3.svg", and Tizen Lite gets ".png" instead.
        /// </summary>
        public static string BADGE_ICON(int num) => RES_PREFIX + "Resource/notification/badge/eden_i_icon_badge_" + num.ToString() + (FSSystemProperty.IsTizenLite ? ".png" : ".svg");
        public static string CONTENT_TILE_LOCK => Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_icon_thumbnailinfo_lock");
        /// <summary>
        /// Tizen Lite gets PNG files and other devices get SVG, as in BADGE_ICON.
        /// </summary>
        public static string CONTENT_BUTTON_ARROW_UP => IMG_FOLDER + (FSSystemProperty.IsTizenLite ? "eden_i_icon_arrow_up.png" : "eden_i_icon_arrow_up.svg");
        public static string LAUNCHER_ICON_HAMBURGER => IMG_FOLDER + (FSSystemProperty.IsTizenLite ? "eden_i_icon_ham.png" : "eden_i_icon_ham_n.svg");
        

        public static string IMG_BAD => IMG_FOLDER + "bad.png";
        public static string IMG_TOOLTIP => IMG_FOLDER + "img_ftp_tooltip.png";
        public static string IMG_TOOLTIP_REVERSE => IMG_FOLDER + "img_ftp_tooltip_reverse.png";
        public static string ACCELERATOR_TILE_INFO_ICON => IMG_FOLDER + "content_ic_info.png";
        public static string ACCELERATOR_TILE_INFO_ICON_ARROW => IMG_FOLDER + "content_indi_arrow_up.png";


        public static string THEME_MAPPING_JSON => RES_PREFIX + "Resource/json/theme_mapping.json";

        /// <summary>
        /// Read by several path and color getters each time they run, so toggling it takes effect
        /// on their next read, except for the cached background paths.
        /// </summary>
        public static bool HIGHCONTRAST_ON { get; set; } = false;
        public static bool ADDITEM_SKIP_ON { get; set; } = false;

        /// <summary>
        /// Placeholder prefix returned until RES_PREFIX is assigned.
        /// </summary>
        private static string res_prefix = "<ROOT_NOT_SET>";
        private static string eden_launcher_bg = null;
        private static string eden_common_bg = null;
        private static string eden_common_bg_nopreview = null;

        /// <summary>
        /// Drives FONT_ENLARGE_RATIO, and through it FontSize and every FONT_SIZE_ value.
        /// </summary>
        public static bool ENLARGE_ON { get; set; } = false;
       
        /// <summary>
        /// Ratios are stored as percentages: 100 means 1.0. These defaults stay in place until
        /// GetPaddingInfo reads the JSON.
        /// </summary>
        private static int preview_ratio = 100;
        private static int preview_only_ratio = 100;
        private static int launcher_ratio = 100;

        /// <summary>
        /// Null until GetPaddingInfo loads a padding object; while null, the spacing getters return
        /// their constant fallbacks.
        /// </summary>
        private static PreviewPadding preview_info = null;
        private static LauncherPadding launcher_info = null;

        /// <summary>
        /// Chooses size_wall.json or size_normal.json under RES_PREFIX based on THE_WALL_FLAG, so
        /// the prefix must be set first. Ratio getters that already cached their value are not
        /// refreshed by this call.
        /// </summary>
        public static void GetPaddingInfo()
        {
            string json_path = null;

            if (THE_WALL_FLAG)
            {
                json_path = RES_PREFIX + "Resource/json/size_wall.json";
            }
            else
            {
                json_path = RES_PREFIX + "Resource/json/size_normal.json";
            }

            // When the file is missing, nothing is changed and all defaults stay in effect.
            if (File.Exists(json_path))
            {
                FileInfo fi = new FileInfo(json_path);
                string text = null;

                using (StreamReader reader = fi.OpenText())
                {
                    text = reader.ReadToEnd();
                }

                FSLogger.Debug(text);

                JObject jobj = JObject.Parse(text);

                // Each key is required. JObject.GetValue returns null for a missing key, and the
                // ToObject call then throws, leaving any fields assigned earlier already changed.
                preview_ratio = jobj.GetValue("preview_ratio").ToObject<int>();
                preview_only_ratio = jobj.GetValue("preview_only_ratio").ToObject<int>();
                launcher_ratio = jobj.GetValue("launcher_ratio").ToObject<int>();
                // A JSON null value for the padding object yields a null instance, which the null
                // checks below and the spacing getters' fallbacks handle.
                preview_info = jobj.GetValue("preview_padding").ToObject<PreviewPadding>();
                // Below 100%, each padding is divided by the ratio in integer arithmetic, which
                // truncates. For example, preview_ratio 80 and normal_spacing 10 give 1000/80 =
                // 12. A ratio of 100 or more leaves the values unchanged.
                if(preview_info != null && preview_ratio < 100)
                {
                    preview_info.left_spacing = preview_info.left_spacing * 100 / preview_ratio;
                    preview_info.near_devide = preview_info.near_devide * 100 / preview_ratio;
                    preview_info.normal_spacing = preview_info.normal_spacing * 100 / preview_ratio;
                }
                // Launcher paddings get the same treatment with launcher_ratio. For example, a
                // ratio of 75 turns left_spacing 30 into 3000/75 = 40.
                launcher_info = jobj.GetValue("launcher_padding").ToObject<LauncherPadding>();

                if (launcher_info != null && launcher_ratio < 100)
                {
                    launcher_info.left_spacing = launcher_info.left_spacing * 100 / launcher_ratio;
                    launcher_info.near_devide_left = launcher_info.near_devide_left * 100 / launcher_ratio;
                    launcher_info.near_devide_right = launcher_info.near_devide_right * 100 / launcher_ratio;
                    launcher_info.near_scrollshadow_left = launcher_info.near_scrollshadow_left * 100 / launcher_ratio;
                    launcher_info.near_scrollshadow_right = launcher_info.near_scrollshadow_right * 100 / launcher_ratio;
                    launcher_info.system_spacing = launcher_info.system_spacing * 100 / launcher_ratio;
                    launcher_info.normal_spacing = launcher_info.normal_spacing * 100 / launcher_ratio;
                    launcher_info.near_focused = launcher_info.near_focused * 100 / launcher_ratio;
                }
            }

        }

        /// <summary>
        /// Shape of the "preview_padding" JSON object; ToObject maps keys to these property names,
        /// and any key that is absent leaves its property at 0.
        /// </summary>
        internal class PreviewPadding
        {
            public int left_spacing { get; set; }
            public int near_devide { get; set; }
            public int normal_spacing { get; set; }
        }

        /// <summary>
        /// Shape of the "launcher_padding" JSON object, mapped the same way.
        /// </summary>
        internal class LauncherPadding
        {
            public int left_spacing { get; set; }
            public int near_devide_left { get; set; }
            public int near_devide_right { get; set; }
            public int near_scrollshadow_left { get; set; }
            public int near_scrollshadow_right { get; set; }
            public int system_spacing { get; set; }
            public int normal_spacing { get; set; }
            public int near_focused { get; set; }
        }
      
        /// <summary>
        /// Fallbacks while preview_info is null: item spacing 10, left spacing 40, group spacing
        /// 40.
        /// </summary>
        public static int ACCELERATOR_ITEM_SPACING => preview_info != null ? preview_info.normal_spacing : 10;
        public static int ACCELERATOR_LEFT_SPACING => preview_info != null ? preview_info.left_spacing : 40;
        public static int ACCELERATOR_GROUP_SPACING => preview_info != null ? preview_info.near_devide : 40;        

        /// <summary>
        /// Fallbacks while launcher_info is null: system spacing 10, left spacing 30, item spacing
        /// 2, focus spacing 0.
        /// </summary>
        public static int SYSTEM_ITEM_SPACING => launcher_info != null ? launcher_info.system_spacing : 10;        
        public static int LAUNCHER_LEFT_SPACING => launcher_info != null ? launcher_info.left_spacing : 30;
        public static int LAUNCHER_ITEM_SPACING => launcher_info != null ? launcher_info.normal_spacing : 2;
        public static float LAUNCHER_FOCUS_SPACING => launcher_info != null ? launcher_info.near_focused : 0;

        /// <summary>
        /// Turns the percentages into factors; for example, 80 becomes 0.8.
        /// </summary>
        public static float ACCELERATOR_RATIO => preview_ratio / 100f;
        public static float ACCELERATOR_ONLY_RATIO => preview_only_ratio / 100f;
        public static float LAUNCHER_RATIO => launcher_ratio / 100f;

        public static bool HAMBURGER_ENABLE { get; set; } = true;
        public static bool WINDOW_CONTROL_ENABLE { get; set; } = true;
        /// <summary>
        /// Switches the accelerator ratio on wall devices, the virtual screen name, icon widths and
        /// the unfocused item Y.
        /// </summary>
        public static bool STYLE_ONLY_PREVIEW { get; set; } = false;

        private static bool? tizen_lite_flag = null;
        public static bool SUPPORT_FULLY_FLUX { get; set; } = false;
        /// <summary>
        /// Evaluated once during type initialization, which triggers the Tizen Lite property query:
        /// 2 on Lite, 3 otherwise. tizen_lite_flag is declared above it, so its null initializer
        /// runs first and does not wipe out the value cached here.
        /// </summary>
        public static int PREVIEW_ITEM_CACHE_SIZE = TIZEN_LITE_FLAG ? 2 : 3;
        public static int TIZEN_LITE_ANIMATION_DURATION = 16;
        /// <summary>
        /// Each AlphaFunction is built from two cubic bezier control points. A y value above 1,
        /// such as 1.796, makes the animation overshoot its target before settling.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC = new AlphaFunction(new Vector2(0.348f, 1.796f), new Vector2(0.013f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_BASIC = new AlphaFunction(new Vector2(0.30f, 0.00f), new Vector2(0.00f, 1.00f));
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC_PRINCIPLE = new AlphaFunction(new Vector2(0.21f, 2.00f), new Vector2(0.54f, 1.00f));
        public static readonly AlphaFunction ALPHAFUNCTION_FOCUS_OUT = new AlphaFunction(new Vector2(0.26f, 0.60f), new Vector2(0.00f, 1.15f));
        public static readonly AlphaFunction ALPHAFUNCTION_IN_OUT = new AlphaFunction(new Vector2(0.21f, 1.61f), new Vector2(0.55f, 1.17f));
        public static readonly AlphaFunction ALPHAFUNCTION_BREATH_IN = new AlphaFunction(new Vector2(0.50f, 0.00f), new Vector2(0.70f, 1.00f));
        public static readonly AlphaFunction ALPHAFUNCTION_OUT = new AlphaFunction(new Vector2(0.19f, 1.0f), new Vector2(0.22f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0.00f), new Vector2(0.15f, 1.00f));    //cubic bezier(0.30, 0.00, 0.15, 1.00);
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_OUT = new AlphaFunction(new Vector2(0.15f, 1.00f), new Vector2(0.35f, 1.00f));    //cubic bezier(0.15, 1.0, 0.35, 1.00);
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_ELASTIC = new AlphaFunction(new Vector2(0.21f, 1.50f), new Vector2(0.54f, 1.00f));    //cubic bezier(0.21f, 1.50f, 0.54f, 1);

        public static readonly Vector3 SCALE_NORMAL = new Vector3(1, 1, 1);
        /// <summary>
        /// Shrinks x and y to 95% and leaves z unchanged.
        /// </summary>
        public static readonly Vector3 SCALE_DISAPPEAR = new Vector3(0.95f, 0.95f, 1);
        internal static readonly float EPSINON = 0.00001f;

        /// <summary>
        /// Read lazily once, like the wall flag; PREVIEW_ITEM_CACHE_SIZE has usually forced the
        /// read already.
        /// </summary>
        public static bool TIZEN_LITE_FLAG
        {
            get
            {
                if (tizen_lite_flag == null)
                {
                    tizen_lite_flag = FSSystemProperty.IsTizenLite;
                }
                return (bool)tizen_lite_flag;
            }
        }

        public static float FONT_ENLARGE_RATIO {
            get {
                return ENLARGE_ON ? 1.2f : 1.0f;
            }
        }
        /// <summary>
        /// The result is truncated toward zero. For example, 23 with enlarge on gives 27.6, which
        /// becomes 27; with enlarge off the size is returned unchanged.
        /// </summary>
        public static int FontSize(int size) {
            return (int)(size*FONT_ENLARGE_RATIO);
        }
        /// <summary>
        /// The fixed sizes use the same formula; for example, FONT_SIZE_17 with enlarge on gives
        /// 20.4, which becomes 20.
        /// </summary>
        public static int FONT_SIZE_16 => (int)(16.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_17 => (int)(17.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_18 => (int)(18.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_20 => (int)(20.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_22 => (int)(22.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_23 => (int)(23.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_24 => (int)(24.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_25 => (int)(25.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_26 => (int)(26.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_27 => (int)(27.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_30 => (int)(30.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_31 => (int)(31.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_32 => (int)(32.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_34 => (int)(34.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_35 => (int)(35.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_36 => (int)(36.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_40 => (int)(40.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_46 => (int)(46.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_52 => (int)(52.0f*FONT_ENLARGE_RATIO);
        public static int FONT_SIZE_74 => (int)(74.0f*FONT_ENLARGE_RATIO);


        /// <summary>
        /// In high contrast this returns white; otherwise it returns the color Utility.Hex2Color
        /// builds from 0x111111 with alpha argument 1.
        /// </summary>
        public static Tizen.NUI.Color TEXT_COLOR_AD => HIGHCONTRAST_ON ? Color.White : Utility.Hex2Color(0x111111, 1);

    }

    /// <summary>
    /// Shows a background image with one child image view per digit; each digit image path comes
    /// from a format template.
    /// </summary>
    public class BadgeLabel : EdenImageView
    {
        /// <summary>
        /// Passed to string.Format with the digit as argument {0}, so it needs that placeholder for
        /// each digit image to differ.
        /// </summary>
        private readonly string digitTemplate;
        /// <summary>
        /// Ordered least significant digit first, matching the order SetNumber produces.
        /// </summary>
        private readonly List<EdenImageView> digitViews = new List<EdenImageView>();

        public BadgeLabel(string background, string digitTemplate) : base()
        {
            SetImage(background);
            this.digitTemplate = digitTemplate;
        }

        /// <summary>
        /// Splits the number into digits with mod 10, ones digit first. For example, 125 yields
        /// images for 5, 2 and 1. Zero or a negative number produces no digits, so every digit view
        /// is removed and only the background stays. Existing views are reused and only the
        /// difference in count is added or removed.
        /// </summary>
        public void SetNumber(int number)
        {            
            List<string> images = new List<string>();
            while (number > 0)
            {
                images.Add(string.Format(digitTemplate, number % 10));
                number /= 10;
            }

            SetDigitViewCount(images.Count);
            for (int i = 0; i < images.Count; i++)
            {
                digitViews[i].SetImage(images[i]);
            }
            // Positions are set now from the current natural sizes. Images that are not loaded yet
            // are laid out again when ResourcesLoaded fires.
            RepositionViews();
        }

        /// <summary>
        /// Each digit has a center-left pivot and a center parent origin, so PositionX is its left
        /// edge relative to the badge center. Walking from the ones digit, each view is placed to
        /// the left of the previous one. For three 10-wide digits the total is 30: the ones digit
        /// lands at 5, the tens at -5 and the hundreds at -15, so the number reads left to right,
        /// centered.
        /// </summary>
        private void RepositionViews()
        {            
            var totalWidth = digitViews.Sum(v => v.NaturalSize2D.Width);
            var accumulatedWidth = 0;
            foreach (var view in digitViews)
            {
                accumulatedWidth += view.NaturalSize2D.Width;
                view.PositionX = (totalWidth / 2f) - accumulatedWidth;
            }
        }
        /// <summary>
        /// Disposes the digit children and detaches their handlers before the base view is
        /// disposed.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SetDigitViewCount(0);
            base.Dispose(type);
        }

        /// <summary>
        /// Trims from the end first. Each removed view is unparented, dropped from the list and
        /// unsubscribed before disposal, so a late load event cannot call RepositionViews for it.
        /// </summary>
        private void SetDigitViewCount(int digitCount)
        {            
            while (digitViews.Count > digitCount)
            {
                var view = digitViews.Last();                
                Remove(view);
                digitViews.RemoveAt(digitViews.Count - 1);
                view.ResourcesLoaded -= ImageOnResourcesLoaded;
                view.Dispose();
            }

            while (digitViews.Count < digitCount)
            {
                // New digits are centered vertically; their horizontal place comes from
                // RepositionViews.
                var view = new EdenImageView
                {
                    PivotPoint = Tizen.NUI.Position.PivotPointCenterLeft,
                    ParentOrigin = Tizen.NUI.Position.ParentOriginCenter,
                    PositionUsesPivotPoint = true,
                };
                view.ResourcesLoaded += ImageOnResourcesLoaded;
                Add(view);
                digitViews.Add(view);
            }
        }
        /// <summary>
        /// A digit's natural size is known only after its image loads, so each load re-runs the
        /// whole layout.
        /// </summary>
        private void ImageOnResourcesLoaded(object o, global::System.EventArgs eventArgs)
        {
            RepositionViews();
        }
    }
}
