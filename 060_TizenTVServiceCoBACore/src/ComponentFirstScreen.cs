using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Lists the class ids cached for the first screen: the system layer, the app layer and
    /// "s/service".
    /// </summary>
    internal class CompFirstScreenCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[]{
                ComponentSystemLayerBase.CLASS_ID,
                ComponentAppLayerBase.CLASS_ID,
                "s/service"
            };

            return true;
        }
    }

    internal class CompFirstScreenElement:Element
    {
        public CompFirstScreenElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// Rebuilds the UI description of the first screen each time it is called. The mode text
        /// comes from the resource string, so it follows the current language.
        /// </summary>
        public override void Update()
        {
            var json = new JObject
            {
                {"mode", ResourceHelper.Text("TV_SID_THEWALL_ENTERTAINMENT")},
                {"title", "Smart Hub"},
                {"type", "Config"},
                {"hide_priority", "window"},
            };
            UIJson = json.ToString();
        }
    }

    /// <summary>
    /// Represents the First Screen of TV-APP.
    /// </summary>
    internal class ComponentFirstScreen : Component
    {
        public static readonly string CLASS_ID = "s/firstscreen";

        /// <summary>
        /// Constructor of ComponentFirstScreen.
        /// </summary>
        /// <param name="parent">The parent which is the instance of Component.</param>
        /// <param name="instanceId">Gets the instance id of the component. Generally, it is a appid/pid of the child component.</param>
        public ComponentFirstScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("Create ComponentFirstScreen");
            // The control is created before the elements are assigned, together with the
            // first-screen cache.
            m_control = new ComponentControl(this, new CompFirstScreenCache());
            Elements = new Element[] {
                 new CompFirstScreenElement(this)
            };
            // The first screen has a single element, and it is always the current one.
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Creator to make the Component.
        /// </summary>
        /// <returns>Returns instance of ComponentFirstScreen.</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new ComponentFirstScreen(parent, instanceId);
        }

        /// <summary>
        /// Show the component. This function will be called when the component appears on the window.
        /// </summary>
        public override void OnShow()
        {
            FSLogger.Debug("FirstScreen OnShow");
            base.OnShow();
        }

        /// <summary>
        /// This function will be called when the component will appears on the window next time.
        /// </summary>
        public override void OnPrepare()
        {
            FSLogger.Debug("FirstScreen OnPrepare");
            base.OnPrepare();
        }
    }
}
