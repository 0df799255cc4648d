/*
 * Builds trees of view plugins from JSON descriptions and passes lifecycle calls down them. Create
 * makes a view under the given parent, sizes it from the "position" fraction string and calls
 * Compose. Compose looks up the "vivObj" class id through Instance, lets the plugin build itself,
 * then recurses into each "child" entry with a new sub-view. Destroy, Show and Hide walk the tree
 * children first, while Update touches one plugin. The constructor fills the registry through
 * LoadVIVDlls and subscribes to package install and update events, so later extension packages are
 * loaded too.
 */
using System;
using System.Linq;

using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Newtonsoft.Json.Linq;
using System.Globalization;

using Tizen.TV.Service.CoBA.Common;

using System.IO;
using Tizen.Applications;



namespace Tizen.TV.Service.VIV
{
    /// <summary>
    /// Class VIVManager creates and manages VIV view plugins
    /// </summary>
    public sealed partial class VIVManager : CoBA.Common.Singleton<VIVManager>
    {


        /// <summary>
        /// Shared registry from class id to factory agent. Instance reads it, and the loaders
        /// change it.
        /// </summary>
        VIVVersionManager vvm = new VIVVersionManager();
        /// <summary>
        /// Persisted snapshot of the registry's class ids, versions and package ids.
        /// </summary>
        VIVManagerCache vivCache = new VIVManagerCache();
        /// <summary>
        /// Metadata key that an application sets to "true" to have its package scanned for plugin
        /// DLLs.
        /// </summary>
        private static readonly string EXTENSION_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-viv-plugin";
        /// <summary>
        /// Privilege a package must hold before its DLLs are loaded.
        /// </summary>
        private static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";
        /// <summary>
        /// Kept so the finalizer can unsubscribe the same delegate instance it subscribed.
        /// </summary>
        EventHandler<PackageManagerEventArgs> packageEventHandler = null;


