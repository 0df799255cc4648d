/*
 * Builds the projector setting component. When selected, it reports the selection, launches the
 * projector settings app on its guide page and pauses the BPIFactory instance. Its single element
 * holds three menu items, each of which launches an app with its own parameters. Titles are read
 * from ResourceProjector on Update. The last focus is kept only when the caller app id matches the
 * app these items launch.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
	/// <summary>
	/// This component is used when "Projector Accelerator" is selected.
	/// </summary>
	public sealed class CompSettingProjector : CompSettingAcceleratorBase
	{
		/// <summary>
		/// Passed to the base constructor as the class id; Alloc builds instances with it.
		/// </summary>
		public static readonly string CLASS_ID = "s/setting.layer.projector";

		public CompSettingProjector(Component parent, string instanceId)
			: base(parent, CLASS_ID, instanceId)
		{
			FSLogger.Debug("CompSettingProjector");
			// Exactly one element, so CurrentElement can safely take index 0.
			Elements = new Element[] { new ProjectorElement(this) };
			CurrentElement = Elements[0];
		}

		~CompSettingProjector()
		{
		}

		/// <summary>
		/// Factory form of the constructor, returned as a plain Component.
		/// </summary>
		public static Component Alloc(Component parent, string instanceId)
		{
			FSLogger.Debug("CompSettingProjector Alloc");
			return new CompSettingProjector(parent, instanceId);
		}

		public override string VoiceSelectCommandSid()
		{
			return "COM_SID_SCREEN_FIT";
		}

		public override void OnSelected(Element element)
		{
			FSLogger.Debug("CompSettingProjector OnSelected");

			// The base handling runs before the KPI report and the app launch.
			base.OnSelected(element);

			// Prevent user from routing to CompSettingProjector again when he does click twice quickly
			lock (this)
			{
				try
				{
					// Everything in this try is logged rather than rethrown. If SendSelect or
					// LaunchApp throws, the later steps, including Pause, are skipped.
					KPIManager.SendSelect(this);
					var appId = "com.quavilor.tv.projectorsetting";
					var parameters = new Dictionary<string, string> { { "launchby", "quicksetting" }, { "MENUITEM", "visual-guide" } };
					AppLauncher.LaunchApp(appId, parameters, false);

					// Reached only after LaunchApp returns without throwing.
					BPIFactory.GetInstance().Pause();
				}
				catch (global::System.Exception e)
				{
					FSLogger.Error(e);
				}
			}
		}

		public override string AcceleratorInfo()
		{
			return "PR";
		}

		/// <summary>
		/// Returns whether to maintain focus of CoBA Setting or not.
		/// </summary>
		public override bool WantToMaintainLastFocus()
		{
			// The same app id that OnSelected and two of the menu items launch, so this is true
			// when control comes back from that app.
			string callerAppid = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
			FSLogger.Debug("CallerAppId: " + callerAppid);
			if (callerAppid == "com.quavilor.tv.projectorsetting")
			{
				return true;
			}
			return false;
		}
	}


	internal sealed class ProjectorElement : SettingAcceleratorElementBase
	{
		public ProjectorElement(Entity parent)
			: base(parent)
		{
			// List order is the order the three items appear in, and each is created enabled.
			Menu =
				new List<MenuItem>()
				{
					new ProjectorSettingsMenuItem(this, true),
					new ScreenAdjustmentMenuItem(this, true),
					new FocusMenuItem(this, true)
				};

			// Called only after Menu has been assigned.
			ChangeMenuVisibility();
		}

		public override void Update()
		{
			// The UI data is fetched again on each Update instead of once in the constructor.
			UIJson = ResourceProjector.Data();
		}
	}

	public sealed class FocusMenuItem : CompSettingMenuBase
	{
		Element parent;
		public FocusMenuItem(Element parent, bool enable)
		{
			this.parent = parent;
			ID = "Focus";
			Enable = enable;
		}

		public override void Update()
		{
			// The title is set on Update, not in the constructor, so it is empty until Update
			// runs.
			Title = ResourceProjector.Text(ResourceProjector.TextType.Focus);
		}

		public override string VoiceMenuCommandSid()
		{
			return "PJT_SID_CAMAR_FOCUS";
		}

		public override void OnSelected()
		{
			base.OnSelected();
			KPIManager.SendMenuSelect(this, parent);
			var appId = "com.quavilor.tv.projectorsetting";
			var parameters = new Dictionary<string, string> { { "launchby", "quicksetting" }, { "MENUITEM", "focus" } };
			AppLauncher.LaunchApp(appId, parameters, false);
		}
	}

	public sealed class ProjectorSettingsMenuItem : CompSettingMenuBase
	{
		Element parent;
		public ProjectorSettingsMenuItem(Element parent, bool enable)
		{
			this.parent = parent;
			ID = "ProjectorSettings";
			Enable = enable;
		}

		public override void Update()
		{
			Title = ResourceProjector.Text(ResourceProjector.TextType.ProjectorSettings);
		}

		public override string VoiceMenuCommandSid()
		{
			return "PJT_SID_CAAPR_PJT_SETTINGS";
		}

		public override void OnSelected()
		{
			base.OnSelected();
			KPIManager.SendMenuSelect(this, parent);
			// This item launches a different app from the other two, and its parameter key is
			// lowercase "menuitem".
			var appId = "org.tizen.menu";
			var parameters = new Dictionary<string, string> { { "menuitem", "screen-adjustment" } };
			AppLauncher.LaunchApp(appId, parameters, false);
		}
	}

	public sealed class ScreenAdjustmentMenuItem : CompSettingMenuBase
	{
		Element parent;

		public ScreenAdjustmentMenuItem(Element parent, bool enable)
		{
			this.parent = parent;
			ID = "ScreenAdjustment";
			Enable = enable;
		}

		public override void Update()
		{
			Title = ResourceProjector.Text(ResourceProjector.TextType.ScreenAdjustment);
		}

		public override string VoiceMenuCommandSid()
		{
			return "COM_SID_SCREEN_ADJUSTMENT";
		}

		public override void OnSelected()
		{
			base.OnSelected();
			KPIManager.SendMenuSelect(this, parent);
			// Same app as the focus item; only the MENUITEM value differs.
			var appId = "com.quavilor.tv.projectorsetting";
			var parameters = new Dictionary<string, string> { { "launchby", "quicksetting" }, { "MENUITEM", "screen-adjustment" } };
			AppLauncher.LaunchApp(appId, parameters, false);
		}
	}
}
