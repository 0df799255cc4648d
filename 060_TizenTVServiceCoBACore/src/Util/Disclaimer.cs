using System;
using System.Collections.Generic;
namespace Tizen.TV.Service.CoBA.Core.Util
{
  using BPI;
  using Common;

  public sealed partial class Disclaimer : Singleton<Disclaimer>,
                                           BPI.Library.ITimer,
                                           IConfigIntListener,
                                           IConfigStrListener
  {
    public enum LaunchType
    {
      SmartHubSetup,
      TvSetup,
      OtherSetup,
    }

    /// <summary>
    ///   Register an DisclaimerAgreeChanged event handler
    /// </summary>
    /// <param name="handler">An EventHandler to register</param>
    /// <returns>none</returns>
    public void RegisterEventHandler(
      IDisclaimerChangedListener handler)
    {
      // Listeners are held weakly, so registering does not keep a listener alive; one that is
      // collected is skipped at notify time. Registering the same listener twice adds two entries
      // and it is then notified twice.
      lock (listDisclaimerChangedNotify)
      {
        listDisclaimerChangedNotify.Add(
          new WeakReference<IDisclaimerChangedListener>(
            handler));
        FSLogger.Debug(
          string.Format("RegisterEventHandler {0} Total : {1}",
                        handler, listDisclaimerChangedNotify.Count));
      }
    }

    /// <summary>
    ///   Unregister an DisclaimerAgreeChanged event handler
    /// </summary>
    /// <param name="handler">An EventHandler to unregister</param>
    /// <returns>none</returns>
    public void UnregisterEventHandler(
      IDisclaimerChangedListener handler)
    {
      lock (listDisclaimerChangedNotify)
      {
        // Removes every entry for this listener, including duplicates, then prunes entries whose
        // target has been collected, so the list only shrinks here.
        listDisclaimerChangedNotify.RemoveAll(item => (
                                                item.Get() == handler)
                                             );
        listDisclaimerChangedNotify.RemoveAll(item => (
                                                item.Get() == null)
                                             );
        FSLogger.Debug(
          string.Format("UnregisterEventHandler {0} Total : {1}",
                        handler, listDisclaimerChangedNotify.Count));
      }
    }

    /// <summary>
    ///    Display a message box if disclaimer revised info. is other case.
    /// </summary>
    /// <returns> none </returns>
    public void CheckDisclaimerRevised()
    {
      /// if defalut path case, do not need to show MessageBox.
      int isRevised;

      FSConfigAdapter.GetInstance().GetConfigInt(
        FSConfigAdapter.IntKey.DISCLAIMER_IS_REVISED, out isRevised);

      // The revised flag is cleared after the box is shown, so the notice appears once per
      // revision until the flag is set nonzero again.
      if (isRevised != 0)
      {
        int revisedType;

        FSConfigAdapter.GetInstance().GetConfigInt(
          FSConfigAdapter.IntKey.DISCLAIMER_REVISED_TYPE, out revisedType);

        string languageSet;

        FSConfigAdapter.GetInstance().GetConfigStr(
          FSConfigAdapter.StrKey.FALLBACK_LANGUAGE, out languageSet);

        // title
        string sidTitle = ResourceCommon.Text(
          ResourceCommon.TextType.TermAndPolish);

        // message
        string sidMsg = ResourceCommon.Text(
          ResourceCommon.TextType.COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE);

        // A revised type of 1 gets a fixed sentence; any other value is put into the "{0}" slot of
        // the mixed text, e.g. type 3 fills in "3". If that text resource is null, the
        // null-conditional leaves sidMsg with only the line breaks appended.
        if (revisedType == 1)
        {
          // When pp and tnc are modified together.
          sidMsg += "\n\n" + ResourceCommon.Text(
            ResourceCommon.TextType.TV_SID_EDEN_1_TERM_BEEN_UPDATED);
        }
        else
        {
          sidMsg += "\n\n" + ResourceCommon.Text(
            ResourceCommon.TextType.TV_SID_EDEN_MIX_TERMS_UPDATED)?.Replace("{0}", revisedType.ToString());
        }

        // The fallback language string is appended verbatim on its own line after the message.
        sidMsg += "\n" + languageSet;

        FSLogger.Debug("Show DisclaimerRevised MessageBox.");
        FSLogger.Debug("[Title] " + sidTitle);
        FSLogger.Debug("[Text] " + sidMsg);

        List<MessageBox.Button> listBtn = new List<MessageBox.Button>()
        {
          new MessageBox.Button(ResourceCommon.Text(
                                     ResourceCommon.TextType.Ok),
                                new MessageBox.Button.ButtonSelectHandler(
                                  OnRevisedBtnOk)
                               ),
        };

        new MessageBox(sidTitle, sidMsg, listBtn, 0).Show();

        // Cleared only after Show is called, so a failure while building the box leaves the flag
        // set and the notice is tried again next call.
        FSConfigAdapter.GetInstance().SetConfigInt(
          FSConfigAdapter.IntKey.DISCLAIMER_IS_REVISED, (int)0);
      }
    }

    /// <summary>
    ///   Check the agreed disclaimer of Viewing Data
    /// </summary>
    /// <returns>true if set DISCLAIMER_VIEWING True, false otherwise.</returns>
    public bool IsDisclaimerAgreeViewing()
    {
      // No cache means the stored JSON was missing or could not be parsed; that counts as not
      // agreed.
      if (DisclaimerDataCache == null)
      {
        return false;
      }

      if (DisclaimerDataCache.viewing == null)
      {
        return false;
      }

      FSLogger.Debug("DisclaimerAgree.viewing: " + DisclaimerDataCache.viewing);

      // Matching is case-insensitive, so "true", "True" and "TRUE" all count as agreed; any other
      // text counts as not agreed.
      return DisclaimerDataCache.viewing.ToUpperInvariant().Equals("TRUE");
    }

    /// <summary>
    ///   Show default value of app shortcut and calendar
    /// </summary>
    /// <returns>true if both T&C and PP have been set DISCLAIMER_AGREE True, false otherwise</returns>
    public bool IsDisclaimerAgreeDefault()
    {
      // On the SDK emulator consent is always reported as given, so callers never show setup or
      // warning flows there.
      if (FSSystemProperty.IsSdkEmulator)
      {
        FSLogger.Debug("IsSdkEmulator, IsDisclaimerAgreeDefault return true");

        return true;
      }

      if (DisclaimerDataCache == null)
      {
        return false;
      }

      if (DisclaimerDataCache.tnc == null)
      {
        return false;
      }

      if (DisclaimerDataCache.pp == null)
      {
        return false;
      }

      FSLogger.Debug("DisclaimerAgree.tnc: " + DisclaimerDataCache.tnc +
                     ", pp: " + DisclaimerDataCache.pp);

      // Both terms and privacy policy must be agreed; either one missing or not "true" gives
      // false.
      return DisclaimerDataCache.tnc.ToUpperInvariant().Equals("TRUE") &&
             DisclaimerDataCache.pp.ToUpperInvariant().Equals("TRUE");
    }

    /// <summary>
    ///   t and c or privacy policy still needed to be agreed.
    /// </summary>
    /// <param name="type">setup type</param>
    /// <returns>false if launch type is wonrg type, true otherwise</returns>
    /// <param name="actionType">target type</param>
    /// <returns>false if launch type is wonrg type, true otherwise</returns>
    /// <param name="application">target appId</param>
    /// <returns>false if launch type is wonrg type, true otherwise</returns>
    /// <param name="payload">payload list</param>
    /// <returns>false if launch type is wonrg type, true otherwise</returns>
    public bool Launch(
      LaunchType type,
      string actionType = null,
      string application = null,
      Dictionary<string, string> payload = null)
    {
      FSLogger.Debug("type: " + type.ToString());
      switch (type)
      {
        case LaunchType.SmartHubSetup:
          return LaunchSmartHubSetup();

        case LaunchType.TvSetup:
          return LaunchTvSetup();

        case LaunchType.OtherSetup:
          // OtherSetup needs a payload; without one nothing is launched and false is returned.
          if (payload != null)
          {
            return LaunchOtherSetup(actionType, application, payload);
          }
          return false;

        default:
          return false;
      }
    }

    /// <summary>
    ///  show CIS blocking popup if CIS global is Blocked.
    /// </summary>
    /// <returns>false if CIS is not blocked case, true otherwise</returns>
    public bool ShowCISBlock()
    {
      int cisBlock;
      FSConfigAdapter.GetInstance().GetConfigInt(
        FSConfigAdapter.IntKey.CIS_BLOCK, out cisBlock);

      FSLogger.Debug("cisBlock: " + cisBlock.ToString());
      // Any value other than the BLOCK setting, including an unset or failed read, means no block
      // and no popup.
      if (cisBlock != (int)FSConfigAdapter.CIS.BLOCK)
      {
        return false;
      }

      // The device-specific name goes into the regional blocking message; the checks run in order,
      // so the first matching device kind wins and plain TV is the fallback.
      string model = ResourceHelper.Text("SID_TV");
      if (FSSystemProperty.IsTheWall)
      {
        model = ResourceHelper.Text("COM_SID_THE_WALL");
      }
      else if (FSSystemProperty.IsProjector)
      {
        model = ResourceHelper.Text("PJT_SID_TV");
      }
      else if (FSSystemProperty.IsSmartMonitor)
      {
        model = ResourceHelper.Text("COM_SID_SMNT_CAAUG_MNT");
      }
      else if (FSSystemProperty.IsMLED)
      {
        model = ResourceHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED");
      }
      string sidMsg = string.Format(ResourceHelper.Text("PJT_SID_TV_NOT_FULLY_FUNCTION_REGION"), model);
      ToastPopup popup = new ToastPopup(sidMsg);
      popup.Show();
      return true;
    }

    /// <summary>
    /// Delay in the timer's units before listeners are told of a consent change, so a burst of
    /// changes produces one notification.
    /// </summary>
    private static readonly uint CHANGED_EVENT_DELAY = 1000;

    private DisclaimerAgreeData DisclaimerDataCache = null;

    private BPI.Library.CSTimer ChangedEventTimer = null;

    private List<WeakReference<IDisclaimerChangedListener>> listDisclaimerChangedNotify =
      new List<WeakReference<IDisclaimerChangedListener>>();

    private
    //
    //   Constructors
    //
    Disclaimer()
    {
      // The cache is filled before the listeners are registered, so it holds the stored state even
      // if no change event ever arrives.
      DisclaimerDataCache = GetDisclaimerAgree();

      FSConfigAdapter.GetInstance().RegisterConfigStrChanged(
        FSConfigAdapter.StrKey.DISCLAIMER_AGREE, this);
      FSConfigAdapter.GetInstance().RegisterConfigIntChanged(
        FSConfigAdapter.IntKey.DISCLAIMER_IS_REVISED, this);
    }

    //
    //   Finalizer
    //
    ~Disclaimer()
    {
      FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(
        FSConfigAdapter.StrKey.DISCLAIMER_AGREE, this);
      FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(
        FSConfigAdapter.IntKey.DISCLAIMER_IS_REVISED, this);
    }

    private
    //
    //   Implement methods
    //
    void NotifyDisclaimerAgreeChanged(FSEventManager.Object obj)
    {
      // Live targets are copied under the lock and called outside it, so a listener may register
      // or unregister from its callback without deadlock or changing the list mid-loop.
      List<IDisclaimerChangedListener> listTargets =
        new List<IDisclaimerChangedListener>();
      lock (listDisclaimerChangedNotify)
      {
        foreach (var item in listDisclaimerChangedNotify)
        {
          IDisclaimerChangedListener target;
          item.TryGetTarget(out target);
          if (target != null)
          {
            listTargets.Add(target);
          }
        }
      }
      using (new CheckTime("Notifying DisclaimerAgree Changed Event"))
      {
        foreach (var item in listTargets)
        {
          item.OnDisclaimerChanged(null);
        }
      }
    }
  }
}
