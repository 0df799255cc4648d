/*
 * Sends one event log entry synchronously through the TV logger and reports success as a bool. A
 * LoggerException is logged at debug level and any other exception as an exception; both return
 * false.
 */
using Tizen.TV.Logger;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    public class KPI
    {
        public bool SendKPI(string serviceName, string eventName, string category, string description)
        {
            try
            {
                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, eventName, category, description);

                return true;
            }
            catch (LoggerException ex)
            {
                Logger.Debug("MESSAGE :" + ex);
                return false;
            }
            catch (global::System.Exception ex)
            {
                Logger.Exception(ex);
                return false;
            }
        }
    }
}
