/*
 * A singleton that turns UI JSON into trees of view plug-ins and keeps those trees in step with
 * later JSON. Its constructor queues a background task that fills the class-id table and then
 * subscribes to package events. Instance looks up a class id under vpLock and calls the stored
 * factory delegate. Create and Insert build a plug-in from an entity's UIJson, while Compose and
 * AddChildren recurse through "child" arrays and place each child view with ParsePosition's
 * fractional "x,y,w,h" strings. Update reconciles existing children with new JSON by matching "id"
 * to InstanceID; Destroy, Show and Hide handle children before the node, and the focus methods
 * follow the FocusedChild chain.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.Applications;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed partial class ViewPluginManager : Singleton<ViewPluginManager>
    {
        /// <summary>
        /// Guards vvm between the loader thread, install events and callers of Instance and
        /// Verification.
        /// </summary>
        private readonly object vpLock = new object();

        /// A table(Dictionary) containing className and ViewPlugin_Delegation
        private ViewPluginVersionManager vvm = new ViewPluginVersionManager();

        /// ViewPlugin Cache Manager (Persistent Cache)
        private ViewPluginManagerCache vpCache = new ViewPluginManagerCache();

        private EventHandler<PackageManagerEventArgs> packageEventHandler = null;

        /// <summary>
        /// The load is queued on FSParallelThread, so the singleton is handed out before loading
        /// ends; lookups made earlier see an empty or partial table. Package events are subscribed
        /// only after LoadViewPluginDlls returns.
        /// </summary>
        private ViewPluginManager()
        {
            // If we move them to Static Construstor, NUICore can't find... so keep here...
            FSParallelThread.Task(o =>
            {
                LoadViewPluginDlls();

                packageEventHandler = new EventHandler<PackageManagerEventArgs>(sm_CbProgessChanged);
                PackageManager.InstallProgressChanged += packageEventHandler;
                PackageManager.UpdateProgressChanged += packageEventHandler;

                return null;
            }, null, false, 5000);
        }

        ~ViewPluginManager()
        {
            // The same delegate instance that was subscribed is removed, which is what makes the
            // unsubscription match.
            PackageManager.InstallProgressChanged -= packageEventHandler;
            PackageManager.UpdateProgressChanged -= packageEventHandler;
            packageEventHandler = null;
        }

        /// <summary>
        ///  ViewPlugin Instantiation
        /// </summary>
        /// <param name="parent">ViewPlugin parent ViewPlugin</param>
        /// <param name="classId">ViewPlugin classId</param>
        /// <param name="instanceId">ViewPlugin instanceId</param>
        /// <returns>maching ViewPluginObject</returns>
        public ViewPluginBase Instance(ViewPluginBase parent, string classId, string instanceId)
        {
            // Returns null for an empty class id, an unknown class id, a null delegate, or a
            // delegate that throws; the throw is logged.
            using (new CheckTime("ClassID:" + classId + ", InstanceID:" + instanceId))
            {
                ViewPluginBase ret = null;
                if (string.IsNullOrEmpty(classId))
                {
                    FSLogger.Debug("ClassID is Null");
                    return null;
                }

                try
                {
                    DelegateFork m_viewPluginFork = null;
                    lock (vpLock)
                    {
                        if (!vvm.hashs.ContainsKey(classId))
                        {
                            FSLogger.Debug("Can't find the key Extension class:" + classId + ", CNT:" + vvm.hashs.Count);
                            return null;
                        }

                        m_viewPluginFork = vvm.Data(classId);
                        if (m_viewPluginFork == null)
                        {
                            FSLogger.Debug("Can't find the key Component class ");
                            return null;
                        }
                    }

                    // The factory delegate runs after vpLock is released, so plug-in construction
                    // does not hold up the loader or other lookups.
                    ret = m_viewPluginFork(parent, instanceId);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return ret;
            }
        }

        public ViewPluginBase Create(View parentView, JObject obj)
        {
            using (new CheckTime("Create"))
            {
                try
                {
                    // Wraps obj's whole layout: a new View sized and placed from obj["position"]
                    // relative to parentView, then composed with no parent plug-in. Any exception
                    // is logged and null is returned.
                    FSLogger.Debug("uiJson : " + obj.ToString());
                    var view = new View();
                    ParsePosition(parentView, view, obj["position"].ToString());
                    parentView.Add(view);

                    return Compose(null, view, obj);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return null;
            }
        }

        private ViewPluginBase Compose(ViewPluginBase parent, View view, JObject obj)
        {
            try
            {
                // In this JSON form, "vpObj" holds the class id and "id" holds the instance id;
                // Create(parent, entity, parentView) reads the class id from "type" instead.
                var vpObj = (string)obj["vpObj"];
                var id = (string)obj["id"];
                using (new CheckTime("Compose " + vpObj + " / " + id))
                {
                    // Compose does not add the result to parent.Child; AddChildren does that for
                    // the caller.
                    var vp = Singleton<ViewPluginManager>.GetInstance().Instance(parent, vpObj, id);
                    if (vp == null)
                    {
                        return null;
                    }

                    vp.Create(view, obj);

                    JArray arr = null;
                    // Children are built only when "child" is present with non-blank text; a value
                    // that is not an array fails the cast and is caught below, returning null.
                    if (!string.IsNullOrWhiteSpace(obj["child"]?.ToString()))
                    {
                        arr = (JArray)obj["child"];
                    }

                    if (arr != null)
                    {
                        AddChildren(vp, arr);
                    }

                    return vp;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return null;
        }

        private float GetScale(float firstSize, float sceondSize)
        {
            // Zero in either size yields 1 to avoid dividing by zero; otherwise the ratio is
            // returned, so 1080 and 540 give 2.
            if (firstSize == 0 || sceondSize == 0)
            {
                return 1.0f;
            }
            else
            {
                return firstSize/sceondSize;
            }
        }

        // the child view is made in the center of parentview
        private FluxView CreateView(View pView, JObject json)
        {
            var view = new FluxView();
            view.ParentOrigin = ParentOrigin.Center;
            view.PivotPoint = PivotPoint.Center;
            view.PositionUsesPivotPoint = true;

            // The flag must be the exact string "true". Logic objects take the parent's full size,
            // and the others are placed from "position". With ParentOrigin and PivotPoint both
            // Center and PositionUsesPivotPoint set, the Position2D that ParsePosition assigns is
            // measured from the parent's centre to this view's centre.
            if (json["isLogicObject"]?.ToString() == "true")
            {
                FSLogger.Debug("isLogicObject true");
                view.Size2D = pView.Size2D;
            }
            else
            {
                FSLogger.Debug("isLogicObject false");
                ParsePosition(pView, view, json["position"]?.ToString());
            }

            return view;
        }

        /// <summary>
        /// Verify ExtensionClass's existence.
        /// </summary>
        /// <param name="classId">Extension class identifier</param>
        /// <returns>If the match of class is succeeded Ture else False</returns>
        public bool Verification(string classId)
        {
            // Reports only whether the class id is in the table right now, read under vpLock; any
            // exception gives false.
            if (string.IsNullOrEmpty(classId))
            {
                FSLogger.Debug("Can't find the key, classId is null");
                return false;
            }

            using (new CheckTime("Verify ViewPlugin"))
            {
                try
                {
                    lock (vpLock)
                    {
                        if (!vvm.hashs.ContainsKey(classId))
                        {
                            FSLogger.Debug("Can't find the key Extension class:" + classId + ", CNT:" + vvm.hashs.Count);
                            return false;
                        }

                        return true;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return false;
            }
        }

        /// <summary>
        ///   Create all views(ViewPlugins) from root ViewPlugin
        /// </summary>
        /// <param name="parent">If null, it'll be root(Document's root), </param>
        /// <param name="entity">Create ViewPlugin from this entity</param>
        /// <returns></returns>
        public ViewPluginBase Create(ViewPluginBase parent, Entity entity, View parentView)
        {
            if (entity == null)
            {
                FSLogger.Exception(new Exception("Entity should not be null!"));
            }

            using (new CheckTime("Create"))
            {
                FSLogger.Debug("ClassID: " + entity.ClassID + " ID: " + entity.ID + " InstanceID: " + entity.InstanceID + " UIJson: " + entity.CurrentElement?.UIJson);
                // An entity without UIJson produces nothing and returns null.
                if (entity.CurrentElement?.UIJson != null)
                {
                    JObject uiObj = JObject.Parse(entity.CurrentElement.UIJson);
                    FSLogger.Debug("uiJson : " + uiObj.ToString());
                    // The class id comes from the "type" key, and the instance id comes from the
                    // entity rather than from the JSON.
                    var vp = Singleton<ViewPluginManager>.GetInstance().Instance(parent, uiObj["type"]?.ToString(), entity.InstanceID);
                    if (vp != null)
                    {
                        FSLogger.Debug("ViewPlugin != null");
                        FluxView view = CreateView(parentView, uiObj);
                        vp.Create(view, entity);

                        if (parent != null)
                        {
                            parent.Child.Add(vp);
                        }

                        JArray arr = null;
                        if (!string.IsNullOrWhiteSpace(uiObj["child"]?.ToString()))
                        {
                            arr = (JArray)uiObj["child"];
                        }

                        if (arr != null)
                        {
                            AddChildren(vp, arr);
                        }

                        // A parent with zero width or height adopts the new view's size. Otherwise
                        // the view is scaled uniformly by parent height over view height, so a
                        // 540-high view in a 1080-high parent gets scale 2 on x and y and 1 on z;
                        // width is not considered.
                        if (parentView.Size.Width == 0 || parentView.Size.Height == 0)
                        {
                            FSLogger.Debug("parentViewSize == myViewSize");
                            parentView.Size2D = view.Size2D;
                        }
                        else
                        {
                            float scale = GetScale(parentView.Size.Height, view.Size.Height);
                            FSLogger.Debug(string.Format("ViewPlugin Resize scale : {0}!!!", scale));
                            view.Scale = new Vector3(1*scale, 1*scale, 1);
                        }

                        // The view joins parentView only after its plug-in, children and scale are
                        // set up.
                        parentView.Add(view);

                        return vp;
                    }
                    else
                    {
                        FSLogger.Error("Viewplugin is null");
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        ///<summary>
        /// Insert entity and execute Viewplugin's INSERT function
        /// Every inserted ViewPlugin should be make by using this function.
        ///</summary>
        /// <param name="root">Root ViewPlugin</param>
        /// <param name="parent">parent ViewPlugin which previous parameter</param>
        /// <param name="previous">this inserted ViewPlugin will located under previous's position </param>
        /// <param name="entity">Insert ViewPlugin's properties</param>
        /// <returns>Inserted ViewPlugin</returns>
        public ViewPluginBase Insert(ViewPluginBase root, ViewPluginBase parent, ViewPluginBase previous, Entity entity, View parentView)
        {
            // Works like Create, except that the plug-in is placed right after previous in the
            // parent's child list. It applies no size or scale adjustment and builds no "child"
            // entries.
            if (entity == null)
            {
                FSLogger.Exception(new Exception("Entity should not be null!"));
            }

            using (new CheckTime("Insert"))
            {
                FSLogger.Debug("ClassID: " + entity.ClassID + " ID: " + entity.ID + " InstanceID: " + entity.InstanceID + " UIJson: " + entity.CurrentElement?.UIJson);
                if (entity.CurrentElement?.UIJson != null)
                {
                    JObject uiObj = JObject.Parse(entity.CurrentElement.UIJson);
                    var vp = Singleton<ViewPluginManager>.GetInstance().Instance(parent, uiObj["type"]?.ToString(), entity.InstanceID);
                    if (vp != null)
                    {
                        FSLogger.Debug("VP != null");
                        FluxView view = CreateView(parentView, uiObj);
                        vp.Create(view, entity);

                        if (parent != null)
                        {
                            // IndexOf returns -1 when previous is null or not a child, so idx + 1
                            // is 0 and the new plug-in goes to the front.
                            int idx = parent.Child.IndexOf(previous);
                            parent.Child.Insert(idx + 1, vp);
                        }

                        parentView.Add(view);

                        return vp;
                    }
                    else
                    {
                        FSLogger.Error("Viewplugin is null");
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        ///  Update a child entity
        /// </summary>
        /// <param name="root">Root ViewPlugin</param>
        /// <param name="curr">ViewPlugin which must be present</param>
        /// <param name="entity">Update properties </param>
        /// <returns>Update is succressful return True, else False</returns>
        public bool Update(ViewPluginBase root, ViewPluginBase curr, Entity entity)
        {
            // Updates curr from the entity first, then reconciles its children against the
            // entity's UIJson. Returns false only when curr is null.
            using (new CheckTime("Update " + curr?.ClassID + " / " + curr?.InstanceID))
            {
                if (curr != null)
                {
                    JObject uiObj = JObject.Parse(entity?.CurrentElement?.UIJson);
                    FSLogger.Debug("uiJson : " + uiObj.ToString());

                    JArray arr = null;
                    if (!string.IsNullOrWhiteSpace(uiObj["child"]?.ToString()))
                    {
                        arr = (JArray)uiObj["child"];
                    }

                    // Update self
                    curr.Update(entity);

                    // Update Child
                    if (arr != null)
                    {
                        // skipRoot keeps the JSON overload from calling curr.Update again after
                        // the entity update above.
                        Update(curr, uiObj, skipRoot: true);
                    }
                    else
                    {
                        // remove all
                        List<ViewPluginBase> removeList = new List<ViewPluginBase>();
                        removeList.Clear();

                        // Without a child array, only children not in entity mode are destroyed
                        // and removed. Removal waits until after the loop because changing Child
                        // while enumerating it would throw.
                        foreach (var c in curr.Child)
                        {
                            if (!c.IsEntityMode)
                            {
                                removeList.Add(c);
                                Destroy(c);
                            }
                        }

                        foreach (var c in removeList)
                        {
                            curr.Child.Remove(c);
                        }
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Move the childs viewplugin
        /// </summary>
        /// <param name="root">Root ViewPlugin</param>
        /// <param name="parent">Parent VewPlugin</param>
        /// <param name="previous">Previous ViewPlugin, the curr must be move under this ViewPlugin</param>
        /// <param name="curr">Only ViewPlugin will be changed is this ViewPlugin</param>
        /// <returns>Move is succressful return True, else False</returns>
        public bool Move(ViewPluginBase root, ViewPluginBase parent, ViewPluginBase previous, ViewPluginBase curr)
        {
            using (new CheckTime("Move"))
            {
                // curr is removed first so that IndexOf gives previous's position in the shortened
                // list. For [A,B,C], moving A after C gives [B,C], C at 1, insert at 2, so
                // [B,C,A]; a null or absent previous puts curr at the front.
                parent.Child.Remove(curr);

                int idx = parent.Child.IndexOf(previous);
                parent.Child.Insert(idx + 1, curr);
                return true;
            }
        }

        /// <summary>
        ///  Destory the plugin and its childs
        /// </summary>
        /// <param name="plugin">ViewPlugin which must be destroyed</param>
        public void Destroy(ViewPluginBase plugin)
        {
            // Children are destroyed before the plug-in itself; the Child list is left as it is.
            using (new CheckTime("Destroy " + plugin.ClassID + " / " + plugin.InstanceID))
            {
                foreach (var c in plugin.Child)
                {
                    Singleton<ViewPluginManager>.GetInstance().Destroy(c);
                }

                plugin.Destroy();
            }
        }

        /// <summary>
        ///  Show the entity's ViewPlugin
        /// </summary>
        /// <param name="plugin">ViewPlugin which must be shown</param>
        public void Show(ViewPluginBase plugin)
        {
            // Children are shown before the plug-in itself.
            using (new CheckTime("Show " + plugin.ClassID + " / " + plugin.InstanceID))
            {
                foreach (var c in plugin.Child)
                {
                    Singleton<ViewPluginManager>.GetInstance().Show(c);
                }

                plugin.Show();
            }
        }

        /// <summary>
        ///  Hide the entity's ViewPlugin
        /// </summary>
        /// <param name="plugin">ViewPlugin which must be hidden</param>
        public void Hide(ViewPluginBase plugin)
        {
            // Children are hidden before the plug-in itself.
            using (new CheckTime("Hide " + plugin.ClassID + " / " + plugin.InstanceID))
            {
                foreach (var c in plugin.Child)
                {
                    Singleton<ViewPluginManager>.GetInstance().Hide(c);
                }

                plugin.Hide();
            }
        }

        /// <summary>
        /// Update entity to ViewPlugin and Parse layoutJson( Layout, Position, ...), If the action failed not complete yet.
        /// </summary>
        /// <param name="plugin">Target ViewPlugin</param>
        /// <param name="obj">Update this JObject</param>
        public void Update(ViewPluginBase plugin, JObject obj, bool skipRoot = false)
        {
            using (new CheckTime("Update " + plugin.ClassID + " / " + plugin.InstanceID))
            {
                // Returns early when the stored Json and obj are equal by object.Equals; no child
                // is touched in that case.
                if (object.Equals(plugin.Json, obj))
                {
                    FSLogger.Debug("No changes - END Update");
                    return;
                }

                if (!skipRoot)
                {
                    plugin.Update(obj);
                }

                JArray arr = null;
                if (!string.IsNullOrWhiteSpace(obj["child"]?.ToString()))
                {
                    arr = (JArray)obj["child"];
                }

                // Reconciliation works in three steps. accepted starts with every child JSON; each
                // existing child whose InstanceID matches a JSON "id" is updated if its Json
                // differs, and that JSON is dropped from accepted. Children with no match are
                // destroyed, and whatever stays in accepted is created. With children [a,b] and
                // JSON ids [b,c], b is updated, a destroyed and c added at the end of Child.
                List<ViewPluginBase> removeList = new List<ViewPluginBase>();
                List<JObject> accepted = new List<JObject>();

                if (arr != null)
                {
                    foreach (JObject o in arr)
                    {
                        accepted.Add(o);
                    }

                    foreach (var c in plugin.Child)
                    {
                        bool bRemove = true;
                        foreach (JObject o in arr)
                        {
                            if (string.Equals((string)o["id"], c.InstanceID))
                            {
                                if (!object.Equals(c.Json, o))
                                {
                                    Singleton<ViewPluginManager>.GetInstance().Update(c, o, false);
                                }

                                bRemove = false;
                                accepted.Remove(o);
                                break;
                            }
                        }

                        if (bRemove)
                        {
                            removeList.Add(c);
                        }
                    }

                    foreach (var c in removeList)
                    {
                        FSLogger.Debug("Removed child : " + c.ClassID + "@" + c.InstanceID);
                        plugin.Child.Remove(c);
                        Singleton<ViewPluginManager>.GetInstance().Destroy(c);
                    }

                    AddChildren(plugin, new JArray(accepted));
                }
                else
                {
                    // Without a child array, every child is removed and destroyed, with no
                    // IsEntityMode check, unlike the entity Update.
                    if (plugin.Child.Count > 0)
                    {
                        foreach (var c in plugin.Child)
                        {
                            removeList.Add(c);
                        }

                        foreach (var c in removeList)
                        {
                            FSLogger.Debug("Removed child : " + c.ClassID + "@" + c.InstanceID);
                            plugin.Child.Remove(c);
                            Singleton<ViewPluginManager>.GetInstance().Destroy(c);
                        }
                    }
                }
            }
        }

        private void AddChildren(ViewPluginBase plugin, JArray childList)
        {
            foreach (JObject o in childList)
            {
                View childView = new View();
                // "childnumber" must be present, since it is read without a null check. The
                // plug-in's ChildPosition answer wins unless it is "-1,-1,-1,-1", in which case
                // the child's own "position" is used.
                string pos = plugin.ChildPosition(o["childnumber"].ToObject<int>());
                if (string.Equals(pos, "-1,-1,-1,-1"))
                {
                    pos = o["position"]?.ToString();
                }

                ParsePosition(plugin.MyView, childView, pos);
                // The child view is attached to MyView before Compose, so the composed plug-in is
                // created inside an already parented view.
                plugin.MyView.Add(childView);
                var c = Compose(plugin, childView, o);
                if (c != null)
                {
                    FSLogger.Debug("Added child : " + c.ClassID + "@" + c.InstanceID);
                    plugin.Child.Add(c);
                }
            }
        }

        /// <summary>
        /// Set entity's focused value, if selectedVpObj is correct, the candidate's focused variable set true
        /// </summary>
        /// <param name="plugin">plugin ViewPlugin</param>
        /// <param name="focusedVpObj">canditdate focused ,normally classID+@+instanceID or "" String</param>
        public void SetFocus(ViewPluginBase plugin, string focusedVpObj, bool notifyEvent = true)
        {
            // "default" focuses something only when nothing in the subtree is focused, letting
            // plugin.SetFocus pick the target. "none" and "selected" unfocus the current deepest
            // focus, passing true to OnUnfocused only for "selected". Any other value is a
            // "ClassID@InstanceID" key checked on every node.
            using (new CheckTime("SetFocus " + focusedVpObj))
            {
                switch (focusedVpObj)
                {
                    case "default":
                    {
                        ViewPluginBase defaultTarget = GetFocus(plugin);
                        FSLogger.Debug("focusedVpObj : " + defaultTarget?.ClassID + " : " + defaultTarget?.InstanceID);
                        if (defaultTarget == null)
                        {
                            defaultTarget = plugin.SetFocus();
                            if (defaultTarget != null)
                            {
                                defaultTarget.OnFocused(notifyEvent);
                            }
                        }
                    }

                        break;

                    case "none":
                    {
                        ViewPluginBase prevFocusTarget = GetFocus(plugin);
                        FSLogger.Debug("focusedVpObj : " + prevFocusTarget?.ClassID + " : " + prevFocusTarget?.InstanceID);
                        if (prevFocusTarget != null)
                        {
                            if (prevFocusTarget.Focused)
                            {
                                prevFocusTarget.OnUnfocused(false, notifyEvent);
                            }
                        }
                    }

                        break;

                    case "selected":
                    {
                        ViewPluginBase prevSelectTarget = GetFocus(plugin);
                        FSLogger.Debug("focusedVpObj : " + prevSelectTarget?.ClassID + " : " + prevSelectTarget?.InstanceID);
                        if (prevSelectTarget != null)
                        {
                            if (prevSelectTarget.Focused)
                            {
                                prevSelectTarget.OnUnfocused(true, notifyEvent);
                            }
                        }
                    }

                        break;

                    default:
                        if (String.Equals(plugin.ClassID + "@" + plugin.InstanceID, focusedVpObj))
                        {
                            FSLogger.Debug("Focused : " + plugin.ClassID + "@" + plugin.InstanceID);
                            if (!plugin.Focused)
                            {
                                plugin.OnFocused(notifyEvent);
                            }
                        }
                        else
                        {
                            FSLogger.Debug("UnFocused : " + plugin.ClassID + "@" + plugin.InstanceID);
                            if (plugin.Focused)
                            {
                                plugin.OnUnfocused(false, notifyEvent);
                            }
                        }

                        if (plugin.Child.Count > 0)
                        {
                            foreach (var v in plugin.Child)
                            {
                                // Recursive calls always pass true for notifyEvent, whatever this
                                // call received.
                                Singleton<ViewPluginManager>.GetInstance().SetFocus(v, focusedVpObj, true);
                            }
                        }

                        break;
                }
            }
        }

        public void OnSelected(ViewPluginBase plugin)
        {
            FSLogger.Debug("SelectViewplugin");
            ViewPluginBase vp = GetFocus(plugin);
            if (vp != null)
            {
                vp.OnSelected();
            }
        }

        /// <summary>
        ///  Going future from root ViewPlugin, return the focused ViewPlugin  (Focus of focus)
        /// </summary>
        /// <param name="plugin">root plugin</param>
        /// <returns>focused viewplugin</returns>
        public ViewPluginBase GetFocus(ViewPluginBase plugin)
        {
            // Walks FocusedChild links down from plugin. It returns the last node only if it is
            // Focused, and returns null when a link points to a node missing from its parent's
            // Child list.
            FSLogger.Debug("GetViewPluginFocus");
            if (plugin == null)
            {
                FSLogger.Error("Plugin Null check");
                return null;
            }

            ViewPluginBase vp = plugin;

            while (true)
            {
                if (vp.FocusedChild == null)
                {
                    return vp.Focused ? vp : null;
                }

                if (!vp.Child.Contains(vp.FocusedChild))
                {
                    return null;
                }

                vp = vp.FocusedChild;
            }
        }

        public int MoveFocus(ViewPluginBase plugin, ViewPluginBase.KeyValue direction)
        {
            // Return codes: 0 means focus is unchanged, 1 means focus moved to nothing and the old
            // target is not unfocused here, 2 means a new target with no previous one, and 3 means
            // a new target and a previous one. The previous focus is read before plugin.MoveFocus
            // changes it, and the new target is focused before the old one is unfocused.
            int ret = 0;
            ViewPluginBase prevFocus = GetFocus(plugin);
            ViewPluginBase newFocus = plugin.MoveFocus(direction);

            FSLogger.Debug("MoveFocus " + prevFocus?.ClassID + "@" + prevFocus?.InstanceID + " ==> " + newFocus?.ClassID + "@" + newFocus?.InstanceID);

            if (prevFocus != newFocus)
            {
                ret = 1;
                if (newFocus != null)
                {
                    ret = 2;
                    newFocus.OnFocused(true);

                    FSLogger.Debug("Focused : " + newFocus.ClassID + "@" + newFocus.InstanceID);

                    if (prevFocus != null)
                    {
                        ret = 3;
                        prevFocus.OnUnfocused(false, true);

                        FSLogger.Debug("UnFocused : " + prevFocus.ClassID + "@" + prevFocus.InstanceID);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// BaseComponents.x's position parser
        /// </summary>
        /// <param name="parent">parent view for relative size</param>
        /// <param name="child">child view which posStr applied</param>
        /// <param name="posStr">posString like '0.1,0.2,0.3,0.4'</param>
        private void ParsePosition(View parent, View child, string posStr)
        {
            // The four values are fractions of the parent size, truncated to int. In a 1920x1080
            // parent, "0.1,0.2,0.5,0.5" gives position (192,216) and size (960,540); a blank
            // string fills the whole parent.
            float x = 0f;
            float y = 0f;
            float w = 0f;
            float h = 0f;

            // "" is not allow
            if (string.IsNullOrWhiteSpace(posStr))
            {
                x = y = 0f;
                w = h = 1.0f;
            }
            else
            {
                string[] posArr = posStr.Split(',');
                // A parse error or fewer than four parts is logged, and values parsed so far are
                // kept with the rest at zero, so "0.5,0.5" gives zero width and height.
                try
                {
                    x = float.Parse(posArr[0], CultureInfo.InvariantCulture);
                    y = float.Parse(posArr[1], CultureInfo.InvariantCulture);
                    w = float.Parse(posArr[2], CultureInfo.InvariantCulture);
                    h = float.Parse(posArr[3], CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            FSLogger.Debug($"pw={parent.SizeWidth}, ph={parent.SizeHeight}, x={x}, y={y}, w={w}, h={h}");
            child.Position2D = new Position2D((int)(parent.SizeWidth * x), (int)(parent.SizeHeight * y));
            child.Size2D = new Size2D((int)(parent.SizeWidth * w), (int)(parent.SizeHeight * h));
        }
    }
}
