/*
 * Builds the default resource priority that the controller uses when no user list is given. It
 * narrows the list to a single best video scaler and appends graphics as the last fallback. The
 * chipset string is read once from system config in the constructor, and it decides which scalers
 * are excluded.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Security;
using Tizen.TV.System;
using Tizen.TV.Multimedia.MediaPlayer;
using System.Linq;

namespace Tizen.TV.System.PAM
{
    internal class CustomPolicy
    {
        string chipset;

        public CustomPolicy()
        {
            chipset = Config.system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
            Log.Info(Define.LogTag, chipset);
        }

        public void GetPriorityList(ref List<PAMResource> list)
        {
            list.Remove(PAMResource.Graphics);

            if(chipset.Equals("OSCARP")){
                list.Remove(PAMResource.MainScaler);
                list.Remove(PAMResource.SubScaler2);
                list.Remove(PAMResource.SubScaler3);
            }

            // Resources whose resolution is below UHD are collected and then removed, so only
            // UHD-capable scalers stay as candidates.
            List<PAMResource> low_res_list = new List<PAMResource>();
            foreach (PAMResource resource in list)
            {
                if (ResourceChecker.GetResourceInfo(resource).resolution < DisplayResolution.DisplayUHD)
                {
                    low_res_list.Add(resource);
                }
            }
            list.RemoveAll(low_res_list.Contains);

            // The comparison is B against A, so resources with the higher overlay value sort
            // first. Only that first entry is kept before Graphics is appended.
            list.Sort((resourceA, resourceB)=>{
                ResourceChecker.ResourceInfo infoB = ResourceChecker.GetResourceInfo(resourceB);
                return infoB.overlay.CompareTo(ResourceChecker.GetResourceInfo(resourceA).overlay);
                });

            if (list.Count > 1) list.RemoveRange(1,list.Count-1);
            list.Add(PAMResource.Graphics);

            foreach (PAMResource e in list) {
                Log.Info(Define.LogTag, "["+ e.ToString() + "]" + "supportOverlay(" +ResourceChecker.GetResourceInfo(e).overlay.ToString() + ") resolution ("  +ResourceChecker.GetResourceInfo(e).resolution .ToString()  + ")");
            }
        }

        /// <summary>
        /// Clipping uses SubScaler1 only when it survived the priority filtering; otherwise None is
        /// returned.
        /// </summary>
        public PAMResource GetClipResource(ref List<PAMResource> list) {
            if (list.Contains(PAMResource.SubScaler1)) {
                return PAMResource.SubScaler1;
            }
            else {
                return PAMResource.None;
            }
        }
    }
}
