/*
 * Tracks which video resources from the resource manager can be used. A static list and info table
 * are built once by GetResourceList and shared by all instances until one of them is disposed.
 * Each instance subscribes to state changes for a resource's category through
 * RegisterStateChangeCallback, keeps one availability flag per resource, and raises OnConflict or
 * OnAvailable as those flags flip. A resource must be registered before its availability means
 * anything.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Security.Privilege;
using Tizen.TV.System.RscMgr;
using Tizen.TV.System.Config;

namespace Tizen.TV.System.PAM
{
    /// <summary>
    /// Event data naming the resource that has entered conflict or become available again.
    /// </summary>
    internal class ResourceEventArgs : EventArgs
    {
        public PAMResource PAMResource;
    }

    internal class ResourceChecker : global::System.IDisposable
    {
        /// <summary>
        /// Capabilities read once per video resource: overlay support, maximum resolution and
        /// maximum sampling format.
        /// </summary>
        public struct ResourceInfo
        {
            public bool overlay;
            public RmResolution resolution;
            public RmSamplingFormat format;
            public ResourceInfo(bool _overlay, RmResolution _resolution, RmSamplingFormat _format)
            {
                overlay = _overlay;
                resolution = _resolution;
                format = _format;
            }
        }
        /// <summary>
        /// Shared by all instances and filled only by GetResourceList; it stays null until that
        /// method runs.
        /// </summary>
        static Dictionary<PAMResource, ResourceInfo> InfoDic;
        /// <summary>
        /// Holds true for Available and false for Conflict, and only for resources passed to
        /// RegisterStateChangeCallback.
        /// </summary>
        Dictionary<PAMResource, bool> StateDic;
        /// <summary>
        /// Every subscribe call and every unsubscribe in Dispose is given this one delegate
        /// instance.
        /// </summary>
        private readonly RscManager.StateChangeCb stateChangeCB;
        /// <summary>
        /// The categories stateChangeCB is subscribed to, unsubscribed again on Dispose.
        /// </summary>
        private readonly HashSet<RmRscCategory> subscribedCategories = new();

        public event EventHandler OnConflict;
        public event EventHandler OnAvailable;

        private nint resourceState;
        private static string chipset;
        private static List<PAMResource> priorityList;

        /// <summary>
        /// A Conflict always clears the flag and raises OnConflict. Available raises OnAvailable
        /// only when the flag was false, so repeated reports collapse into one event: Conflict,
        /// Available, Available gives one OnConflict, then one OnAvailable.
        /// </summary>
        void ResourceStateChangeCB(nint rmResource, nint data)
        {
            PAMResource resource;
            RmResourceState state;

            resource = (PAMResource)RscManager.ResourceStateGetDeviceId(rmResource);
            state = (RmResourceState)RscManager.ResourceStateGetState(rmResource);

            Log.Error(Define.LogTag, "state change : [categoryId]" + RscManager.ConflictGetCategoryId(rmResource)
                        + " [deviceId]" + resource + " [state]" + state);

            if (state == RmResourceState.Conflict)
            {
                StateDic[resource] = false;

                var conflictArgument = new ResourceEventArgs { PAMResource = resource };
                OnConflict?.Invoke(this, conflictArgument);
            }
            if (StateDic[resource] == false && state == RmResourceState.Available)
            {
                StateDic[resource] = true;

                var argument = new ResourceEventArgs { PAMResource = resource };
                OnAvailable?.Invoke(this, argument);
            }
        }

        private bool disposedValue = false;

        public ResourceChecker()
        {
            stateChangeCB = new(ResourceStateChangeCB);
            StateDic = new();
            chipset = system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
            Log.Info(Define.LogTag, "chipset= "+chipset);
        }

        /// <summary>
        /// Builds the list and InfoDic on the first call and returns the same cached list
        /// afterwards, in the order the resource manager yields its entries. A failed query caches
        /// an empty list, which is not retried until Dispose drops it.
        /// </summary>
        public static List<PAMResource> GetResourceList()
        {
            if (priorityList is null)
            {
                priorityList = new List<PAMResource>();
                InfoDic = new Dictionary<PAMResource, ResourceInfo>();
                nint outResourceList = IntPtr.Zero;
    
                if (RscManager.GetResourceList(RmRscCategory.Video, out outResourceList) != (int)RmResultCode.ErrorNone)
                {
                    Log.Info(Define.LogTag, "empty list");
                }
                else
                {
                    nint firstResource = RscManager.ResourceListGetFirst(outResourceList);
                    if (firstResource == IntPtr.Zero)
                    {
                        Log.Info(Define.LogTag, "first resource is null");
                    }
                    else
                    {
                        while (firstResource != IntPtr.Zero)
                        {
                            PAMResource id = (PAMResource)RscManager.ResourceGetId(firstResource);
                            bool rscOverlay = RscManager.ResourceSupportOverlay(firstResource);
                            RmSamplingFormat rscFormat = RscManager.ResourceMaxSamplingFormat(firstResource);
                            RmResolution rscResolution = RscManager.ResourceGetMaxResolution(firstResource);

                            Log.Info(Define.LogTag, "[" + id + "]supportOverlay(" + rscOverlay + ") format(" + rscFormat + ") resolution (" + rscResolution + ")");

                            ResourceInfo info = new(rscOverlay, rscResolution, rscFormat);
                            InfoDic.Add(id, info);
                            priorityList.Add(id);

                            firstResource = RscManager.ResourceListGetNext(outResourceList);
                        }
                    }
                }

                if (outResourceList != IntPtr.Zero)
                {
                    RscManager.FreeResourceList(outResourceList);
                }
            }

            Log.Info(Define.LogTag, priorityList.Count.ToString());
            return priorityList;
        }

        /// <summary>
        /// GetResourceList must have run first; a resource it did not list throws
        /// KeyNotFoundException.
        /// </summary>
        public static ResourceInfo GetResourceInfo(PAMResource resource)
        {
            return InfoDic[resource];
        }
        /// <summary>
        /// Subscription is per category, and both sub scalers share SubMedia; unsupported resources
        /// are ignored. The initial state seeds StateDic, and Dictionary.Add throws if the same
        /// resource is registered twice.
        /// </summary>
        public void RegisterStateChangeCallback(PAMResource resource)
        {
            RmRscCategory category;
            RmResourceState state = (RmResourceState)(-1);
            switch(resource)
            {
                case PAMResource.MainScaler:
                    category = RmRscCategory.MainMedia;
                    break;
                case PAMResource.SubScaler1:
                case PAMResource.SubScaler2:
                    category = RmRscCategory.SubMedia;
                    break;
                case PAMResource.Graphics:
                    category = RmRscCategory.UI;
                    break;
                default:
                    Log.Error(Define.LogTag, "unsupported device");
                    return;
            }

            RscManager.SubscribeResourceStateChange(category,
                                                                    stateChangeCB,
                                                                    IntPtr.Zero);
            // The set stores each category once, so Dispose unsubscribes it only once.
            subscribedCategories.Add(category);
            Log.Info(Define.LogTag, "register cb " + category);

            RscManager.GetResourceState(resource, out state);

            if (state == RmResourceState.Available)
            {
                StateDic.Add(resource, true);
            }
            else if (state == RmResourceState.Conflict)
            {
                StateDic.Add(resource, false);
            }
            else
            {
                // Any other state leaves no entry, so GetAvailability returns false for this
                // resource.
                Log.Error(Define.LogTag, "not supported state : " + state);
            }

            Log.Info(Define.LogTag, "done");

        }

        public bool GetAvailability(PAMResource resource)
        {
            if (!StateDic.ContainsKey(resource))
            {
                Log.Error(Define.LogTag, "unsupported device");
                return false;
            }
            return StateDic[resource];
        }
        /// <summary>
        /// Only an explicit Dispose unsubscribes and clears StateDic. Both paths clear the static
        /// priorityList, so the next GetResourceList call rebuilds it and InfoDic.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (RmRscCategory category in subscribedCategories)
                    {
                        RscManager.UnsubscribeResourceStateChange(category, stateChangeCB);
                    }
                    StateDic.Clear();
                    StateDic = null;
                }

                priorityList?.Clear();
                priorityList = null;
                disposedValue = true;
            }
        }

        ~ResourceChecker()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }
}
