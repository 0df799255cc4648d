/*
 * Builds product-dependent messages. CombineProductText picks a device noun from the wall version,
 * the projector flag and the smart monitor flag, then inserts it into a localized template. The
 * two properties read their feature values once, cache them in static nullable fields, and log
 * each read.
 */
using Tizen.TV.Service.CoBA.Common;

using ServiceSystemProperty = Tizen.TV.Service.CoBA.Common.FSSystemProperty;
using Tizen;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceMessage
    {
		/// <summary>
		/// Null means the value has not been read yet. A failed read leaves it null, so the next
		/// access tries again.
		/// </summary>
		private static bool ? isSmartMonitor = null;
		private static int? wallVersion = null;

        public enum TextType : int
        {
            FunctionNotAvailable = 0,
        }

        public static string Text(TextType type)
        {
            switch(type)
            {
                case TextType.FunctionNotAvailable: return (ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE"));
            };

            FSLogger.Debug(string.Format("Wrong type !!! : {0}", type));
            return "";
        }

        /// <summary>
        /// The checks run in the order wall, projector, smart monitor, and the first match wins.
        /// For example, WallVersion 2 with IsSmartMonitor true still picks the wall text. The
        /// chosen word fills {0} of the template for combineTextId.
        /// </summary>
        public static string CombineProductText(string combineTextId)
        {
            string text =  ResourceSettingHelper.Text("SID_TV");
            if(WallVersion > 0)
            {
                text = ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED");
            }
            else if(FSSystemProperty.IsProjector)
            {
                text = ResourceSettingHelper.Text("PJT_SID_TV");
            }
            else if(IsSmartMonitor)
            {
                text = ResourceSettingHelper.Text("COM_SID_SMNT_CAAUG_MNT");
            }
            return string.Format(ResourceSettingHelper.Text(combineTextId), text);
        }

		public static bool IsSmartMonitor 
        { 
            get 
			{ 
				try
				{
					if (isSmartMonitor == null)
					{	
						isSmartMonitor = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
					}
					FSLogger.Error(string.Format("isSmartMonitor: {0}", isSmartMonitor));
					return (bool) isSmartMonitor; 
				}catch(System.Exception e)
				{
					FSLogger.Error(e);
				}
				// Reached only when the lookup or the cast throws; false is returned without being
				// cached.
				return false;
            }
        }

        public static int WallVersion
        { 
            get 
			{ 
				try
				{
					if (wallVersion == null)
					{	
						wallVersion = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
					}
					FSLogger.Error(string.Format("wallVersion: {0}", wallVersion));
					return (int) wallVersion; 
				}catch(System.Exception e)
				{
					FSLogger.Error(e);
				}
				// -1 fails the WallVersion > 0 check, so a failed read falls through to the
				// projector and monitor checks.
				return -1;
            }
        }
    }
}