        /// <summary>
        /// Resolves the class id to its factory under lock(this) and calls the factory after the
        /// lock is released, so plugin construction does not hold the registry lock. An unknown
        /// class id gives null, and an exception from the factory is logged and also gives null.
        /// </summary>
        public ViewPlugin Instance(ViewPlugin parent, string classId, string instanceId)
        {
            using ( new CoBA.Common.CheckTime("ClassID:" + classId + ", InstanceID:" + instanceId) )
            {
                ViewPlugin vip = null;
                try
                {
                    DelegateFork oInstance = null;
                    lock (this)
                    {
                        if (!vvm.hashs.ContainsKey(classId))
                        {
                            FSLogger.Debug("Can't find the key Extension class:" + classId + ", CNT:" + vvm.hashs.Count);
                            return null;
                        }
                        oInstance = vvm.Data(classId);
                        if (oInstance == null)
                        {
                            FSLogger.Debug("Can't find the key Component class ");
                            return null;
                        }
                    }
                    vip =  oInstance(parent, instanceId);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return vip;
            }
        }


        /// <summary>
        /// Builds a root plugin from obj, which needs a "position" string; otherwise the resulting
        /// exception is logged and null is returned. The new view is added to parentView before
        /// Compose runs.
        /// </summary>
        public ViewPlugin Create(View parentView, JObject obj )
        {
            using ( new CoBA.Common.CheckTime("Create") )
            {
                try
                {
                    View view = new View();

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

        /// <summary>
        /// Returns null when the class id is unknown or anything throws, and the node is then left
        /// out of its parent's Child list. A child's own failure is caught in its recursive call,
        /// so its siblings are still composed.
        /// </summary>
        private ViewPlugin Compose(ViewPlugin parent, View view, JObject obj)
        {
            try
            {
                string vivObj = (string)obj["vivObj"]; 
                string id = (string)obj["id"];

                using( new CheckTime( "Compose " + vivObj + " / " + id ) )
                {
                    ViewPlugin plugin = CoBA.Common.Singleton<VIVManager>.GetInstance().Instance(parent, vivObj, id);
                    if( null == plugin )
                    {
                        return null;
                    }
                    // plugin.Create runs before any child sub-view is added to view.
                    plugin.Create( view, obj );

                    // A missing "child" key casts to null and ends the recursion.
                    JArray children = (JArray) obj["child"];
                    if ( null != children ) 
                    {
                        foreach (JToken child in children) 
                        {
                            JObject subObj = (JObject) child;
                            View subView = new View();

                            // Child positions are fractions of this node's view, not of the root
                            // view.
                            ParsePosition(view, subView, subObj["position"].ToString());
                            view.Add(subView);
                            ViewPlugin subPlugin = Compose(plugin, subView, subObj);

                            if( null != subPlugin )
                            {
                                plugin.Child.Add( subPlugin );
                            }
                            
                        }   
                    
                    }
                    
                    return plugin;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }


        /// <summary>
        /// Post-order: every child subtree is destroyed before the plugin itself. Show and Hide
        /// follow the same order.
        /// </summary>
        public void Destroy(ViewPlugin plugin)
        {
            using (new CoBA.Common.CheckTime("Destroy " + plugin.ClassID + " / " + plugin.InstanceID) )
            {
                foreach (ViewPlugin child in plugin.Child)
                {                    
                    CoBA.Common.Singleton<VIVManager>.GetInstance().Destroy( child );
                }
                plugin.Destroy();
            }    
        }

        public void Show(ViewPlugin plugin)
        {
            using (new CoBA.Common.CheckTime("Show " + plugin.ClassID + " / " + plugin.InstanceID) )
            {
                foreach (ViewPlugin child in plugin.Child)
                {                    
                    CoBA.Common.Singleton<VIVManager>.GetInstance().Show( child );
                }
                plugin.Show();
            } 
        }

        public void Hide(ViewPlugin plugin)
        {
            using (new CoBA.Common.CheckTime("Hide " + plugin.ClassID + " / " + plugin.InstanceID) )
            {
                foreach (ViewPlugin child in plugin.Child)
                {                    
                    CoBA.Common.Singleton<VIVManager>.GetInstance().Hide( child );
                }
                plugin.Hide();
            } 
        }

        /// <summary>
        /// Only the given plugin is updated; its children are not visited.
        /// </summary>
        public void Update(ViewPlugin plugin, JObject obj)
        {
            using (new CoBA.Common.CheckTime("Show " + plugin.ClassID + " / " + plugin.InstanceID) )
            {
                plugin.Update(obj);
            }  
        }

        /// <summary>
        /// Each of the four comma-separated values is a fraction of the parent's size, parsed with
        /// the invariant culture. Example: a 1920x1080 parent and "0.5,0.25,0.5,0.5" give position
        /// (960,270) and size (960,540). The int casts truncate, so 0.333 of 1920 becomes 639. If
        /// parsing stops early, the values read so far are kept and the rest stay 0, so "0.5,0.5"
        /// yields a zero size.
        /// </summary>
        private void ParsePosition(View parent, View child, string posStr)
        {
            float x = 0f;
            float y = 0f;
            float w = 0f;
            float h = 0f;
            string[] tokens = posStr.Split(new char[] { ',' });
            try
            {
                x = float.Parse(tokens[0], CultureInfo.InvariantCulture);
                y = float.Parse(tokens[1], CultureInfo.InvariantCulture);
                w = float.Parse(tokens[2], CultureInfo.InvariantCulture);
                h = float.Parse(tokens[3], CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            FSLogger.Debug(string.Format("pw={0}, ph={1}, x={2}, y={3}, w={4}, h={5}", parent.SizeWidth, parent.SizeHeight, x, y, w, h));
            child.Position2D = new Position2D((int)(parent.SizeWidth * x), (int)(parent.SizeHeight * y));
            child.Size2D = new Size2D((int)(parent.SizeWidth * w), (int)(parent.SizeHeight * h));
        }

        /// <summary>
        /// The registry is filled first; after that, one handler serves both install and update
        /// events.
        /// </summary>
        VIVManager() 
        {
            LoadVIVDlls();
            packageEventHandler = new EventHandler<PackageManagerEventArgs>(sm_CbProgessChanged);
            PackageManager.InstallProgressChanged += packageEventHandler;
            PackageManager.UpdateProgressChanged += packageEventHandler;
        }
        /// <summary>
        /// Removes the handler kept in packageEventHandler from both events.
        /// </summary>
        ~VIVManager()
        {
            PackageManager.InstallProgressChanged -= packageEventHandler;
            PackageManager.UpdateProgressChanged -= packageEventHandler;
            packageEventHandler = null;
        }
    }
}
