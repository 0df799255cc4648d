/*
 * Keeps a parsed copy of the DISCLAIMER_AGREE config string and tells listeners when it changes,
 * with a delay. OnChange re-parses the new value into DisclaimerDataCache at once, then starts a
 * timer if none is pending. When the timer fires, OnTimer queues NotifyDisclaimerAgreeChanged on
 * the event manager at low priority and tears the timer down. The launch helpers here open the
 * setup wizard or another app with a payload; Launch chooses which one to call.
 */
using System;
using System.Collections.Generic;
namespace Tizen.TV.Service.CoBA.Core.Util
{
  using Common;
  using Newtonsoft.Json;

  public partial class Disclaimer
  {
    //
    //   Implement IConfigStrListener methods
    //
    void IConfigStrListener.OnChange(
      FSConfigAdapter.StrKey key, string changedValue)
    {
      FSLogger.Debug(string.Format("VConf Changed: [{0}] => [{1}]", key, changedValue));
      // Only DISCLAIMER_AGREE changes are acted on; other string keys are only logged.
      if (key == FSConfigAdapter.StrKey.DISCLAIMER_AGREE)
      {
        // The cache is replaced before listeners are told, so agreement checks already see the new
        // data. If parsing fails, the cache becomes null and those checks return false.
        DisclaimerDataCache = GetDisclaimerAgree(changedValue);

        // While a timer is pending, later changes only refresh the cache, so a burst of changes
        // produces a single notification.
        if (ChangedEventTimer == null)
        {
          ChangedEventTimer = BPI.BPIFactory.GetInstance().GetLibrary().GetTimer(CHANGED_EVENT_DELAY);
          ChangedEventTimer.SetHandler(this);
          ChangedEventTimer.Start();
        }
      }
    }

    //
    //   Implement ITimer methods
    //
    bool BPI.Library.ITimer.OnTimer()
    {
      var obj = new FSEventManager.Object(null);
      FSEventManager.Send(
        NotifyDisclaimerAgreeChanged, obj, FSEventManager.Priority.Low);

      // Stopping, deleting and clearing the field lets the next OnChange create a fresh timer.
      ChangedEventTimer.Stop(true);
      ChangedEventTimer.Delete();
      ChangedEventTimer = null;

      return false;
    }

    void IConfigIntListener.OnChange(
       FSConfigAdapter.IntKey key, int changedValue)
    {
      FSLogger.Debug(string.Format("VConf Changed: [{0}] => [{1}]", key, changedValue));
    }

    void OnRevisedBtnOk()
    {
      FSLogger.Info("Launching Home Setting MessageBox.");

      var payload = new Dictionary<string, string>();
      payload.Add("task", "revised");

      AppLauncher.LaunchApp("org.tizen.homesetting", payload, false);
    }

    private class DisclaimerAgreeData
    {
      public string pp = null;
      public string pp_sub1 = null;
      public string rm = null;
      public string rm_pn = null;
      public string service_request = null;
      public string syncplus = null;
      public string tnc = null;
      public string viewing = null;
      public string voice_new = null;
      public string voice_service = null;
    }

    /// <summary>
    /// With no argument, the current config string is read. Any exception, such as one from
    /// malformed JSON, is logged and null is returned.
    /// </summary>
    private DisclaimerAgreeData GetDisclaimerAgree(string data = null)
    {
      try {
        if (data == null)
        {
          FSConfigAdapter.GetInstance().GetConfigStr(
            FSConfigAdapter.StrKey.DISCLAIMER_AGREE, out data);
        }

        return JsonConvert.DeserializeObject<DisclaimerAgreeData>(data);
      }
      catch (Exception e) {
        FSLogger.Exception(e);
      }

      return null;
    }

    /// <summary>
    ///   smarthub setup
    /// </summary>
    /// <returns>none</returns>
    private bool LaunchSmartHubSetup()
    {
      // A CIS block wins: its popup is shown and true is returned without opening the wizard. When
      // both tnc and pp are agreed, false is returned because no setup is needed.
      if (ShowCISBlock())
      {
        return true;
      }

      if (IsDisclaimerAgreeDefault())
      {
        return false;
      }

      var payload = new Dictionary<string, string>();
      payload.Add("type", "SMARTHUB_SETUP");

      // A connected TV starts on the terms page; otherwise the wizard opens on network setup.
      if (FSNetworkUtil.FlagNetworkConnected())
      {
        payload.Add("start_page", "wizard-terms");
      }
      else
      {
        payload.Add("start_page", "SystemSetupNetworkUG-efl");
      }

      payload.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

      AppLauncher.LaunchApp("org.tizen.wizard", payload, false);

      return true;
    }

    /// <summary>
    ///   tv setup
    /// </summary>
    /// <returns>none</returns>
    private bool LaunchTvSetup()
    {
      var payload = new Dictionary<string, string>();
      payload.Add("type", "TV_SETUP");
      payload.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

      AppLauncher.LaunchApp("org.tizen.wizard", payload, false);

      return true;
    }

    /// <summary>
    ///   free type setup
    /// </summary>
    /// <param name="actionType">target type</param>
    /// <returns>none</returns>
    /// <param name="application">target appId</param>
    /// <returns>none</returns>
    /// <param name="payload">payload list</param>
    /// <returns>none</returns>
    private bool LaunchOtherSetup(
      string actionType = null,
      string application = null,
      Dictionary<string, string> payload = null)
    {
      // actionType is only logged; it does not affect which app is launched.
      FSLogger.Debug("actionType:" + actionType + " / application:" + application);
      AppLauncher.LaunchApp(application, payload, false);

      return true;
    }
  }
}
