using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
namespace Tizen.TV.NUI
{
    public class ControlBase : View { public class DirectionChangedEventArgs : EventArgs { } }
    public partial class Control : ControlBase {
        public class Attributes { public Attributes() {} public Attributes(Attributes a) {} public virtual Attributes Clone() => null; }
        public Control() {} public Control(Attributes a, string name = null) {} public Control(string s, string name = null) {}
        protected Attributes attrs;
        protected virtual void OnUpdate(Attributes a) {}
        public virtual void OnFocusGained() {} public virtual void OnFocusLost() {} public virtual bool OnKey(Key k) => false;
        protected virtual void OnEnlargeChanged(object s, EventArgs e) {}
        public virtual void ShowWithAnimation(string a, int b, int c, float d, float e, string f, int g, int h, float i, float j) {}
        public virtual void HideWithAnimation(string a, int b, int c, float d, float e, string f, int g, int h, float i, float j, bool k) {}
    }
    public class ViewAttributes { public virtual ViewAttributes Clone() => null; }
    public class TextAttributes : ViewAttributes {}
    public class ImageAttributes : ViewAttributes {}
    public abstract class Style { internal abstract Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState); }
    public static class StyleSet {}
    public static class ThemeManager {}
    public static class AttributesHelper {}
    public class AnimationPlayer { public enum EndActions {Cancel, Discard, StopFinal} public enum States {Stopped, Playing} }
    public class SystemProperty {}
    public enum UIDirection { LTR }
    public abstract class LinearBridge { public class DataChangeEventArgs : EventArgs {} }
    public abstract class BannerBridge { public class DataChangeEventArgs : EventArgs {} }
    public abstract class BannerViewBridge { public class DataChangeEventArgs : EventArgs {} }
    public class SelectionGroup { protected virtual void SelectionHandler(Selection s) {} }
    public class ScrollBar : Control {}
    public class PhysicsAnimation : Animation { public enum BuiltinFunctions {Basic} }
    public class FrameAnimation {}
    public class ColorBlendEffect {}
    public class ColorPresetTable {}
    public partial class LinearView { public class Attributes : Control.Attributes {} public class Group {} public class Item {} public class Range {} public enum States {Normal} public class ListEventArgs : EventArgs {} public enum ListEventType {X} public enum TitleAnimationType {X} public enum ParallaxMotionType {X} public enum AppearAnimationType {DoNothing} }
}
namespace Tizen.TV.System.Manager { public static class Feedback { public static int FeedbackInitialize() => 0; public static int FeedbackPlay(int p) => 0; public static int FeedbackStop() => 0; public static int FeedbackDeinitialize() => 0; } }
namespace Tizen.TV.System { public static class Vconf { public delegate void VconfCallBack(IntPtr node, IntPtr userData); public static int GetInt(string k, out int v) { v = 0; return 0; } public static int NotifyKeyChanged(string k, VconfCallBack cb, IntPtr u) => 0; public static int IgnoreKeyChanged(string k, VconfCallBack cb) => 0; } }
namespace Tizen.TV.System.Information { public enum SystemSettingsKey { PinForScreenMirroring = 6 } public static class SystemSettings { public static int GetValueString(SystemSettingsKey key, out string value) { value = null; return 0; } public static int SetValueString(SystemSettingsKey key, string value) => 0; } }
namespace Tizen.Applications.Exceptions { public class LaunchRejectedException : Exception {} }
