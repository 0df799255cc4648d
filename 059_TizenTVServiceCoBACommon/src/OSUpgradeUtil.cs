/*
 * Tracks two things: whether the device is in its first boot after an OS upgrade, and whether a
 * restore must be retried. It uses the FirstBootAfterOTM config value and two flag files under
 * DB.PATH_DATA. The upgrade state is read once at construction and then follows config changes.
 * The retry flag file exists between StartRestore and FinishRestore, so NeedToRetryRestore
 * returning true at a later start means a restore began without reaching FinishRestore.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public class OSUpgradeUtil : Singleton<OSUpgradeUtil>, IConfigIntListener
    {
        private readonly string osuFlagFile = DB.PATH_DATA + "/.osuflagfile";
        private readonly string retryFlagFile = DB.PATH_DATA + "/.retryFlagfile";
        private bool osuState = false;

        #region ctor/dtor
        /// <summary>
        /// Private, so the only instance is the one Singleton.GetInstance creates.
        /// </summary>
        private OSUpgradeUtil()
        {
            int osuFlag;

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FirstBootAfterOTM, out osuFlag);
            // Either source is enough: the flag file present, or the config value equal to 1.
            if (File.Exists(osuFlagFile) || osuFlag == 1)
            {
                osuState = true;
            }
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.FirstBootAfterOTM, this);
        }

        ~OSUpgradeUtil()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.FirstBootAfterOTM, this);
        }
        #endregion

        #region Public method

        public bool IsOSUpgrade()
        {
            return osuState;
        }

        public void FinishRestore()
        {
            if (File.Exists(retryFlagFile))
            {
                File.Delete(retryFlagFile);
            }
        }

        public void StartRestore()
        {
            if (false == File.Exists(retryFlagFile))
            {
                // Dispose closes the new empty file at once; only its presence matters.
                File.Create(retryFlagFile).Dispose();
            }
        }

        public bool NeedToRetryRestore()
        {
            return File.Exists(retryFlagFile);
        }
        #endregion


        #region IConfigIntListener

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("key: " + key + ", changedValue : " + changedValue);

            switch (key)
            {
                case FSConfigAdapter.IntKey.FirstBootAfterOTM:
                    {
                        try
                        {
                            if (changedValue == 1)
                            {
                                // A config value of 1 deletes the flag file, so from then on the
                                // config value alone marks the upgrade.
                                if (File.Exists(osuFlagFile))
                                {
                                    File.Delete(osuFlagFile);
                                }
                                osuState = true;
                            }
                            else
                            {
                                osuState = false;
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error(e);
                        }
                    }
                    break;
                default:
                    // Any other key throws; this class registers only FirstBootAfterOTM.
                    throw new Exception(String.Format("Unknown key:{0}", key));
            }
        }
        #endregion
    }
}
