/*
 * Implements a favorites feature with two component types and a menu item. CompFavorite is a
 * launcher whose one element loads resource UI JSON at the configured focused index and tags it as
 * a composition item; its cache names CompFavoriteLayer as its child class. CompFavorite listens
 * to component observer events and adds a remove or add favorite menu item to each element of
 * qualifying components under "s/firstscreen". CompFavoriteLayer registers for "favorite" commands
 * and keeps favorite ids in its cache list. RemoveFavoriteMenuItem asks for confirmation, then
 * invokes that same "favorite" service name with a remove request carrying its component's ID.
 */
using Tizen.Tv.App.CoBA.Components.Search;
using static Tizen.TV.Service.CoBA.BPI.MenuItem;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Core.Mask;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.Tv.App.CoBA.Components.Favorite
{
    /// <summary>
    /// MenuItem to remove current element from Favorite
    /// </summary>
    public class RemoveFavoriteMenuItem : CommonMenuItem
    {
        /// <summary>
        /// The component whose ID is sent for removal; it must not be null, since the constructor
        /// reads its InstanceID and ID for logging.
        /// </summary>
        Component parentComponent;
        public RemoveFavoriteMenuItem(Component  parentComponent)
        {
            VoiceType = VoiceMenuType.Show_Setting_Menu_CloseOnExec;
            this.parentComponent = parentComponent;
            ID = "Menu_RemoveFavorite";
            Title = "Remove Favorite";
            FSLogger.Debug("parentComponent : "+ parentComponent.InstanceID);
            FSLogger.Debug("parentComponent : "+ parentComponent.ID);
        }

        /// <summary>
        /// Each refresh resets the title to the same fixed text, so nothing outside this method can
        /// change what is displayed.
        /// </summary>
        public override void Update()
        { 
            Title = "Remove Favorite";
            FSLogger.Debug("Title:"+ Title);
        }

        /// <summary>
        /// Selecting the item only opens the confirmation box; removal waits for the confirm
        /// button.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            ShowConfirmMessageBox();
        }

        private void ShowConfirmMessageBox()
        {
            const string confirm = "Remove";
            const string cancel = "Cancel";

            // The cancel button has no callback, so choosing it closes the box without sending
            // anything.
            var buttons = new List<Button>()
            {
                new Button(confirm, OnConfirmButtonSelected),
                new Button(cancel, null)
            };

            string title = "Remove Favorite";
            string message = "해당 아이템을 Favorite에서 제거하시겠습니까?";
            MessageBox MsgBox = new MessageBox(title, message, buttons, 1, DimType.Screen);
            MsgBox.Show();
        }

        /// <summary>
        /// The request is sent only when the "favorite" service reports ready; otherwise confirming
        /// does nothing. A null component ID is sent as an empty string, so the dictionary never
        /// holds a null value.
        /// </summary>
        private void OnConfirmButtonSelected()
        {
            if(Singleton<ServiceManager>.GetInstance().IsServiceReady("favorite"))
            {
                Singleton<ServiceManager>.GetInstance().InvokeService("favorite",  new Dictionary<string, string>
                    {
                        {"key", "remove"},
                        {"id",  parentComponent.ID ?? ""}
                    });
            }
        }
    } // public class RemoveFavoriteMenuItem : CommonMenuItem

    /// <summary>
    /// Component Element
    /// </summary>
    sealed internal class CompFavoriteLayerElement : Element
    {
        public CompFavoriteLayerElement(Entity parent)
          : base(parent)
        {
        }

        public override void Update()
        {
            // The layer's UI always comes from the Layer resource at index 0, whatever the
            // favorites contain.
            UIJson = ResourceSearch.Data(ResourceSearch.UIType.Layer, 0);
        }
    }

    /// <summary>
    /// Component Cache
    /// </summary>
    sealed public class CompFavoriteLayerCache : ComponentCache
    {
        /// <summary>
        /// Favorite ids in insertion order; OnCommand in CompFavoriteLayer is what adds and removes
        /// them, and duplicates are allowed.
        /// </summary>
        public List<string> list = new List<string>();

        /// <summary>
        /// Get Items
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.Debug("$$$$$$$$$$$$$$$$$$$$");;
            foreach(var term in list)
            {
                FSLogger.Debug("       ==> "+term);
            }
            // The array is a snapshot of the list; an empty list yields an empty array and the
            // method still returns true.
            items = list.ToArray();
            return true;
        }
    }

    /// <summary>
    /// Component Information
    /// </summary>
    sealed public class CompFavoriteLayer : Component, IHandleService
    {
        /// <summary>
        /// Also returned by CompFavoriteCache as the launcher's only child class.
        /// </summary>
        public static readonly string CLASS_ID = "s/favorite.layer";
        private CompFavoriteLayerCache cache = null;
        /// <summary>
        /// The handle from RegisterCommand, kept so OnExit can unregister the same registration.
        /// </summary>
        private object favoriteCommand = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public CompFavoriteLayer(Component parent, string instanceId)
          : base(parent, CLASS_ID, instanceId)
        {
            // Elements are built before the control is created with the cache, so the control sees
            // a set CurrentElement.
            GenerateElements();
            cache=new CompFavoriteLayerCache();
            m_control = new ComponentControl(this, cache);
            // Passing this as the handler routes "favorite" commands to OnCommand below.
            favoriteCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand("favorite", "", this);
        } // CompFavoriteLayer(Component parent, string instanceId)
    
        /// <summary>
        /// Finalize description
        /// </summary>
        ~CompFavoriteLayer()
        {

            FSLogger.Debug("CompFavoriteLayer Destructor");
        }
    
        public override void OnExit()
        {
            FSLogger.Debug("CompFavoriteLayer OnExit");
            base.OnExit();

            // Unregistering after base.OnExit stops later commands from touching this layer's
            // cache.
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(favoriteCommand);
        }

        /// <summary>
        /// Allocator
        /// </summary>
        static public Component Alloc(Component parent, string instanceId)
        {
            return new CompFavoriteLayer(parent, instanceId);
        } // Alloc(Component parent, string instanceID)

        /// <summary>
        /// generate elements
        /// </summary>
        private void GenerateElements()
        {
            Elements = new Element[]
            {
                new CompFavoriteLayerElement(this),
            };
            CurrentElement = Elements[0];
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Debug("Command");
            // Messages without a "key" entry are ignored; "add" and "remove" both expect an "id"
            // entry as well.
            if (!values.ContainsKey("key"))
                return;
            string id = "";
            switch (values["key"])
            {
                case "add":
                    { 
                        id = values["id"];
                        // Add appends even when the id is already present: adding "A" twice gives
                        // [A, A], and a single remove then leaves [A].
                        cache.list.Add(id);
                        FSLogger.Debug("   id:"+id);
                        this.UpdateAll();
                        this.ReloadChild();
                        // Focus is given back to the parent through the event manager instead of
                        // inline, after the update and reload calls.
                        FSEventManager.Send<FSEventManager.Object>(o =>
                        {
                            this.Parent.SetFocus();
                        });
                        break;
                    } //case "add":
                case "remove":
                    { 
                        id = values["id"];
                        // If the id is absent, List.Remove returns false and leaves the list
                        // unchanged, but the layer is still updated and reloaded.
                        cache.list.Remove(id);
                        FSLogger.Debug("   id:"+id);
                        this.UpdateAll();
                        this.ReloadChild ();
                        break;

                    }
                default:
                    FSLogger.Debug("Unknown key : "+values["key"]);
                    break;
            } // switch(values["key"])
        } // OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)

    } // public sealed class CompFavoriteLayer : Component

        /// <summary>
        /// Component Cache
        /// </summary>
        public class CompFavoriteCache : ComponentCache
        {
            public static readonly string SETUP_LAYER_CLASS_ID = "s/setup.layer";

            /// <summary>
            /// Get Items
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                // The launcher has exactly one child class, the favorites layer.
                items = new string[] { CompFavoriteLayer.CLASS_ID };
                return true;
            }
        } // public class CompFavoriteCache : ComponentCache

        /// <summary>
        /// Component Element
        /// </summary>
        internal class FavoriteLauncherElement : Element
        {
            public FavoriteLauncherElement(Entity parent)
                : base(parent)
            {
            }

            public override void Update()
            {
                int focused;
                // The focused menu index from config picks the resource entry; for example, a
                // focused value of 2 gives ResourceSearch.Data(0, 2).
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MENU_FOCUSED_INDEX, out focused);
                UIJson = ResourceSearch.Data(0, focused);
                // The resource JSON is parsed so its "extension" object can be replaced wholesale,
                // then serialized back into UIJson.
                var uiJson = Newtonsoft.Json.Linq.JObject.Parse(UIJson); 
var extension =new Newtonsoft.Json.Linq.JObject(); 
// Marks the launcher UI as a composition item, in place of the resource JSON's own extension.
extension.Add("composition_item",true); 

uiJson["extension"] = extension; 
UIJson = uiJson.ToString();
            }
        } // internal class FavoriteLauncherElement : Element

    /// <summary>
    /// Component Information
    /// </summary>
    public class CompFavorite : Component,IComponentListener
    {
    public static readonly string CLASS_ID = "s/favorite";
/// <summary>
/// Three event types combined by bitwise OR; the same mask is passed to SubscribeListener and
/// UnsubscribeListener so both act on the same events.
/// </summary>
private readonly uint mask = EventType.InsertItem | EventType.AddItem | EventType.UpdateItem;      
        /// <summary>
        /// Constructor
        /// </summary>
        public CompFavorite(Component parent, string instanceId)
        : base(parent, CLASS_ID, instanceId)
        {

            FSLogger.Debug("CompFavorite Constructor");
            Elements = new Element[]
            {
                new FavoriteLauncherElement(this), 
            };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompFavoriteCache());
            Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, mask);
        } // public CompFavorite(Component parent, string instanceId)

        /// <summary>
        /// Destructor
        /// </summary>
        ~CompFavorite()
        {
            FSLogger.Debug("CompFavorite Destructor");
        }

        public override void OnExit()
        {
            FSLogger.Debug("CompFavorite OnExit");
            base.OnExit();
            Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, mask);
        }
        /// <summary>
        /// Member Run
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSLogger.Debug("Run Start");
        } // public override void Run(int syncCount = 0)
        
        /// <summary>
        /// Allocator
        /// </summary>
        static public Component Alloc(Component parent, string instanceId)
        {
            return new CompFavorite(parent, instanceId);
        } // Alloc(Component parent, string instanceID)

        public override bool WantToFocus(ref int priority)
        {
            // While the app with this id is in the foreground, the launcher claims focus with
            // priority 100; otherwise the base class decides.
            if (CommonApp.IsForeground("com.quavilor.tv.searchall"))
            {
                FSLogger.Debug("WantToFocus !!");
                priority = 100;
                return true;
            }
            else
            {
                return base.WantToFocus(ref priority);
            }
        }

        public override string ContentType()
        {
            return "favorite";
        }


        /// <summary>
        /// Only components whose fourth ancestor has ID "s/firstscreen" get a menu item. If the
        /// second ancestor is this launcher, the component is a favorite and gets a remove item;
        /// otherwise it gets an add item. A missing ancestor makes the null-conditional chain yield
        /// null, so the comparison fails and nothing changes.
        /// </summary>
        private void InsertMenu(Component comp)
        {
            if(comp?.Parent?.Parent?.Parent?.Parent?.ID=="s/firstscreen")
            {
                if(comp?.Parent?.Parent?.ID== CompFavorite.CLASS_ID)
                {
            
                    foreach (var element in comp.Elements)
                    {
                        bool found = false;
                        // Scanning for the menu ID first keeps repeated focus or update events
                        // from adding the same item more than once.
                        if( element.Menu!=null) { 
                            foreach (var menu in element.Menu)
                            {
                                if(menu.ID=="Menu_RemoveFavorite")
                                {
                                    found=true;
                                    break;
                                }
                            }
                        }
                        if(!found) { 
                            // Elements without a menu list get one created before the item is
                            // appended.
                            if(element.Menu==null)
                            {
                                element.Menu=new List<MenuItem>();
                            }
                            element.Menu.Add(new RemoveFavoriteMenuItem(comp)); 
                        }
                    }
                } else { 
                    // Same scan as above, but for the add item on components not under this
                    // launcher.
                    foreach (var element in comp.Elements)
                    {
                        bool found = false;
                        if( element.Menu!=null) { 
                            foreach (var menu in element.Menu)
                            {
                                if(menu.ID=="Menu_AddFavorite")
                                {
                                    found=true;
                                    break;
                                }
                            }
                        }
                        if(!found) { 
                            if(element.Menu==null)
                            {
                                element.Menu=new List<MenuItem>();
                            }
                            element.Menu.Add(new AddToFavoriteMenuItem(comp)); 
                        }
                    }


                }
            }

        }
        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            FSLogger.Debug(string.Format("eventType: {0}", eventType));
            switch (eventType)
            {
                case CompEventType.Focused:
                case CompEventType.UpdateItem:
                case CompEventType.AddItem:
                // A non-Component object becomes null through "as", and InsertMenu then leaves
                // everything unchanged.
                InsertMenu(obj  as Component);
                break;
                default:
                break; 
            } // switch (eventType)

            // The method returns false on every path, whether or not a menu was inserted.
            return false;
        }

        /// <summary>
        /// The post-condition and notify handlers have empty bodies, so those observer callbacks
        /// have no effect here.
        /// </summary>
        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
        }

        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {
        }

    } // public class CompFavorite : Component
} // namespace Tizen.Tv.App.CoBA.Components.Favorite
