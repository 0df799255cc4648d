using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>The FLUX controls (047) on their core (046) and the toolkit stand-in.</summary>
    public class FluxComponentTests : IDisposable
    {
        private readonly List<View> shown = new List<View>();

        public FluxComponentTests()
        {
            ComponentEntry.Initialize();
        }

        public void Dispose()
        {
            FocusManager.Instance.ClearFocus();
            foreach (var view in shown)
                view.Dispose();
            ComponentEntry.CleanUp();
        }

        private T Show<T>(T view) where T : View
        {
            Window.Instance.GetDefaultLayer().Add(view);
            shown.Add(view);
            return view;
        }

        private static void Press(string keyName)
        {
            foreach (var state in new[] { Key.StateType.Down, Key.StateType.Up })
                Window.Instance.FeedKey(new Key { KeyPressedName = keyName, LogicalKey = keyName, State = state });
        }

        private static void RunLoop(int milliseconds)
        {
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < until)
            {
                int quit = 0;
                AppHost.RunLoop(() => quit = AppHost.AddTimer((int)Math.Max(0, (until - DateTime.UtcNow).TotalMilliseconds), AppHost.Quit));
                AppHost.CancelTimer(quit);
            }
        }

        private static Color Chip(string chip) => ColorChipTable.Instance.GetColor(chip);

        [Fact]
        public void InitializeRegistersPresetsAndAControlMadeByPresetNameTakesItsValues()
        {
            Assert.IsType<CButtonBasicText01>(PresetManager.GetPreset("C_ButtonBasicText_01"));
            Assert.Equal("CC_Basic2100", ColorPresetManager.GetColorPreset("CP_Info1100").ColorPresetSet[StateUtility.NormalFocused]);
            Assert.Equal(Constant.REPEAT_KEY_INTERVAL, Window.Instance.KeyboardRepeatRate);

            var button = Show(new ButtonBasicText("C_ButtonBasicText_01") { Text = "OK" });
            button.UpdateLayout();

            Assert.Equal(39, button.UnitSizeWidth);
            Assert.Equal(9, button.UnitSizeHeight);
            Assert.Equal(39 * DisplayMetrics.Instance.PPU, button.SizeWidth);
            var label = (TextBox)button.GetElement("Label");
            Assert.Equal("OK", label.Text);
            Assert.Equal(6, label.UnitSizeHeight);
            Assert.Equal(39, label.UnitSizeWidth);
            var background = (UIPlate)button.GetElement("Background");
            Assert.Equal(39, background.UnitSizeWidth);
            Assert.Equal("CP_Plane230", background.ThemeBackgroundPlaneColorPreset);
        }
    }
}
