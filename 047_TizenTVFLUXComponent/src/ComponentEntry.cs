/*
 * Sets up and tears down the FLUX component layer on top of NUI. Initialize checks that a window
 * exists, brings up the feature manager and analyzer, turns on the FLUX color theme, and fills
 * three name-keyed registries: templates, presets and color presets. It then installs a custom
 * focus algorithm and applies a key-repeat setting read from vconf, which it keeps current through
 * change callbacks. CleanUp reverses the theme flag, the focus algorithm and the vconf
 * subscriptions, so it is meant to follow an Initialize call. The single static field holds the
 * state shared between subscribing and unsubscribing.
 */
using System;
using System.Reflection;
using Tizen.NUI;
using Tizen.TV.FLUX.Component.Template;
using static Tizen.TV.System.Vconf;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Uix.Tts;
using Log = Tizen.Log;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Provides functionality to init/close FLUX components.
    /// </summary>
    public static class ComponentEntry
    {
        /// <summary>
        /// Holds the delegate that was passed to NotifyKeyChanged, so UnSetKeyRepeatInterval can
        /// hand the same instance to IgnoreKeyChanged. The reference also keeps the delegate alive
        /// for as long as it stays registered.
        /// </summary>
        private static VconfCallBack slowKeyRepeatCallback;
        /// <summary>
        /// Initializes TV FLUX components.
        /// </summary>
        public static void Initialize()
        {
            // Forwards to the overload below with no custom color path.
            Initialize(null);
        }

        /// <summary>
        /// Initializes TV FLUX components.
        /// </summary>
        public static void Initialize(string customColorPath)
        {
            // This check runs before any registration or global flag change. A throw here
            // therefore leaves the component layer exactly as it was, and the message reports the
            // calling thread's managed id.
            if (!Window.IsInstalled())
            {
                throw new Exception(string.Format("Window is not installed or ComponentEntry is called in {0})", global::System.Threading.Thread.CurrentThread.ManagedThreadId));
            }

            //feature manager init
            FeatureManager.Initialize();

            //analyzer init
            NUIAnalyzer.Initialize();

            // new color-theme
            ResourceUtility.IsFlux = true;
            // The high-contrast state is sampled once, at the moment of initialization.
            ResourceUtility.IsHighContrast = AccessibilityManager.Instance.HighContrast;
            // Registers the assembly that defines Layout with NUI so NUI can resolve the component
            // types it contains.
            NUIApplication.RegisterAssembly(typeof(Layout).GetTypeInfo().Assembly);
            // The three registries are filled in a fixed order: templates, then presets, then
            // color presets. Each one maps a string name to a type or an instance.
            RegisterTemplate();
            RegisterPreset();
            RegisterColorPreset();

            // Replaces NUI's default focus movement with AutoFocusAlgorithm. CleanUp restores the
            // default by passing null.
            FocusManager.Instance.SetCustomAlgorithm(AutoFocusAlgorithm.Instance);
            // Done last, so the window's key-repeat settings are applied only after everything
            // else has been set up.
            SetKeyRepeatInterval();
        }

        /// <summary>
        /// Cleanup TV FLUX resources.
        /// </summary>
        public static void CleanUp()
        {
            // Switches the resource lookup off the FLUX theme that Initialize turned on.
            ResourceUtility.IsFlux = false;
            // The TTS service is terminated only on devices without screen-reader support. Where a
            // screen reader is supported, it is left running.
            if (!FeatureManager.IsSupportScreenReader)
            {
                // Shuts down the TtsService singleton on devices where the check above finds no
                // screen-reader support.
                TtsService.Instance.Terminate();
            }
            // Passing null removes the custom algorithm installed in Initialize.
            FocusManager.Instance.SetCustomAlgorithm(null);
            // Unsubscribes both vconf keys, using the delegate stored by SetKeyRepeatInterval.
            UnSetKeyRepeatInterval();
        }

        /// <summary>
        /// Registers a preset.
        /// </summary>
        private static void RegisterPreset()
        {
            // Presets are registered as types rather than instances, so PresetManager gets a Type
            // for each name. Names starting with C_ or P_ map to component presets, and names
            // starting with I_ map to smaller item presets.
            PresetManager.RegisterPreset("I_UIPlate", typeof(UIPlatePreset));
            PresetManager.RegisterPreset("C_ButtonBasicText_01", typeof(CButtonBasicText01));
            PresetManager.RegisterPreset("C_ButtonBasicText_02", typeof(CButtonBasicText02));
            PresetManager.RegisterPreset("C_ButtonBasicIcon_01", typeof(CButtonBasicIcon01));
            PresetManager.RegisterPreset("C_ButtonDropdown_01", typeof(CButtonDropdown01));
            // Toggle buttons have no preset type of their own. C_ButtonToggleText_01 reuses
            // CButtonBasicText01, and C_ButtonToggleIcon_01 below reuses CButtonBasicIcon01.
            PresetManager.RegisterPreset("C_ButtonToggleText_01", typeof(CButtonBasicText01));
            PresetManager.RegisterPreset("C_ButtonToggleIcon_01", typeof(CButtonBasicIcon01));
            PresetManager.RegisterPreset("C_TextBoxSingleLine_01", typeof(CTextBoxSingleLine01));
            PresetManager.RegisterPreset("C_TextBoxMultiLine_01", typeof(CTextBoxMultiLine01));
            PresetManager.RegisterPreset("C_TextArea_01", typeof(CTextArea01));
            PresetManager.RegisterPreset("C_TextArea_02", typeof(CTextArea02));
            PresetManager.RegisterPreset("C_ImageTileBasic_01", typeof(CImageTileBasic01));
            PresetManager.RegisterPreset("C_ImageTileBasic_02", typeof(CImageTileBasic02));
            PresetManager.RegisterPreset("C_ImageTileBasic_03", typeof(CImageTileBasic03));
            PresetManager.RegisterPreset("C_ImageTileOverlay_01", typeof(CImageTileOverlay01));
            PresetManager.RegisterPreset("C_ImageTileOverlay_02", typeof(CImageTileOverlay02));
            PresetManager.RegisterPreset("C_ImageTileOverlay_03", typeof(CImageTileOverlay03));
            PresetManager.RegisterPreset("C_ImageTileBottom_01", typeof(CImageTileBottom01));
            PresetManager.RegisterPreset("C_ImageTileBottom_02", typeof(CImageTileBottom02));
            PresetManager.RegisterPreset("C_ImageTileBottom_03", typeof(CImageTileBottom03));
            PresetManager.RegisterPreset("C_ImageTileBottom_04", typeof(CImageTileBottom04));
            PresetManager.RegisterPreset("C_ImageTileBottom_05", typeof(CImageTileBottom05));
            PresetManager.RegisterPreset("C_ImageTileBottom_06", typeof(CImageTileBottom06));
            PresetManager.RegisterPreset("C_InputFieldW_01", typeof(CInputFieldWide));
            PresetManager.RegisterPreset("C_InputFieldS_01", typeof(CInputFieldStack));
            PresetManager.RegisterPreset("C_InputFieldM_01", typeof(CInputFieldMultiLine));
            PresetManager.RegisterPreset("C_PIN1Line_01", typeof(CPin1Line));
            PresetManager.RegisterPreset("C_PIN2Line_01", typeof(CPin2Line));
            PresetManager.RegisterPreset("C_InfoTray_01", typeof(CInfoTray01));
            PresetManager.RegisterPreset("C_TextTileSingleLine_01", typeof(CTextTileSingleLine01));
            PresetManager.RegisterPreset("C_TextTileSingleLine_02", typeof(CTextTileSingleLine02));
            PresetManager.RegisterPreset("C_TextTileSingleLine_03", typeof(CTextTileSingleLine03));
            PresetManager.RegisterPreset("C_TextTileDoubleLine_01", typeof(CTextTileDoubleLine01));
            PresetManager.RegisterPreset("C_TextTileDoubleLine_02", typeof(CTextTileDoubleLine02));
            PresetManager.RegisterPreset("C_TextTileDoubleLine_03", typeof(CTextTileDoubleLine03));
            PresetManager.RegisterPreset("C_TextTileTripleLine_01", typeof(CTextTileTripleLine01));
            PresetManager.RegisterPreset("C_TextTileTripleLine_02", typeof(CTextTileTripleLine02));
            PresetManager.RegisterPreset("C_TooltipSingleLine_01", typeof(CTooltipSingleLine01));
            PresetManager.RegisterPreset("C_TooltipSingleLine_02", typeof(CTooltipSingleLine02));
            PresetManager.RegisterPreset("C_TooltipMultiLine_01", typeof(CTooltipMultiLine01));
            PresetManager.RegisterPreset("C_TooltipMultiLine_02", typeof(CTooltipMultiLine02));
            PresetManager.RegisterPreset("C_ScrollBarH_01", typeof(CScrollBarH01));
            PresetManager.RegisterPreset("C_ScrollBarV_01", typeof(CScrollBarV01));
            PresetManager.RegisterPreset("C_CheckBox_01", typeof(CCheckBox01));
            PresetManager.RegisterPreset("C_RadioButton_01", typeof(CRadioButton01));
            PresetManager.RegisterPreset("C_Switch_01", typeof(CSwitch01));
            PresetManager.RegisterPreset("C_StepIndicator_01", typeof(CStepIndicator01));
            PresetManager.RegisterPreset("C_Header_01", typeof(CHeader01));
            PresetManager.RegisterPreset("C_Header_02", typeof(CHeader02));
            PresetManager.RegisterPreset("C_BasicSliderH_01", typeof(CBasicSliderH01));
            PresetManager.RegisterPreset("C_BasicSliderV_01", typeof(CBasicSliderV01));
            PresetManager.RegisterPreset("C_PlaybackSlider_01", typeof(CPlaybackSlider01));
            PresetManager.RegisterPreset("C_StepIndicator_02", typeof(CStepIndicator02));
            // This name differs from C_StepIndicator_01 only by its ComponentArea suffix and maps
            // to a separate type.
            PresetManager.RegisterPreset("C_StepIndicator_01_ComponentArea", typeof(CStepIndicator01ComponentArea));
            PresetManager.RegisterPreset("C_Pagination_01", typeof(CPagination01));
            PresetManager.RegisterPreset("C_SpinControlH_01", typeof(CSpinControlH01));
            PresetManager.RegisterPreset("C_SpinControlV_01", typeof(CSpinControlV01));
            PresetManager.RegisterPreset("P_DatePicker_01", typeof(PDatePicker01));
            PresetManager.RegisterPreset("P_TimePicker_01", typeof(PTimePicker01));
            PresetManager.RegisterPreset("P_BasicPicker_01", typeof(PBasicPicker01));
            PresetManager.RegisterPreset("P_ListH_01", typeof(PListH01));
            PresetManager.RegisterPreset("P_ListV_01", typeof(PListV01));
            PresetManager.RegisterPreset("P_GridH_01", typeof(PGridH01));
            PresetManager.RegisterPreset("P_GridV_01", typeof(PGridV01));
            PresetManager.RegisterPreset("P_ListOption_01", typeof(PListOption01));
            PresetManager.RegisterPreset("P_ListOption_02", typeof(PListOption02));
            PresetManager.RegisterPreset("C_Loading_01", typeof(CLoading01));
            PresetManager.RegisterPreset("C_ProgressBarWide_01", typeof(CProgressBarWide01));
            PresetManager.RegisterPreset("C_ProgressBarStack_01", typeof(CProgressBarStack01));
            PresetManager.RegisterPreset("C_ProgressCircle_01", typeof(CProgressCircle01));
            PresetManager.RegisterPreset("P_PopupToast_01", typeof(PPopupToast01));
            PresetManager.RegisterPreset("P_PopupToast_02", typeof(PPopupToast02));
            PresetManager.RegisterPreset("P_PopupToast_03", typeof(PPopupToast03));
            PresetManager.RegisterPreset("P_PopupBasicBottom_01", typeof(PPopupBasicBottom01));
            PresetManager.RegisterPreset("P_PopupLargeBottom_01", typeof(PPopupLargeBottom01));
            PresetManager.RegisterPreset("P_PopupBasicRight_01", typeof(PPopupBasicRight01));
            PresetManager.RegisterPreset("P_PopupLargeRight_01", typeof(PPopupLargeRight01));
            PresetManager.RegisterPreset("P_TabH_01", typeof(PTabH01));
            PresetManager.RegisterPreset("P_TabV_01", typeof(PTabV01));
            PresetManager.RegisterPreset("P_TabH_02", typeof(PTabH02));
            // P_Banner_01 maps to PBanner, while P_BannerBase on the next line maps to
            // PBannerBase.
            PresetManager.RegisterPreset("P_Banner_01", typeof(PBanner));
            PresetManager.RegisterPreset("P_BannerBase", typeof(PBannerBase));
            PresetManager.RegisterPreset("P_ButtonBanner_01", typeof(PButtonBanner01));
            PresetManager.RegisterPreset("P_FullBanner_01", typeof(PFullBanner01));
            PresetManager.RegisterPreset("P_GalleryBanner_01", typeof(PGalleryBanner01));
            // Six vertical bar item presets (BG, Current, Progress, Preloading, Recording, Scroll)
            // follow. The same six kinds are then registered for the horizontal bar.
            PresetManager.RegisterPreset("I_BarV_BG", typeof(BarVBackground));
            PresetManager.RegisterPreset("I_BarV_Current", typeof(BarVCurrent));
            PresetManager.RegisterPreset("I_BarV_Progress", typeof(BarVProgress));
            PresetManager.RegisterPreset("I_BarV_Preloading", typeof(BarVPreloading));
            PresetManager.RegisterPreset("I_BarV_Recording", typeof(BarVRecording));
            PresetManager.RegisterPreset("I_BarV_Scroll", typeof(BarVScroll));
            PresetManager.RegisterPreset("I_BarH_BG", typeof(BarHBackground));
            PresetManager.RegisterPreset("I_BarH_Current", typeof(BarHCurrent));
            PresetManager.RegisterPreset("I_BarH_Progress", typeof(BarHProgress));
            PresetManager.RegisterPreset("I_BarH_Preloading", typeof(BarHPreloading));
            PresetManager.RegisterPreset("I_BarH_Recording", typeof(BarHRecording));
            PresetManager.RegisterPreset("I_BarH_Scroll", typeof(BarHScroll));
        }

        /// <summary>
        /// Registers a color-preset.
        /// </summary>
        private static void RegisterColorPreset()
        {
            // Unlike presets, color presets are registered as objects built right here. Each name
            // is bound to an instance created once, when Initialize runs.
            ColorPresetManager.RegisterColorPreSet("CP_Info1100", new CPInfo1100());
            ColorPresetManager.RegisterColorPreSet("CP_Info190", new CPInfo190());
            ColorPresetManager.RegisterColorPreSet("CP_Info180", new CPInfo180());
            ColorPresetManager.RegisterColorPreSet("CP_Info170", new CPInfo170());
            ColorPresetManager.RegisterColorPreSet("CP_Info160", new CPInfo160());
            ColorPresetManager.RegisterColorPreSet("CP_Info150", new CPInfo150());
            ColorPresetManager.RegisterColorPreSet("CP_Info2100", new CPInfo2100());
            ColorPresetManager.RegisterColorPreSet("CP_Info1100A", new CPInfo1100A());
            ColorPresetManager.RegisterColorPreSet("CP_Info180A", new CPInfo180A());
            ColorPresetManager.RegisterColorPreSet("CP_Info3100", new CPInfo3100());
            ColorPresetManager.RegisterColorPreSet("CP_Plane220", new CPPlane220());
            ColorPresetManager.RegisterColorPreSet("CP_Plane200", new CPPlane200());
            ColorPresetManager.RegisterColorPreSet("CP_Plane230", new CPPlane230());
            ColorPresetManager.RegisterColorPreSet("CP_Plane200A", new CPPlane200A());
            ColorPresetManager.RegisterColorPreSet("CP_Plane110", new CPPlane110());
            ColorPresetManager.RegisterColorPreSet("CP_PlaneInputfield", new CPPlaneInputfield());
            ColorPresetManager.RegisterColorPreSet("CP_PlaneDropdown", new CPPlaneDropdown());
            ColorPresetManager.RegisterColorPreSet("CP_Point1100", new CPPoint1100());
            ColorPresetManager.RegisterColorPreSet("CP_Point3100", new CPPoint3100());
            ColorPresetManager.RegisterColorPreSet("CP_Point5100", new CPPoint5100());
            ColorPresetManager.RegisterColorPreSet("CP_Point6100", new CPPoint6100());
            ColorPresetManager.RegisterColorPreSet("CP_Line120", new CPLine120());
            ColorPresetManager.RegisterColorPreSet("CP_Line105", new CPLine105());
            ColorPresetManager.RegisterColorPreSet("CP_Stroke210", new CPStroke210());
            // The two names carrying an Internal segment are the image-tile background presets.
            // They are registered the same way as the rest.
            ColorPresetManager.RegisterColorPreSet("CP_Internal_ImageTileCommonBG", new CPImageTileCommonBG());
            ColorPresetManager.RegisterColorPreSet("CP_Internal_ImageTileTransparentBG", new CPImageTileTransparentBG());
        }

        /// <summary>
        /// Registers a template.
        /// </summary>
        private static void RegisterTemplate()
        {
            // Layout templates go to TemplateManager through its RegisterPreset method, again
            // mapping a name to a Type.
            TemplateManager.RegisterPreset("BigImage1", typeof(BigImage1Preset));
            TemplateManager.RegisterPreset("BigImage2", typeof(BigImage2Preset));
            TemplateManager.RegisterPreset("Details1", typeof(Details1Preset));
            TemplateManager.RegisterPreset("Details2", typeof(Details2Preset));
            TemplateManager.RegisterPreset("StackUp1", typeof(StackUp1Preset));
            TemplateManager.RegisterPreset("StackUp2", typeof(StackUp2Preset));
            TemplateManager.RegisterPreset("StackUp3", typeof(StackUp3Preset));
            TemplateManager.RegisterPreset("Studio", typeof(StudioPreset));
            TemplateManager.RegisterPreset("Terrace", typeof(TerracePreset));
            TemplateManager.RegisterPreset("TType1", typeof(TType1Preset));
            TemplateManager.RegisterPreset("TType2", typeof(TType2Preset));
            TemplateManager.RegisterPreset("VTab", typeof(VTabPreset));
            TemplateManager.RegisterPreset("Window", typeof(WindowPreset));
        }

        /// <summary>
        /// Subscribes to changes in two accessibility keys, then applies their current values once.
        /// A change notification does not report the starting state, so without the direct call the
        /// window would keep NUI's defaults until a key changed.
        /// </summary>
        private static void SetKeyRepeatInterval()
        {
            // A new delegate is created on each call and stored in the field so the unsubscribe
            // step can match it.
            slowKeyRepeatCallback = new VconfCallBack(UpdateKeyRepeatInterval);
            // The same callback serves both keys because it rereads both values every time it
            // runs.
            NotifyKeyChanged("db/menu/system/accessibility/slow_key_repeat", slowKeyRepeatCallback, IntPtr.Zero);
            NotifyKeyChanged("db/menu/system/accessibility/slow_key_repeat/delay_interval", slowKeyRepeatCallback, IntPtr.Zero);
            // Both arguments are IntPtr.Zero, and UpdateKeyRepeatInterval does not read its
            // parameters.
            UpdateKeyRepeatInterval(IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Removes both subscriptions made by SetKeyRepeatInterval. It relies on the field still
        /// holding the delegate that was registered.
        /// </summary>
        private static void UnSetKeyRepeatInterval()
        {
            IgnoreKeyChanged("db/menu/system/accessibility/slow_key_repeat", slowKeyRepeatCallback);
            IgnoreKeyChanged("db/menu/system/accessibility/slow_key_repeat/delay_interval", slowKeyRepeatCallback);
            // Clearing the field drops the last reference held here to the delegate. A later
            // SetKeyRepeatInterval then creates a fresh one.
            slowKeyRepeatCallback = null;
        }

        /// <summary>
        /// Recomputes the window's keyboard repeat settings from scratch. It reads both vconf
        /// values on each call and ignores which key fired.
        /// </summary>
        private static void UpdateKeyRepeatInterval(IntPtr node, IntPtr userData)
        {
            // Whether slow key repeat is turned on selects one of the two branches below.
            GetBool("db/menu/system/accessibility/slow_key_repeat", out var isSlowKeyOn);
            if (!isSlowKeyOn)
            {
                // With slow key repeat off, the fixed values from Constant are used. The first
                // argument is logged as the repeat rate and the second as the delay.
                Window.Instance.SetKeyboardRepeatInfo(Constant.REPEAT_KEY_INTERVAL, Constant.REPEAT_KEY_DELAY);
                Log.Info("TV.FLUX.Component", string.Format($"update KeyboardRepeatInfo : rate : {Constant.REPEAT_KEY_INTERVAL}, delay :{Constant.REPEAT_KEY_DELAY}"));
            }
            else
            {
                GetDouble("db/menu/system/accessibility/slow_key_repeat/delay_interval", out double delayInterval);
                // With slow key repeat on, one user value becomes both the repeat rate and the
                // initial delay, narrowed from double to float. For example, a stored 0.5 gives
                // rate 0.5 and delay 0.5.
                Window.Instance.SetKeyboardRepeatInfo((float)delayInterval, (float)delayInterval);
                // Logs the applied rate and delay, along with the flag that selected this branch.
                Log.Info("TV.FLUX.Component", string.Format($"update KeyboardRepeatInfo : rate : {delayInterval}, delay :{delayInterval}, slowKeyRepeatEnabled : {isSlowKeyOn}"));
            }
        }
    }
}
