using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
    public class RouterController
    {
        // Function : This attribute is a unique instant in the current router management
        private static RouterController Instance = new RouterController();

        // Function: This attribute is used to cache the views on the client for which the apppplication will be reused

        private Dictionary<string, Dictionary<string, IBaseView>> routerHdlViewInsCache = null;

        // Function: This attribute is used to keep historical information of views
        //           the key is the router, witch map a stack of RouteInfo.
        private Dictionary<RouterBase, RouteInfoStack> routerHisMap = null;


        // Function: This attribute is used to keep a RouterBase object list,
        private List<RouterBase> routerHdlList = null;

        // Function: This attribute is used to save the current RouterBase object.
        //           In SAF, only one RouterBase object is displayed at the same time
        private RouterBase activeRouterHdl = null;

        #region >>>>>>>>>> Initialization > init()
        private RouterController()
        {
            init();
        }

        public static RouterController GetInstance()
        {
            return Instance;
        }

        // function: Initialization of all internal data structures
        private void init()
        {
            SAFLogger.Log("init routerCtrl");
            routerHdlList = new List<RouterBase>();
            routerHdlViewInsCache = new Dictionary<string, Dictionary<string, IBaseView>>();
            routerHisMap = new Dictionary<RouterBase, RouteInfoStack>();
        }

        #endregion <<<<<<<<<< Initialization – init()

        #region >>>>>>>>>> External interface(Open for client)
        // Function: Register a router handler of client into DLL
        public void SetRouterInstance(RouterBase obj)
        {
            if (obj == null)
            {
                SAFLogger.Log("RouterBase obj is null, fatal error. plz check");
                return;
            }
            SAFLogger.Log("Set client router Hdl" + obj.ID + " to activeRouterHdl");
            this.activeRouterHdl = obj;
            // The new handler becomes active at once, even if another one was active.
            this.routerHdlList.Add(obj);
            // The cache is keyed by ID, so handlers sharing an ID share one instance cache, while
            // each handler object gets its own history.
            if (!this.routerHdlViewInsCache.ContainsKey(obj.ID))
            {
                Dictionary<string, IBaseView> register = new Dictionary<string, IBaseView>();
                this.routerHdlViewInsCache.Add(obj.ID, register);
            }
            // Dictionary.Add throws if this same object is already registered, so each handler
            // must be registered only once.
            this.routerHisMap.Add(obj, new RouteInfoStack());
        }

        // Function: Getting the router handler based on the key
        private Dictionary<string, IBaseView> getRouterInsCache(RouterBase router = null)
        {
            // A null router means the active one. The result is null when the router's ID has no
            // cache entry.
            if (router == null)
            {
                router = this.activeRouterHdl;
            }
            Dictionary<string, IBaseView> cacheTable = null;
            this.routerHdlViewInsCache.TryGetValue(router.ID, out cacheTable);
            return cacheTable;
        }


        // ------------------------------------Back operation-------------------------------#
        // Function: Perform the back function on the specified Router handler

        // return: Returns true for success, and false for failure
        public bool Back(string routerID, bool isShowTgtView = true)
        {
            // 1. identify the Router
            SAFLogger.Log("BackRouterID = " + routerID);
            // Only the active router can go back; every step below works on the active router's
            // stack.
            if (activeRouterHdl == null || activeRouterHdl.ID != routerID)
            {
                SAFLogger.Log("activeRouterHdl = null or not on activeRouterHdl, activeRouterHdl.ID = "
                    + this.activeRouterHdl?.ID + ", backRouterID = "
                    + routerID);
                return false;
            }
            // 2. identify the current view
            RouteInfo curRouteInfo = this.getCurRouteInfo();

            // 3. identify the target view
            RouteInfo tgtRouteInfo = this.getBackTgtRouteInfo();

            // 4. operate the current view
            if (curRouteInfo == null || tgtRouteInfo == null)
            {
                SAFLogger.Log("curRouteInfo or tgtRouteInfo is null, return directly");
                return false;
            }

            ViewInfo curViewInfo = curRouteInfo.viewInfo;
            IBaseView curViewIns = curRouteInfo.viewInstance;

            // IsDestroyView on the leaving view decides whether it is destroyed and removed from
            // the cache, so the next Navigate creates it again, or only hidden, so the next
            // Navigate reuses it.
            if (curViewInfo.navigateViewInfo.IsDestroyView)
            {
                curViewIns.HideView(curViewInfo);
                curViewIns.DestroyView(curViewInfo);

                // remove the cache of curViewInfo:
                string tmpKey = "";
                tmpKey = this.makeMapKey(curRouteInfo.viewName, curViewInfo);
                this.getRouterInsCache().Remove(tmpKey);
            }
            else
            {
                curViewIns.HideView(curViewInfo);
            }

            // 5. Update the routeInfo
            RouteInfoStack stackTmp;
            // The pop comes after the current view is hidden or destroyed, so Peek(2) below still
            // means the entry under the new top.
            stackTmp = this.getViewStack(this.activeRouterHdl);
            if (stackTmp != null)
                stackTmp.Pop();
            else
                SAFLogger.Log("stack is null!!!!!!");

            // 6. Determine whether the target view needs to be displayed
            if (isShowTgtView)
            {
                // 7. operate the target view
                SAFLogger.Log("viewName =" + tgtRouteInfo.viewName);
                IBaseView tgtViewIns = tgtRouteInfo.viewInstance;
                // A subview or popup only paused the view beneath it when it opened, so going back
                // from one resumes that view instead of showing it again.
                if (curViewInfo.navigateViewInfo.ViewType == ViewType.SUBVIEW
                    || curViewInfo.navigateViewInfo.ViewType == ViewType.POPUPVIEW)
                {
                    SAFLogger.Log("will resume view");
                    // The target receives the ViewInfo of the view being left, not its own.
                    tgtViewIns.ResumeView(curViewInfo);
                }
                else
                {
                    // When the back target is a subview, its parent was hidden on the way forward,
                    // so after the pop the parent sits at Peek(2) and is the instance that gets
                    // shown.
                    if (tgtRouteInfo.viewInfo?.navigateViewInfo.ViewType == ViewType.SUBVIEW)
                    {
                        SAFLogger.Log("tgt view of Back is subview, get the instance of subview's parent");
                        // 7. operate the target view
                        RouteInfo tmpRoute = stackTmp?.Peek(2);
                        tgtViewIns = (tmpRoute != null) ? tmpRoute.viewInstance : null;
                    }
                    // ShowView is also given the leaving view's ViewInfo.
                    tgtViewIns.ShowView(curViewInfo);
                   
                }
                // Focus goes to the widget named in the leaving view's info, after the target is
                // visible.
                if (curViewInfo.currentViewInfo.FocusWidget != null)
                {
                    SAFLogger.Log("Set focus to Widget = " + curViewInfo.currentViewInfo.FocusWidget);
                    SAFFocusMgr.GetInstance().SetFocus(curViewInfo.currentViewInfo.FocusWidget);
                }
            }

            return true;
        }

        // Function: Perform the back function on the specified Router handler
        //           and the depth of back.
        //           the target visual strategy is followed by
        //           the strategy set by the view in DataModel
        public void Back(string routerID, int depth)
        {
            // Every step but the last skips showing its target, so only the final view is shown.
            // Example: depth 3 gives two silent backs, then one that shows. A depth of 0 or less
            // does nothing, and a failed step does not stop the loop.
            for (int i = 0; i < depth; i++)
            {
                if (i < depth - 1)
                {
                    SAFLogger.Log("not show tgt view, count = " + i);
                    this.Back(routerID, false);
                }
                else
                {
                    SAFLogger.Log("show tgt view, count = " + i);
                    this.Back(routerID, true);
                }
            }
        }
        // Function: Get the RouteInfo object currently on the top of the stack
        private RouteInfo getCurRouteInfo()
        {
            // Peek(1) is treated as the current view, the top of the history.
            RouteInfo ri = null;
            if (this.activeRouterHdl == null)
            {
                SAFLogger.Log("this.activeRouterHdl is null, Error!!!! return directly");
                return ri;
            }
            RouteInfoStack stackTmp = this.getViewStack(this.activeRouterHdl);
            if (stackTmp != null & stackTmp.Count > 0)
            {
                ri = stackTmp.Peek(1);
            }
            return ri;
        }

        // Function: Get the RouteInfo object of back target view.
        private RouteInfo getBackTgtRouteInfo()
        {
            // Peek(2) is treated as the view that Back returns to.
            RouteInfo ri = null;
            if (activeRouterHdl == null)
            {
                SAFLogger.Log("this.activeRouterHdl is null, Error!!!! return directly");
                return ri;
            }
            RouteInfoStack stackTmp = this.getViewStack(this.activeRouterHdl);
            if (stackTmp != null & stackTmp.Count > 0)
            {
                ri = stackTmp.Peek(2);
            }
            return ri;
        }

        // Function: Get the current view-related view instance.
        public IBaseView GetCurrentView()
        {
            IBaseView InsTable = null;
            RouteInfo curRouteInfo = this.getCurRouteInfo();
            if (curRouteInfo != null)
            {
                InsTable = curRouteInfo.viewInstance;
            }
            return InsTable;
        }

        public string getCurViewName()
        {
            string viewName = "";
            IBaseView curViewInstance = this.GetCurrentView();

            foreach (String key in this.getRouterInsCache().Keys)
            {
                IBaseView viewInstance;
                this.getRouterInsCache().TryGetValue(key, out viewInstance);
                if (viewInstance != null && curViewInstance != null)
                {
                    // Instances are matched by reference against the current view. The result is
                    // "" when nothing matches.
                    if (curViewInstance == viewInstance)
                    {
                        string[] str = key.Split('_');
                        viewName = str[0];
                        return viewName;
                    }
                }
            }
            return viewName;
        }

        // Function: Get the current view - related view parent view
        public View GetCurrentViewParent()
        {
            View viewContainer = null;
            RouteInfo curRouteInfo = this.getCurRouteInfo();
            if (curRouteInfo != null)
            {
                viewContainer = curRouteInfo.viewInfo.navigateViewInfo.ParentView;
            }
            return viewContainer;
        }

        // Function: Cleanup the history of the interface.
        public void ClearHistory(string routerID = null, bool clearCache = false)
        {


            RouterBase header = this.activeRouterHdl;
            if (routerID != null)
            {
                SAFLogger.Log("RouterId = " + routerID);
                header = this.getRouterHandler(routerID);
            }
            RouteInfoStack viewTmpStack = this.getViewStack(header);
            if (viewTmpStack == null)
            {
                return;
            }
            else
            {
                viewTmpStack.Clear();
                if (clearCache && this.getRouterInsCache(header) != null)
                {
                    SAFLogger.Log("Clear all of dicViewIntanceCache.count = " + this.getRouterInsCache(header).Count);
                    this.getRouterInsCache(header).Clear();
                }
            }

        }

        public RouterBase GetCurrentRouterHdl()
        {
            return this.activeRouterHdl;
        }

        // Function: Get the total number of views in the specified router
        public int GetListCount(string routerID = null)
        {
            RouterBase header = this.activeRouterHdl;
            if (routerID != null)
            {
                SAFLogger.Log("RouterId = " + routerID);
                header = this.getRouterHandler(routerID);
            }
            RouteInfoStack viewTmpStack = this.getViewStack(header);
            if (viewTmpStack == null)
            {
                // -1 means no history was found for the router, which is distinct from 0, an empty
                // history.
                return -1;
            }
            else
                return viewTmpStack.Count;
        }

        /*******************************  Navigation   Interface  *************************************/

        // Function: Navigating to a view with a string
        //           The class that inherits the IBaseView interface is required to be provided on the client side
        //           And the class is not in the namespace
        public IBaseView Navigate(string routerID, string viewName, ViewInfo viewInfo = null, Type[] typeArr = null, object[] objArr = null)
        {
            IBaseView tgtViewIns = null;
            // A null viewInfo returns null before the active router is switched.
            if (viewInfo == null) {
                return tgtViewIns;
            }

            // 1.update RouterHdl
            this.UpdateRouterHdl(routerID);

            bool isCache = false;

            // 2. Create or get target view instances and update related internal states.
            tgtViewIns = this.create(routerID, viewName, viewInfo, typeArr, objArr, out isCache);
            SAFLogger.Log(tgtViewIns == null ? "tgtViewIns = null " : "");
            if (tgtViewIns == null)
            {
                SAFLogger.Log("create target view instance failed, can't navigate");
                return tgtViewIns;
            }

            // 3. navigate to Target instance
            this.navigate(viewName, tgtViewIns, viewInfo, isCache);

            return tgtViewIns;
        }

        #endregion <<<<<<<<<< External interface(Open for client)

        #region >>>>>>>>>> navigate for internal private functions

        private IBaseView create(string routerID, string viewName, ViewInfo viewInfo, Type[] typeArr, object[] objArr, out bool isCache)
        {
            IBaseView tgtViewIns = null;
            SAFLogger.Log("Create view instant " + viewName);

            // 1. Gets the key value, which is the viewName + ViewID
            string key = "";
            key = this.makeMapKey(viewName, viewInfo);

            // 2. Determine whether the
			// target interface cache class instance needs to be Retrieved.
            if (this.getRouterInsCache().ContainsKey(key)
                && !viewInfo.navigateViewInfo.IsReplaceHistory)
            {
                SAFLogger.Log(" Will getCacheView ");
                isCache = true;
                tgtViewIns = this.getCacheView(viewName, viewInfo);
            }
            else
            {
                isCache = false;
                // 3. create the target view ins
                tgtViewIns = this.createView(viewName, viewInfo, typeArr, objArr);
            }
            return tgtViewIns;
        }

        // target view handler
        private bool navigate(String viewName, IBaseView tgtViewInstance, ViewInfo viewInfo, bool isCacheView)
        {
            SAFLogger.Log("tgt ViewName: " + viewName + ", tgtViewInstance = " + tgtViewInstance.GetType());
            bool ret = false;
            RouteInfoStack stackTmp = this.getViewStack(this.activeRouterHdl);
            if (stackTmp == null)
            {
                return ret;
            }

            RouteInfo curRouteInfo = this.getCurRouteInfo();
            IBaseView curViewIns = curRouteInfo?.viewInstance;
            ViewInfo curViewInfo = curRouteInfo?.viewInfo;

            // 5.  replace the specified history
            //    happens, when target view need to pop out some history views(inclur current view), and navigate to target view.
            SAFLogger.Log("isReplaceHistory = " + viewInfo?.navigateViewInfo.IsReplaceHistory);
            if (viewInfo != null && viewInfo.navigateViewInfo.IsReplaceHistory)
            {
                SAFLogger.Log("Will destroyCurrentView");
                // With IsReplaceHistory the current view is destroyed and popped first, so the
                // pause/hide step below acts on the view that was beneath it; only one entry is
                // removed.
                this.destroyView(curRouteInfo, curViewInfo);
                stackTmp.Pop();

                curRouteInfo = this.getCurRouteInfo();
                curViewIns = curRouteInfo?.viewInstance;
                curViewInfo = curRouteInfo?.viewInfo;
            }

            // 6. pause the source view for popup or subview targets, otherwise hide it
            if ((viewInfo != null && viewInfo.navigateViewInfo.ViewType == ViewType.POPUPVIEW)
                || (viewInfo != null && viewInfo.navigateViewInfo.ViewType == ViewType.SUBVIEW))
            {
                SAFLogger.Log("tgtViewType is popup or subview, PauseView srcview");
                curViewIns?.PauseView(curViewInfo);
            }
            else
            {
                SAFLogger.Log("tgtViewType is default, HideView lastview");
                // Forward navigation from a subview hides the subview's parent (Peek(2)), while
                // the subview itself stays on the stack untouched.
                if (curViewInfo?.navigateViewInfo.ViewType == ViewType.SUBVIEW)
                {
                    SAFLogger.Log("srcview is subview , will hide the parent of the subview");
                    RouteInfo parentRoute = stackTmp.Peek(2);
                    IBaseView parentIns = parentRoute?.viewInstance;
                    ViewInfo parentInfo = parentRoute?.viewInfo;
                    parentIns?.HideView(parentInfo);
                }
                else
                {
                    SAFLogger.Log("srcview is default view , will hide srcview");
                    curViewIns?.HideView(curViewInfo);
                }
            }

            // 7. push
            SAFLogger.Log("pushView");
            // The push happens before RenderView and ShowView, so during those calls
            // GetCurrentView already returns the target.
            this.pushView(tgtViewInstance, viewName, viewInfo);

            // 8. operate the target view instance.
            // 8.1 render
            if (!isCacheView || (viewInfo != null && viewInfo.navigateViewInfo.IsReplaceHistory))
            {
                SAFLogger.Log("if isCache = false or IsReplaceHistory = true, need renderView again");
                tgtViewInstance.RenderView(viewInfo);
            }

            // 8.2 Show the tgt view
            SAFLogger.Log("ShowView");
            tgtViewInstance.ShowView(viewInfo);

            // 9. save the instance of View ins into cache
            string key = this.makeMapKey(viewName, viewInfo);
            // Only newly created instances are added; a cached instance is already stored under
            // this key.
            if (!isCacheView)
            {
                this.getRouterInsCache()[key] = tgtViewInstance;
            }
            return ret;
        }


        // update RouterHdl
        public void UpdateRouterHdl(string routerID, bool needClearCache = true)
        {
            // Save the current
			// Router identifier for the incoming view,
			// and some internal switch statements
            SAFLogger.Log("RouterID = " + routerID + ", needClearCache = " + needClearCache);
            if (this.activeRouterHdl != null)
            {
                SAFLogger.Log("this.activeRouterHdl.ID = "
                    + this.activeRouterHdl.ID
                    + ", routerID = "
                    + routerID);
                // The same routerID changes nothing and keeps the cache.
                if (!this.activeRouterHdl.ID.Equals(routerID))
                {
                    SAFLogger.Log("A new router handler is enter");
                    // The cache is cleared before the switch, while getRouterInsCache() still
                    // resolves to the outgoing router, so it is the old router's instances that
                    // are dropped.
                    if (needClearCache && this.getRouterInsCache() != null)
                    {
                        SAFLogger.Log("needClearCache = true");
                        this.getRouterInsCache().Clear();
                    }
                    SAFLogger.D("Test log: Get the new handler with routerID = " + routerID);
                    RouterBase newHdl = this.getRouterHandler(routerID);
                    SAFLogger.D("Test log: Set new RouterHandler to activeRouterHdl");
                    // An unregistered routerID leaves activeRouterHdl null.
                    this.activeRouterHdl = newHdl;
                }
            }
            else
            {
                SAFLogger.Log("ActiveRouterHdl is null, set with routerID");
                this.activeRouterHdl = this.getRouterHandler(routerID);

            }
        }


        // Function: Get the view history recorded by our internal
		// framework according to the specified Router
		
        private RouteInfoStack getViewStack(RouterBase routerHdl)
        {
            RouteInfoStack viewTmpStack = null;
            if (routerHdl == null)
            {
                SAFLogger.Log("routerHdl is null");
                return viewTmpStack;
            }
            SAFLogger.Log(this.routerHisMap.TryGetValue(routerHdl, out viewTmpStack) ?
                "Get the ViewHistory List of routerHdl successfully"
                : "Get the ViewHistory List failed");
            if (viewTmpStack == null)
            {
                SAFLogger.Log("Not find the view history List of routerHdl = " + routerHdl.ID);
            }
            return viewTmpStack;
        }

        // Function: Create a instance of the target view, based on the incoming ViewName
        //           and related parameters
        private IBaseView createView(String viewName,
            ViewInfo viewInfo = null,
            Type[] typeArr = null,
            object[] objArr = null)

        {
            IBaseView tgtViewIns = null;
            if (viewInfo == null)
            {
                SAFLogger.Log("Error, viewInfo is null");
                return tgtViewIns;
            }
            tgtViewIns = this.activeRouterHdl?.createViewInstance(viewName, typeArr, objArr);
            SAFLogger.Log(tgtViewIns == null ? "createViewInstance return null" : "");
            return tgtViewIns;
        }

        // Function: To destroy the current displayed view,
		// to destroy is means to reclaim memory, remove the cache,
		// and stop logical processing.
        // return: Returns true as success
        private bool destroyView(RouteInfo routeInfo, ViewInfo viewInfo = null)
        {
            SAFLogger.Log("destroyCurrentView");
            if (routeInfo == null)
            {
                return false;
            }

            IBaseView viewInstance = routeInfo.viewInstance;
            SAFLogger.Log("destroyCurrentView viewInstance");
            if (viewInstance != null)
            {
                SAFLogger.Log("destroyCurrentView viewInstance is not empty");
                // The view is hidden before it is destroyed, and its cache key is removed so it is
                // never reused. A null instance leaves the cache untouched, and the method still
                // returns true.
                viewInstance.HideView(viewInfo);
                viewInstance.DestroyView(viewInfo);

                // remove the cache of curViewInfo:
                string key = "";
                key = this.makeMapKey(routeInfo.viewName, viewInfo);
                this.getRouterInsCache().Remove(key);
            }
            return true;
        }

        //Function：Fetching cached viewInstance based on keywords.
        private IBaseView getCacheView(String viewName, ViewInfo viewInfo)
        {
            IBaseView tgtViewInstance = null;
            string key = this.makeMapKey(viewName, viewInfo);
            tgtViewInstance = this.getRouterInsCache()[key];
            return tgtViewInstance;
        }

        // Function：Updates the router history information
        // The current router information is explored
        // by pushing the current router information onto the stack
        // Note: This operation is performed before the target view is displayed
        private void pushView(IBaseView obj, String viewName, ViewInfo viewInfo = null)
        {
            RouteInfoStack viewTmpStack = this.getViewStack(this.activeRouterHdl);
            if (viewTmpStack == null)
            {
                SAFLogger.Log("getViewStack(this.activeRouterHdl) return null, Error!!!! return  directly");
                return;
            }
            RouteInfo routeInfo = new RouteInfo();
            routeInfo.viewInfo = viewInfo;
            routeInfo.viewInstance = obj;
            routeInfo.viewName = viewName;
            SAFLogger.Log("push view into stack[" + this.activeRouterHdl.ID + "], view name = " + viewName);
            viewTmpStack.Push(routeInfo);
        }

        //Functional: Make the map key
        // return: the result of map key
        private String makeMapKey(String viewName, ViewInfo viewInfo)
        {
            SAFLogger.Log("viewInfo.navigateViewInfo.ViewID = " + viewInfo?.navigateViewInfo?.ViewID);
            string resultKey = "";
            // Example: viewName "Home" with ViewID "2" gives "Home_2"; a null or empty ViewID
            // gives "Home". The same view name with different ViewIDs therefore gets separate
            // cached instances.
            if (viewInfo != null && viewInfo.navigateViewInfo?.ViewID != null && !String.IsNullOrEmpty(viewInfo?.navigateViewInfo?.ViewID))
            {
                SAFLogger.Log("navigateview.ViewID = " + viewInfo?.navigateViewInfo?.ViewID);
                resultKey = viewName + "_" + viewInfo?.navigateViewInfo?.ViewID;
            }
            else
            {
                SAFLogger.Log("");
                resultKey = viewName;
            }
            SAFLogger.Log("makeMapKey key = " + resultKey);
            return resultKey;
        }

        // Functional: Find a RouterHandler from the object array by ID.
        //if the router handler has find, it will return routerHdl, else return null.
        private RouterBase getRouterHandler(string routerID)
        {
            RouterBase targetHdl = null;
            foreach (RouterBase curHdl in this.routerHdlList)
            {
                // The first handler in registration order with an ordinally equal ID wins. The
                // result is null when none matches.
                if (curHdl.ID.Equals(routerID))
                {
                    targetHdl = curHdl;
                    break;
                }
            }
            if (targetHdl == null)
            {
                SAFLogger.Log("Do not find the routerHandler, Plz check!!");
            }
            return targetHdl;
        }


        #endregion <<<<<<<<<< navigate for internal private functions

    }
}
