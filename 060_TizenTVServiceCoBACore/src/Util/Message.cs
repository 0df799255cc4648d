/*
 * Decides whether a warning message box is needed and builds it. Show dispatches by type to a
 * private method that checks its own conditions. Each returns false when nothing applies and true
 * when the case was handled. Before building a box, each method asks the shared static notifier.
 * If the notifier returns true, no box is shown, but true is still returned.
 * ShowNeedToUninstallMessage works alone: it asks the user to delete an app that needs
 * uninstalling.
 */
using System.Collections.Generic;
namespace Tizen.TV.Service.CoBA.Core.Util
{
  using Common;
  using BPI;

  public sealed partial class Message
  {
    public delegate bool DiscardMsgBoxHandler(Message.Type msgBox);

    /// <summary>
    /// This is a multicast delegate. When several handlers are registered, all of them run, but
    /// only the last one's result decides suppression.
    /// </summary>
    private static DiscardMsgBoxHandler notifier = null;

    /// <summary>
    /// Add Message type.
    /// </summary>
    public enum Type
    {
      DrmWarning,
      NetworkDisable,
      DisclaimerWarning,
    }

    /// <summary>
    /// Delegate method to send MessageType.
    /// </summary>
    public static void RegisterEventHandler(DiscardMsgBoxHandler eventHandler)
    {
      // Adding to a null delegate yields the handler itself. The same handler can be added twice,
      // and each removal drops one copy.
      notifier += eventHandler;
    }

    /// <summary>
    /// Delegate method to send MessageType.
    /// </summary>
    public static void UnregisterEventHandler(DiscardMsgBoxHandler eventHandler)
    {
      notifier -= eventHandler;
    }

    /// <summary>
    /// Show message box about the network framework warning case.
    /// </summary>
    /// <param name="type">Enum type of Message type</param>
    /// <param name="appId">Application id.</param>
    /// <param name="force">Check whether or not skip appId case.</param>
    /// <returns>True : show messagebox, False : other case.</returns>
    public static bool Show(
      Type type,
      string appId = null,
      bool force = false)
    {
      FSLogger.Debug(string.Format("Type: {0}", type));
      switch (type)
      {
        case Type.DrmWarning:
          return ShowDrmWarningMessage();

        case Type.NetworkDisable:
          return ShowNetworkDisableMessage(appId, force);

        case Type.DisclaimerWarning:
          return ShowDisclaimerWarningMessage(appId, force);

        default:
          return false;
      }
    }
    /// <summary>
    /// Shoe Need To Uninstall Message.
    /// </summary>
    /// <param name="storeId">Application id.</param>
    /// <param name="onUnInstallHandler">click event.</param>
    /// <returns>True : show messagebox, False : other case.</returns>
    public static bool ShowNeedToUninstallMessage(
      string storeId,
      MessageBox.Button.ButtonSelectHandler onUnInstallHandler)
    {
      // Nothing is shown, and false is returned, unless the store app needs uninstalling.
      if (!FSWebApp.IsNeedToUninstall(storeId))
      {
        return false;
      }

      string btn1 = ResourceCommon.Text(ResourceCommon.TextType.TroubleShoot);
      string btn2 = ResourceCommon.Text(ResourceCommon.TextType.Cancel);

      List<MessageBox.Button> listBtn = new List<MessageBox.Button>()
      {
        new MessageBox.Button(ResourceCommon.Text(
            ResourceCommon.TextType.Yes),
            onUnInstallHandler),
        new MessageBox.Button(ResourceCommon.Text(
            ResourceCommon.TextType.No), null),
      };

      string title = ResourceCommon.Text(ResourceCommon.TextType.Information);
      // The app title fills {0} of the not-available text, and the confirm-delete sentence is
      // appended after a space.
      string msg = string.Format(
        ResourceCommon.Text(ResourceCommon.TextType.NoLongerAvailableMix),
        FSWebApp.Title(storeId)) + " " +
        ResourceCommon.Text(ResourceCommon.TextType.ConfirmDelete);

      MessageBox msgBox = new MessageBox(title, msg, listBtn, 1);
      msgBox.Show();

      return true;
    }

    /// To show drm warning message, check drm result from config
    private static bool ShowDrmWarningMessage()
    {
      // A DRM warning is considered only when the DRM_INSTALLER value equals DRM.ENABLE; any other
      // value returns false.
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DRM_INSTALLER, out int drmInstaller);

      FSLogger.Debug("drmInstaller: " + drmInstaller.ToString());
      if (drmInstaller != (int)FSConfigAdapter.DRM.ENABLE)
      {
        return false;
      }

