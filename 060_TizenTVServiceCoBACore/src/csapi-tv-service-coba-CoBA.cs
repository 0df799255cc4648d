/*
 * Dispatches component-level events for launcher tiles and provides the pieces those tiles use.
 * ComponentObserver registers itself with the entity observer and maps entity pre- and
 * post-conditions to component event types. It forwards them to weakly held listeners grouped into
 * bit-mask buckets, and it remembers the parent of the element focused by the latest Begin. Cache
 * reads and writes whole text files, and CompDummy with its element and cache forms a hidden
 * placeholder that has no items. CompAppLayerControl attaches Move and Remove menu items to each
 * component it adds; the Remove item asks for confirmation in a message box before removing the
 * tile or switching TVPLUS off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Each value sets a single bit n, and bit n selects bucket n in ComponentObserver's listener
    /// table. Event bits run from 1 to 10 and notify bits from 11 to 13, so they can be OR-ed
    /// together. For example, Focused | Selected = 2 | 8 = 10, which subscribes to buckets 1 and 3.
    /// </summary>
    public class Mask
    {
        public class EventType
        {
            public static readonly uint Focused = 1 << 1;
            public static readonly uint Unfocused = 1 << 2;
            public static readonly uint Selected = 1 << 3;
            public static readonly uint Run = 1 << 4;
            public static readonly uint MenuSet = 1 << 5;
            public static readonly uint AddItem = 1 << 6;
            public static readonly uint UpdateItem = 1 << 7;
            public static readonly uint InsertItem = 1 << 8;
            public static readonly uint Show = 1 << 9;
            public static readonly uint Hide = 1 << 10;
        }

        public class NotifyType
        {
            public static readonly uint Run = 1 << 11;
            public static readonly uint Exit = 1 << 12;
            public static readonly uint MenuSelected = 1 << 13;
        }
    }

    /// <summary>
    /// Class to provide event related with Component
    /// </summary>
    public class ComponentObserver : Singleton<ComponentObserver>, IEntityListenter
    {
        /// <summary>
        /// The keys are 1 to 14, and the constructor fills every key, so lookups with those keys
        /// never miss. Weak references mean that subscribing does not keep a listener alive.
        /// Entries whose target has been collected stay in the bucket until an unsubscribe on that
        /// bucket prunes them. The dictionary is also the lock object for every access.
        /// </summary>
        private Dictionary<int, List<WeakReference<IComponentListener>>> dicType = new Dictionary<int, List<WeakReference<IComponentListener>>>();
        private Component lastFocusedComponent = null;
        protected ComponentObserver()
        {
            // All 14 lists are created up front so that the subscribe and unsubscribe loops can
            // index dicType[i] without checking for the key.
            for (int index = 1; index <= 14; index++)
            {
                dicType[index] = new List<WeakReference<IComponentListener>>();
            }
            // Registering in the constructor makes entity events flow as soon as the singleton
            // exists. The finalizer below undoes this registration.
            Singleton<EntityObserver>.GetInstance().SubscribeListener(this);
        }

        ~ComponentObserver()
        {
            Singleton<EntityObserver>.GetInstance().UnsubscribeListener(this);
        }

        /// <summary>
        /// For each i from 1 to 14, a set mask bit i adds one weak reference to bucket i. The
        /// default all-ones mask therefore subscribes to all 14 buckets, and bit 0 and bits above
        /// 14 are ignored. Subscribing the same listener twice adds a second entry, so it is called
        /// twice per event.
        /// </summary>
        public void SubscribeListener(IComponentListener listener, uint mask = 0xFFFFFFFF)
        {
            lock (dicType)
            {
                for (int i = 1; i <= 14; i++)
                {
                    if ((mask & (1 << i)) != 0)
                    {
                        dicType[i].Add(new WeakReference<IComponentListener>(listener));
                    }
                }
            }
        }

        /// <summary>
        /// In every masked bucket, this removes all entries for which Ext.Get returns the listener,
        /// duplicates included. It then drops entries for which Ext.Get returns null. Buckets
        /// outside the mask keep their entries.
        /// </summary>
        public void UnsubscribeListener(IComponentListener listener, uint mask = 0xFFFFFFFF)
        {
            lock (dicType)
            {
                for (int i = 1; i <= 14; i++)
                {
                    if ((mask & (1 << i)) != 0)
                    {
                        dicType[i].RemoveAll(item => Ext.Get(item) == listener);
                        dicType[i].RemoveAll(item => Ext.Get(item) == null);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the live targets of the bucket keyed by the event's integer value into a new list
        /// while holding the lock. Callers invoke the listeners only after the lock is released, so
        /// a listener may subscribe or unsubscribe inside its callback. An integer value outside 1
        /// to 14 has no bucket, and the lookup throws.
        /// </summary>
        private List<IComponentListener> Listener(CompEventType type)
        {
            List<IComponentListener> listeners = new List<IComponentListener>();
            lock (dicType)
            {
                foreach (WeakReference<IComponentListener> listener in dicType[(int)type])
                {
                    listener.TryGetTarget(out IComponentListener value);
                    if (value != null)
                    {
                        listeners.Add(value);
                    }
                }
            }
            return listeners;
        }

        /// <summary>
        /// Takes the same kind of snapshot for notifications, with the bucket chosen by the
        /// notification type's integer value.
        /// </summary>
        private List<IComponentListener> Listener(CompNotifyType type)
        {
            List<IComponentListener> listeners = new List<IComponentListener>();
            lock (dicType)
            {
                foreach (WeakReference<IComponentListener> listener in dicType[(int)type])
                {
                    listener.TryGetTarget(out IComponentListener value);
                    if (value != null)
                    {
                        listeners.Add(value);
                    }
                }
            }
            return listeners;
        }

        internal bool CheckPreCondition(CompEventType eventType, object obj)
        {
            switch (eventType)
            {
                case CompEventType.Begin:
                    Element element = obj as Element;
                    // Begin is treated as the start of focus. The focused element's parent is
                    // remembered as the last focused component before listeners run. A focus that
                    // names no Element (the portrait view's launcher/preview ids) leaves none.
                    lastFocusedComponent = element?.Parent as Component;
                    FSLogger.Debug("Last Focused Component : " + lastFocusedComponent?.ID);
                    break;
                default:
                    /* do nothing */
                    break;
            }

            // The |= operator evaluates its right side every time, so every listener is called
            // even after one has returned true. The result is true if any listener returned true,
            // and false when there are no listeners.
            bool ret = false;
            // Call all subscribed objects and pass the Component parameter.  
            Listener(eventType).ForEach(s => ret |= s.OnCompPreCondition(eventType, obj));
            // Return the return value.  
            return ret;
        }

        /// <summary>
        /// Listener results are not collected here, so a post-condition cannot cancel anything.
        /// </summary>
        internal void SetPostCondition(CompEventType eventType, object obj)
        {
            // Call all subscribed objects and pass the Component parameter.  
            Listener(eventType).ForEach(s => s.OnCompPostCondition(eventType, obj));
        }

        internal void SetNotify(CompNotifyType notiType, object obj)
        {
            // Call all subscribed objects and pass the Component parameter.  
            Listener(notiType).ForEach(s => s.OnCompNotify(notiType, obj));
        }

        /// <summary>
        /// Returns the value stored by the latest Begin pre-condition. It is null before any Begin,
        /// or when the last Begin carried no Element whose parent is a Component.
        /// </summary>
        internal Component LastFocusedComponent()
        {
            return lastFocusedComponent;
        }

        /// <summary>
        /// Post Condition event from Element
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="obj"></param>
        public void OnEntityPostCondition(EntityEventType eventType, object obj)
        {
            // The type is mapped first, so an unmapped entity type throws before any listener
            // runs.
            SetPostCondition(GetCompEventType(eventType), obj);
        }

        /// <summary>
        /// Pre Condition event from Element
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="obj"></param>
        /// <returns>return true to cancel event.</returns>
        public bool OnEntityPreCondition(EntityEventType eventType, object obj)
        {
            // True cancels the event. Unmapped types throw here as well, from inside the entity
            // observer's call.
            return CheckPreCondition(GetCompEventType(eventType), obj);
        }

        /// <summary>
        /// Only these six entity types have a component counterpart. Any other value throws, for
        /// pre-conditions and post-conditions alike.
        /// </summary>
        private CompEventType GetCompEventType(EntityEventType entityEventType)
        {
            switch (entityEventType)
            {
                case EntityEventType.Begin: return CompEventType.Begin;
                case EntityEventType.Unfocused: return CompEventType.Unfocused;
                case EntityEventType.Selected: return CompEventType.Selected;
                case EntityEventType.MenuSet: return CompEventType.MenuSet;
                case EntityEventType.Show: return CompEventType.Show;
                case EntityEventType.Hide: return CompEventType.Hide;
                default:
                    break;
            }
            throw new Exception(string.Format("Unknown EntityEventType:{0}", entityEventType));
        }
    }

    public class ComponentSystemLayerBase : Component
    {
        public static readonly string CLASS_ID = "s/system.layer";

        public ComponentSystemLayerBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
        }

        /// <summary>
        /// This is an empty hook for subclasses, and force defaults to false.
        /// </summary>
        public virtual void ReloadSmartHub(bool force = false)
        {
        }
    }

    internal class Cache
    {
        /// <summary>
        /// Reads the whole file as text. A missing directory or file returns "" rather than null,
        /// so callers can treat an absent file as empty content. Any other error is logged and
        /// rethrown.
        /// </summary>
        protected string Load(string filename)
        {
            FSLogger.Debug("Load:" + filename);
            string data = null;
            try
            {
                FileInfo fileInfo = new FileInfo(filename);
                using (FileStream fs = fileInfo.Open(FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(fs))
                    {
                        data = reader.ReadToEnd();
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                FSLogger.Debug("> " + e.Message);
                return "";
            }
            catch (FileNotFoundException e)
            {
                FSLogger.Debug("> " + e.Message);
                return "";
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                throw e;
            }
            return data;
        }

        /// <summary>
        /// FileMode.Create creates the file or truncates an existing one, so data replaces all
        /// previous content. The writer flushes when it is disposed on leaving the using block, and
        /// an error at that point is also caught and makes the result false.
        /// </summary>
        protected bool Save(string filename, string data)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(filename);
                using (FileStream fs = fileInfo.Open(FileMode.Create))
                {
                    using (StreamWriter writer = new StreamWriter(fs))
                    {
                        writer.Write(data);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }
    }

    internal class CompDummy : Component
    {
        /// <summary>
        /// Builds a placeholder that starts hidden, holds one element and uses a cache with no
        /// items. CurrentElement is set to that element, so readers of CurrentElement get a
        /// non-null value.
        /// </summary>
        public CompDummy(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("CompDummy ClassID: " + classId + ", InstanceID:" + instanceId);
            this.Visible = false;
            m_control = new ComponentControl(this, new CompDummyCache());
            Elements = new Element[] { new CompDummyElement(this) };
            CurrentElement = Elements[0];
        }
    }

    internal class CompDummyElement : Element
    {
        public CompDummyElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// Every update hides the parent again and replaces the UI JSON with an object whose only
        /// property is type set to Config.
        /// </summary>
        public override void Update()
        {
            Parent.Visible = false;
            JObject result = new JObject();
            result["type"] = "Config";
            this.UIJson = result.ToString();
        }
    }

    internal class CompDummyCache : ComponentCache
    {
        /// <summary>
        /// Reports success with zero items rather than failure.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            items = new string[0];
            return true;
        }
    }

    class LauncherMenuMove : MenuItem
    {
        Component component = null;
        public LauncherMenuMove(Component comp)
        {
            component = comp;
            VoiceType = VoiceMenuType.Move;
        }

        public override void Update()
        {
            Title = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.MenuMove);
        }

        /// <summary>
        /// Asks the BPI layer to move this tile's Node before running the base selection handling.
        /// </summary>
        public override void OnSelected()
        {
            BPIFactory.GetInstance().RequestMove(component.Node);

            base.OnSelected();
        }
    }

    class LauncherMenuRemove : MenuItem
    {
        Component component = null;
        string removeTitle = null;
        public LauncherMenuRemove(Component comp)
        {
             component = comp;
            VoiceType = VoiceMenuType.Remove;
        }

        /// <summary>
        /// Runs when the dialog's Remove button is chosen. The steps are a KPI report, the
        /// removed_by_user service call with ComponentID, removal from the app list, and then a
        /// toast. The toast uses removeTitle, which OnSelected set before the dialog opened.
        /// </summary>
        protected void OnOk()
        {
            KPIManager.SendDeleteLauncher(component);

            // Report "removed_by_user"
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("ComponentID", component.ID);
            Singleton<ServiceManager>.GetInstance().InvokeService("removed_by_user", parameter);

            AppListManager.GetInstance().RemoveComponent(component.ID);
            FSLogger.Debug(component.ID + " RemoveComponent Done");

            ToastPopup popup = new ToastPopup(ResourceBaseComponent.ToastPopupMessage(ResourceBaseComponent.MessageType.RemoveTile, removeTitle));
            popup.Show();
        }

        protected void OnCancel()
        {
            /* Do Nothing */
        }

        /// <summary>
        /// If no API object is returned, only an error is logged and the tile stays. If
        /// SetTVPlusOnOff(false) succeeds, the tile is removed and a DisableTile toast is shown; if
        /// it fails, only an error is logged.
        /// </summary>
        protected void OnDisable()
        {
            var t = Tizen.TV.Broadcast.Hybridcast.HybridcastAPIFactory.GetTVPlusAPI();
            if (t == null)
            {
                FSLogger.Error("HybridcastAPIFactory.GetTVPlusAPI() returned NULL");
                return;
            }
            var res = t.SetTVPlusOnOff(false);
            if (res)
            {
                KPIManager.SendDisableTVPlus(component);

                AppListManager.GetInstance().RemoveComponent(component.ID);
                FSLogger.Debug(component.ID + " RemoveComponent Done");

                ToastPopup popup = new ToastPopup(ResourceBaseComponent.ToastPopupMessage(ResourceBaseComponent.MessageType.DisableTile, removeTitle));
                popup.Show();
            }
            else
            {
                FSLogger.Error("Failed to SetTVPlusOnOff");
            }
        }

        /// <summary>
        /// Resolves appType and removeTitle first, because both feed the dialog's content and image
        /// and the button callbacks.
        /// </summary>
        public override void OnSelected()
        {
            ResourceBaseComponent.AppType appType = ResourceBaseComponent.AppType.FSWebApp;
            List<MessageBox.Button> buttons = null;
            int buttonNum = 0;
            string btnOk = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnRemove);
            string btnDis = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnDisable);
            string btnCancel = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnCancel);
            
            // Web app and browser tiles keep the FSWebApp type and use InstanceID as the title.
            // Every other tile is classified as TvPlus or Tv.
            if (!(component.ClassID == CompWebApp.CLASS_ID || component.ClassID == "org.tizen.browser"))
            {
                // The comparison ignores case, so "tvplus" or "TvPlus" also selects TvPlus.
                if (0 == String.Compare(component.InstanceID, "TVPLUS", true))
                {
                    appType = ResourceBaseComponent.AppType.TvPlus;
                }
                else
                {
                    appType = ResourceBaseComponent.AppType.Tv;
                }

                // When UIJson has no title key, the indexer yields null and ToString throws. That
                // error is caught along with parse errors, and removeTitle is left null.
                try
                {
                    string json = component.CurrentElement.UIJson;
                    var jsonObj = JObject.Parse(json);
                    removeTitle = jsonObj["title"].ToString();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    removeTitle = null;
                }
            }
            else
            {
                removeTitle = component.InstanceID;
            }

            // The buttonNum passed with the list is one less than the button count: 1 for two
            // buttons and 2 for three. Only TvPlus gets the Disable button.
            switch (appType)
            {
                case ResourceBaseComponent.AppType.Tv:
                case ResourceBaseComponent.AppType.FSWebApp:
                    buttons = new List<MessageBox.Button>
                {
                    new MessageBox.Button(btnOk, OnOk),
                    new MessageBox.Button(btnCancel, OnCancel)
                };
                    buttonNum = 1;
                    break;
                case ResourceBaseComponent.AppType.TvPlus:
                    buttons = new List<MessageBox.Button>
                {
                    new MessageBox.Button(btnOk, OnOk),
                    new MessageBox.Button(btnDis, OnDisable),
                    new MessageBox.Button(btnCancel, OnCancel)
                };
                    buttonNum = 2;
                    break;
                default:
                    FSLogger.Debug("Need to set type!");
                    break;
            }

            // Preview data is keyed by InstanceID, except for the browser tile, which uses its
            // ClassID.
            string moduleID = component.InstanceID;
            if (component.ClassID == "org.tizen.browser")
            {
                moduleID = component.ClassID;
            }

            PreviewManager preview = new PreviewManager();
            string data = preview.Data(moduleID);
            // A title in the preview data overrides the one found earlier. If the key is missing,
            // Value<string> returns null and the earlier title is kept.
            if (data != null)
            {
                var jsonObj = JObject.Parse(data);
                string[] list = {"title"};
                foreach (string key in list)
                {
                    FSLogger.Debug("PARSING: " + key);
                    var tmpval = jsonObj.Value<string>(key);
                    if (tmpval != null)
                    {
                        removeTitle = tmpval;
                    }
                }
            }
            FSLogger.Debug("remove TILE : [" + appType.ToString() + " | " + removeTitle + "]");
            MessageBox msgbox = new MessageBox(ResourceBaseComponent.MessageBoxTitle(ResourceBaseComponent.MessageType.RemoveTile), ResourceBaseComponent.MessageBoxContent(appType, ResourceBaseComponent.MessageType.RemoveTile, removeTitle),
                buttons, buttonNum, DimType.Black);

            string imagePath = ResourceBaseComponent.ImagePath(appType);
            msgbox.SetImage(imagePath);
            msgbox.Show();
            // The base handler runs right after the dialog is shown, not after a button is chosen.
            // OnOk, OnDisable or OnCancel run later from the dialog.
            base.OnSelected();
        }

        public override void Update()
        {
            Title = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.MenuRemove);
        }
    }

    /// <summary>
    /// Cache for app layer component.
    /// </summary>
    internal class CompAppLayerCache : ComponentCache
    {
        /// <summary>
        /// Holds the layer cache whose component list GetItems returns.
        /// </summary>
        protected AppLayerCache layerApp = null;

        public CompAppLayerCache(AppLayerCache cache)
        {
            layerApp = cache;
        }

        /// <summary>
        /// Returns the layer cache's current components as a new array and always reports success.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            items = layerApp.Components().ToArray();
            return true;
        }
    }

    internal class CompAppLayerControl : ComponentControl
    {
        public CompAppLayerControl(Component comp, ComponentCache list) : base(comp, list)
        {
        }

        /// <summary>
        /// The base handler runs first, so the component is added before its menus are attached.
        /// </summary>
        public override void OnAddComponent(Component comp)
        {
            base.OnAddComponent(comp);
            AttachMenu(comp);
        }

        /// <summary>
        /// Returns false and attaches nothing when comp or its Elements is null. Otherwise it
        /// returns true, even if the menu list ends up empty.
        /// </summary>
        public static bool AttachMenu(Component comp)
        {
            if (comp == null)
            {
                return false;
            }
            Element[] elements = comp.Elements;
            if (elements == null)
            {
                return false;
            }

            List<MenuItem> menuItems = new List<MenuItem>();
            PreviewManager preview = new PreviewManager();
            // contentID starts empty, so a lookup that leaves it unchanged cannot match the
            // excluded id below.
            string contentID = "";
            preview.Get(comp.InstanceID, "contentId", ref contentID);

            // A component whose preview contentId equals this value gets no Move or Remove items,
            // only an empty menu.
            if (contentID != "QUAVILOR_SERVICE1")
            {
                switch (comp.MenuOption)
                {
                    case Component.SubMenu.Move:
                        menuItems.Add(new LauncherMenuMove(comp));
                        break;
                    case Component.SubMenu.Remove:
                        menuItems.Add(new LauncherMenuRemove(comp));
                        break;
                    case Component.SubMenu.MoveAndRemove:
                        menuItems.Add(new LauncherMenuMove(comp));
                        menuItems.Add(new LauncherMenuRemove(comp));
                        break;
                    case Component.SubMenu.None:
                    default:
                        break;
                }
            }
            // On IsTheWall the items are still attached but hidden.
            if (FSSystemProperty.IsTheWall)
            {
                foreach (MenuItem item in menuItems)
                {
                    item.Visible = false;
                }
            }
            // Every element receives the same list instance, so changing the contents of one
            // element's menu changes them for all elements.
            foreach (Element e in elements)
            {
                e.Menu = menuItems;
            }
            return true;
        }
    }
}
