/*
 * Keeps the clock's stored list files in step with the device's factory-reset and service-reset
 * counters. Init makes sure the data directory exists. CheckReset compares each counter saved in a
 * file with the current vconf value; when they differ, it deletes the installed and shown list
 * files and saves the new value. When the saved file cannot be read or parsed, either check just
 * records the current counter and deletes nothing.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Clock
{
	public class ClockUtil
	{
		public void Init()
		{
			FSLogger.Info("ClockUtil init");
			try
			{
				var dirInfo = new DirectoryInfo(Globals.FILE_PATH_DATAJSON);
				if (dirInfo.Exists == false)
				{
					dirInfo.Create();
					FSLogger.Info("di created " + Globals.FILE_PATH_DATAJSON);
				}


			}
			catch (Exception e)
			{
				FSLogger.Error(e.Message ?? "");
			}
		}

		/// <summary>
		/// func for checking factory_reset_cnt_saved and service restart
		/// </summary>
		public void CheckReset()
		{
			CheckFactoryReset();
			CheckServiceReset();
		}

		/// <summary>
		/// check whether factory_reset_cnt_saved has been changed and remove file
		/// </summary>
		public void CheckFactoryReset()
		{
			FSLogger.Info("CheckFactoryReset start");
			try
			{
				// A missing file throws here, as on first run, and the catch below saves the
				// current counter as the baseline.
				string fileFactoryfromFile = File.ReadAllText(Globals.FILE_CURRENT_FACTORY_COUNT);
				Vconf.GetInt(Globals.VCONF_KEY_FACTORY_RESET_COUNT, out int vconfFactoryCount);
				FSLogger.CheckTime($"Factory count [file:{fileFactoryfromFile}|vconf:{vconfFactoryCount}]");

				// Example: file text "3" and vconf value 4 trigger a delete and save "4".
				// Non-numeric file text makes Convert.ToInt32 throw, which goes to the catch.
				if (vconfFactoryCount != Convert.ToInt32(fileFactoryfromFile))
				{
					RemoveInfoFile();
					File.WriteAllText(Globals.FILE_CURRENT_FACTORY_COUNT, vconfFactoryCount.ToString());
				}

			}
			catch (Exception e)
			{
				FSLogger.Error(e.Message ?? "");
				Vconf.GetInt(Globals.VCONF_KEY_FACTORY_RESET_COUNT, out int curFactoryCount);
				FSLogger.CheckTime($"Factory count [vconf:{curFactoryCount}]");

				File.WriteAllText(Globals.FILE_CURRENT_FACTORY_COUNT, curFactoryCount.ToString());
			}
		}

		/// <summary>
		/// check whether the service reset count has been changed and remove file
		/// </summary>
		public void CheckServiceReset()
		{
			FSLogger.Info("CheckServiceReset start");
			try
			{
				string fileServicefromFile = File.ReadAllText(Globals.FILE_CURRENT_SERVICE_COUNT);
				Vconf.GetInt(Globals.VCONF_KEY_SERVICE_RESET_COUNT, out int vconfServiceCount);
				FSLogger.CheckTime($"Service count [file:{fileServicefromFile}|vconf:{vconfServiceCount}]");

				if (vconfServiceCount != Convert.ToInt32(fileServicefromFile))
				{
					// Both checks can call RemoveInfoFile in one CheckReset. The second call then
					// finds nothing left to delete.
					RemoveInfoFile();
					File.WriteAllText(Globals.FILE_CURRENT_SERVICE_COUNT, vconfServiceCount.ToString());
				}
			}
			catch (Exception e)
			{
				FSLogger.Error(e.Message ?? "");
				Vconf.GetInt(Globals.VCONF_KEY_SERVICE_RESET_COUNT, out int curServiceCount);
				FSLogger.CheckTime($"Service count [vconf:{curServiceCount}]");

				File.WriteAllText(Globals.FILE_CURRENT_SERVICE_COUNT, curServiceCount.ToString());
			}
		}

		/// <summary>
		/// remove reserved list information file. (only clock companion)
		/// </summary>
		private void RemoveInfoFile()
		{
			FSLogger.CheckTime("start remove sero clock info files");
			try
			{
				if (Directory.Exists(Globals.FILE_PATH_DATAJSON))
				{
					foreach (string file in Directory.GetFiles(Globals.FILE_PATH_DATAJSON))
					{
						FSLogger.CheckTime("file path : " + file);
						// Each returned path is compared exactly with the two list paths, so other
						// files in the directory are kept.
						if (Globals.FILE_CLOCK_INSTALLED_LIST == file ||
							Globals.FILE_CLOCK_SHOW_LIST == file)
						{
							File.Delete(file);
							FSLogger.CheckTime("Removed : " + file);
						}
					}
				}
			}
			catch (Exception e)
			{
				// A failed delete ends the loop, so later files are not removed in this pass.
				FSLogger.Error(e.Message ?? "");
			}
			FSLogger.CheckTime("finish remove sero clock info files");
		}
	}
}