      // A true result from the notifier means a subscriber handled the case, so true is returned
      // without a box.
      if (notifier != null && notifier(Type.DrmWarning))
      {
        FSLogger.Debug("DiscardMsgBoxHandler return true");
        return true;
      }
      List<MessageBox.Button> listBtn = new List<MessageBox.Button>()
      {
        new MessageBox.Button(ResourceCommon.Text(
                                ResourceCommon.TextType.Ok),
                              null
                             ),
      };
      string title = ResourceCommon.Text(ResourceCommon.TextType.Information);
      string msg = ResourceCommon.Text(ResourceCommon.TextType.DrmWarning);
      MessageBox msgBox = new MessageBox(title, msg, listBtn);
      msgBox.Show();
      return true;
    }

    /// To show network disable message
    private static bool ShowNetworkDisableMessage(
      string appId, bool force)
    {
      FSLogger.Debug("appId: " + appId);
      // Without force, only the three listed app ids can get this warning; any other id, including
      // null, returns false. With force, the id is ignored.
      if (!force)
      {
        if (appId != "com.quavilor.tv.store" &&
            appId != "org.tizen.browser" &&
            appId != "com.quavilor.tv.searchall")
        {
          return false;
        }
      }

      // A connected network means no warning is needed.
      if (FSNetworkUtil.FlagNetworkConnected())
      {
        return false;
      }

      // True is returned here even though no box is shown.
      if (notifier != null && notifier(Type.NetworkDisable))
      {
        FSLogger.Debug("DiscardMsgBoxHandler return false");
        return true;
      }

      string btn1 = ResourceCommon.Text(ResourceCommon.TextType.TroubleShoot);
      string btn2 = ResourceCommon.Text(ResourceCommon.TextType.Cancel);

      // The troubleshoot button opens the connection test; the cancel button has no handler and
      // only closes the box.
      List<MessageBox.Button> listBtn = new List<MessageBox.Button>()
      {
        new MessageBox.Button(btn1, OnTroubleShootSelected),
        new MessageBox.Button(btn2, null),
      };

      string title = ResourceCommon.Text(ResourceCommon.TextType.Error);
      string msg = ResourceCommon.Text(ResourceCommon.TextType.NetworkWarning);

      MessageBox msgBox = new MessageBox(title, msg, listBtn);
      msgBox.Show();

      return true;
    }

    /// To show trouble shooting window
    private static void OnTroubleShootSelected()
    {
      var payload = new Dictionary<string, string>();

      // Both the caller id and the relocation target are this package's name.
      payload.Add("caller_id", DB.PACKAGE_NAME);
      payload.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
      AppLauncher.LaunchApp("org.tizen.smarthub-connection-test", payload, false);
    }

    /// To show Disclaimer warning message
    private static bool ShowDisclaimerWarningMessage(
      string appId, bool force)
    {
      if (!force)
      {
        // This list differs from the network case: its third id is the ambient app instead of the
        // browser.
        if (appId != "com.quavilor.tv.store" &&
            appId != "com.quavilor.tv.searchall" &&
            appId != "org.tizen.ambientapp")
        {
          return false;
        }
      }

      // Checks run in this order: CIS block (popup, true), then agreement already complete
      // (false), then the notifier, then the box.
      if (Disclaimer.GetInstance().ShowCISBlock())
      {
        return true;
      }

      if (Disclaimer.GetInstance().IsDisclaimerAgreeDefault())
      {
        return false;
      }

      if (notifier != null && notifier(Type.DisclaimerWarning))
      {
        FSLogger.Debug("DiscardMsgBoxHandler return false");
        return true;
      }

      List<MessageBox.Button> listBtn = new List<MessageBox.Button>()
      {
        new MessageBox.Button(ResourceHelper.Text("COM_STR_SETUP"),
                              OnDisclaimerOkSelected),
        new MessageBox.Button(ResourceCommon.Text(
                                    ResourceCommon.TextType.Cancel),
                              null),
      };

      string title = ResourceCommon.Text(
        ResourceCommon.TextType.TermAndPolish);
      string msg = ResourceCommon.Text(
        ResourceCommon.TextType.AgreeTerms);

      MessageBox msgBox = new MessageBox(title, msg, listBtn);
      msgBox.Show();

      return true;
    }

    private static void OnDisclaimerOkSelected()
    {
      // The launch result is ignored; the box is already closed by the time this runs.
      Disclaimer.GetInstance().Launch(
        Disclaimer.LaunchType.SmartHubSetup);
    }
  }
}
