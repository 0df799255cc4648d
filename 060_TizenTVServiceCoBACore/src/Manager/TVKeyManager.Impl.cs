/*
 * Builds the TVKey operator data kept in the manager's JSON file cache, and passes status changes
 * on to listeners. BuildCache queries the operator profile and operator applications APIs to fill
 * a TVKeyCacheData. It and OnTVKeyCacheUpdated are given to the cache as its build and update
 * callbacks. OnTVKeyCacheUpdated logs the result and posts Notify through FSEventManager with the
 * enabled flag. Notify copies the live listeners under the listNotify lock and calls them after
 * releasing it. RegisterTVKeyStatusEvent subscribes to source and profile change signals, and each
 * signal asks the cache to rebuild asynchronously.
 */
using System;
using System.Collections.Generic;
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Security.CA;
    using Tizen.TV.Broadcast.TVService.Types;


    public sealed partial class TVKeyManager
    {
        /// <summary>
        /// Always returns a non-null object, filled only as far as it got. A null profile returns
        /// with enabled false and no URLs. Null applications returns with operator info filled but
        /// an empty opAppURL.
        /// </summary>
        private TVKeyCacheData BuildCache()
        {
            using (new CheckTime())
            {
                TVKeyCacheData rets = new TVKeyCacheData();

                try
                {
                    OperatorProfile tvkey = API.GetOperatorProfile();
                    if (tvkey == null)
                    {
                        FSLogger.Error("GetOperatorProfile FAILED.");
                        return rets;
                    }

                    // enabled starts true and is ANDed with each logo lookup, so it stays true
                    // only if both the Source and Guide lookups succeed. Both calls write name, so
                    // the Guide lookup's name is the one kept.
                    rets.opInfo.enabled = true;
                    rets.opInfo.enabled &= tvkey.GetOperatorLogo(OperatorProfile.OPLogoType.Source, out rets.opInfo.sourceLogoPath, out rets.opInfo.name);
                    rets.opInfo.enabled &= tvkey.GetOperatorLogo(OperatorProfile.OPLogoType.Guide, out rets.opInfo.guideLogoPath, out rets.opInfo.name);
                    // Reset before the scan, so the flag only turns true when a qualifying profile
                    // is found.
                    rets.opInfo.installedOperatorExist = false;
                    if (tvkey.GetInstalledOperatorProfiles(out List<OperatorProfile.OperatorProfileData> profiles))
                    {
                        FSLogger.Error($"GetInstalledOperatorProfiles profiles count {profiles?.Count}");
                        foreach (var profile in profiles)
                        {
                            // Profiles with slotId below 10 are ignored: slotId 3 is skipped,
                            // slotId 12 is checked.
                            if (profile.slotId < 10)
                            {
                                continue;
                            }
                            var count = 0;
                            Singleton<TVServiceManager>.GetInstance().GetServiceCountWithTVMode(profile.tvMode, ref count);
                            // The flag is never set back to false inside the loop, so one profile
                            // whose tvMode has at least one service is enough.
                            if (count > 0)
                            {
                                rets.opInfo.installedOperatorExist = true;
                            }
                        }
                    }
                    else
                    {
                        FSLogger.Error("GetInstalledOperatorProfiles failed");
                        rets.opInfo.installedOperatorExist = false;
                    }

                    FSLogger.Error($"TVKey OperatorInfo: return {rets.opInfo.enabled}, name '{rets.opInfo.name}', guide_logo '{rets.opInfo.guideLogoPath}', source_logo '{rets.opInfo.sourceLogoPath}',"
                        + $"installedOperatorExist '{rets.opInfo.installedOperatorExist}'");

                    // Queried after the operator info, so a failure here still returns the logos,
                    // name and installed flag already gathered.
                    OperatorApplications tvkeyApp = API.GetOperatorApplications();
                    if (tvkeyApp == null)
                    {
                        FSLogger.Error("GetOperatorApplications FAILED.");
                        return rets;
                    }

                    // Popup is collected here even though the public TVKeyApp enum has no Popup
                    // member.
                    OperatorApplications.OperatorAppType[] tvkeyappTypes = {
                        OperatorApplications.OperatorAppType.Guide,
                        OperatorApplications.OperatorAppType.Home,
                        OperatorApplications.OperatorAppType.Popup,
                        OperatorApplications.OperatorAppType.ChannelList,
                    };

                    foreach (var tvkeyappType in tvkeyappTypes)
                    {
                        OperatorApplications.Info tvkeyAppInfo = tvkeyApp.GetApplicationInfo(tvkeyappType);
                        // Only non-empty URLs are stored. A null or "" URL leaves that type
                        // absent, and CheckTVKeyAppSupport then reports it unsupported.
                        if (tvkeyAppInfo.applicationURL?.Length > 0)
                        {
                            FSLogger.Error($"TVKEY {tvkeyappType} is supported.");
                            rets.opAppURL[tvkeyappType] = tvkeyAppInfo.applicationURL;
                        }
                    }

                }
                catch(DllNotFoundException e)
                {
                    // A missing native library means TVKey is absent on this device, so it is
                    // logged at info level. Any URLs added before the throw remain in the result.
                    FSLogger.Info("TVKey is NOT Supported. " + e.Message);
                    rets.opInfo.enabled = false;
                }
                catch (Exception e)
                {
                    // Any other failure also disables operator info but keeps whatever was already
                    // filled in.
                    FSLogger.Error("Can't build cache " + e.Message);
                    rets.opInfo.enabled = false;
                }

                return rets;
            }
        }

        /// <summary>
        /// Runs with the data from BuildCache. The enabled flag is passed in the event object, and
        /// Notify reads it back from userdata.
        /// </summary>
        private void OnTVKeyCacheUpdated(TVKeyCacheData data)
        {
            FSLogger.Error($"TVKeyOpInfo {data.opInfo.enabled}, '{data.opInfo.name}', '{data.opInfo.guideLogoPath}', '{data.opInfo.sourceLogoPath}'");
            foreach (KeyValuePair<OperatorApplications.OperatorAppType, string> tvkeyApp in data.opAppURL)
            {
                FSLogger.Info($"TVKeyOpApp [{tvkeyApp.Key}]: '{tvkeyApp.Value}'");
            }

            FSEventManager.Send(Notify, new FSEventManager.Object(data.opInfo.enabled));
        }

        private void Notify(FSEventManager.Object obj)
        {
            // The unboxing cast relies on OnTVKeyCacheUpdated having passed a bool.
            bool opInfoEnabled = (bool)obj.userdata;
            List<ITVKeyStatusListener> notifyTargets = new List<ITVKeyStatusListener>();

            // Targets are copied under the lock so that listener callbacks run without holding it.
            // Collected references are skipped here but only pruned in UnregisterEventHandler.
            lock (listNotify)
            {
                foreach (var item in listNotify)
                {
                    item.TryGetTarget(out ITVKeyStatusListener target);
                    if (target != null)
                    {
                        notifyTargets.Add(target);
                    }
                }
            }

            using (new CheckTime($"Notifying TVKeyStatusChanged"))
            {
                foreach (var target in notifyTargets)
                {
                    target.OnTVKeyStatusChanged(opInfoEnabled);
                }
            }
        }


        /// <summary>
        /// Queued by the constructor on FSLazyThread; the object argument is unused. If the
        /// subscriber can't be obtained, nothing later triggers a signal-driven cache rebuild.
        /// </summary>
        private void RegisterTVKeyStatusEvent(object obj)
        {
            using (new CheckTime())
            {
                try
                {
                    tvkeySignalSubscriber = API.GetSignalSubscriber(OnTVKeySignalCallback);
                    if (tvkeySignalSubscriber == null)
                    {
                        FSLogger.Error("GetSignalSubscriber FAILED.");
                        return;
                    }

                    // Both subscriptions use Profile.Air, screen 0 and no user data.
                    tvkeySignalSubscriber.Subscribe(SignalSubscriber.SignalType.CHANGED_SOURCE_CHANGED, IntPtr.Zero, Profile.Air, 0);
                    tvkeySignalSubscriber.Subscribe(SignalSubscriber.SignalType.CHANGED_PROFILE, IntPtr.Zero, Profile.Air, 0);
                }
                catch(DllNotFoundException e)
                {
                    FSLogger.Info("TVKey is NOT Supported. " + e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't subscribe event " + e.Message);
                }
            }
        }

        /// <summary>
        /// Every signal type triggers a rebuild; the arguments are only logged. The
        /// null-conditional call covers a cache field cleared by the finalizer. Always returns 0.
        /// </summary>
        private int OnTVKeySignalCallback(SignalSubscriber.SignalType signal_type, Profile profile, ushort screenId, SignalData signal_data, IntPtr user_data)
        {
            FSLogger.Error($"{signal_type}, {profile}, {screenId}");

            using (new CheckTime($"TVKeySignalCallback [{signal_type}]"))
            {
                cache?.UpdateCacheAsync();
            }

            return 0;
        }
    }
}
