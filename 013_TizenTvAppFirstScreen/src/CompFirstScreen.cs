/*
 * Defines the "s/firstscreen" component. Its constructor pairs a ComponentControl with a cache
 * listing four component class IDs: the system layer, the app layer, "s/terra.layer" and
 * "s/service". It also installs a single element whose Update publishes a fixed JSON descriptor as
 * UIJson. The show and prepare hooks only log before deferring to the base class.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.FirstScreen
{
    public class DALDATRACompFirstScreenCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // The literal "s/service" matches CompService.CLASS_ID; the array is returned as built
            // and the method always reports success.
            items = new[] { ComponentSystemLayerBase.CLASS_ID,
                      ComponentAppLayerBase.CLASS_ID,
                      "s/terra.layer",
                      "s/service"
            };

            return true;
        }
    }

    public class DALDATRAFirstScreenElement : Element
    {
        public DALDATRAFirstScreenElement(Entity parent, string json = null) :
           base(parent, json)
        {

        }

        public override void Update()
        {
            // Each call rebuilds the same three fixed fields, so UIJson ends up with identical
            // text however often Update runs.
            JObject json = new JObject();
            json.Add("title", "Smart Hub");
            json.Add("type", "Config");
            json.Add("hide_priority", "window");

            UIJson = json.ToString();
        }
    }

    public class DALDATRAFirstScren : Component
    {
        public DALDATRAFirstScren(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new DALDATRACompFirstScreenCache());
            Elements = new Element[]
            {
                new DALDATRAFirstScreenElement(this, null),
            };
            // Elements holds exactly one entry, so index 0 is the only element that can be
            // current.
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new DALDATRAFirstScren(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.Debug("FirstScreen OnShow");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.Debug("FirstScreen OnPrepare");
            base.OnPrepare();
        }



        public static readonly string CLASS_ID = "s/firstscreen";
    }
}
