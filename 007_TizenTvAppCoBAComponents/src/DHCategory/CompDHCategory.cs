/*
 * Builds a preview category row from PreviewManager data. CompDHCategory owns one
 * CompDHCategoryElement holding the category's JSON, and a ComponentControl whose
 * CompDHCategoryList turns the category's child previews into component IDs. Run registers the
 * component as a content status listener and refreshes the element's JSON. OnUpdate, called when a
 * preview changes, posts a reload of the list through the event manager, and OnExit removes the
 * registration. The element and the list read their data from PreviewManager by the category's
 * instance ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    public class CompDHCategory : Component, IContentStatusListener
    {
        /// <summary>
        /// Class ID under which Factory registers this component type.
        /// </summary>
        public static readonly string CLASS_ID = "d/dhcategory";

        private PreviewManager pm = new PreviewManager();

        public CompDHCategory(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug($"CompDHCategory : {InstanceID}");

            // The element starts with whatever JSON PreviewManager holds at construction, possibly
            // empty; Run and Update replace it later.
            Elements = new Element[] { new CompDHCategoryElement(this, pm.Data(InstanceID)) };
            CurrentElement = Elements[0];
            // The list cache gets the same instance ID so it asks PreviewManager for this
            // category's children.
            m_control = new ComponentControl(this, new CompDHCategoryList(this, this.InstanceID));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategory(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.Debug($"Run : {InstanceID} / {syncCount}");

            // Failures here are only logged, so base.Run still runs.
            try
            {
                // register for preview updates
                pm.RegisterContentStatusListener(this, InstanceID);

                // update ui data for parent
                CurrentElement.UIJson = pm.Data(InstanceID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            base.Run(syncCount);
        }

        public override void OnExit()
        {
            FSLogger.Debug("OnExit:" + InstanceID);

            base.OnExit();

            // Removes the listener registration made in Run.
            pm.UnregisterContentStatusListener(this, InstanceID);
        }

        public void OnUpdate(string id)
        {
            FSLogger.Debug("OnUpdate " + id + " vs " + InstanceID);
            // Every preview change reaches this method, so IDs of other components are ignored; a
            // match reloads the child list through m_control rather than touching the element
            // directly.
            if (id != InstanceID)
                return;

            // update data on ui thread.
            FSEventManager.Send<FSEventManager.Object>(o => {
                m_control.LoadAndUpdateAsync();
            }, null,FSEventManager.Priority.High, "OnUpdate");
        }

        public override string VoiceName()
        {
            // Returns the title parsed by CompDHCategoryElement.Update, or null while Update has
            // not yet set elementData.
            return ((CompDHCategoryElement)CurrentElement).CategoryTitle();
        }

    }

    internal class CompDHCategoryElement : Element
    {
        public CompDHCategoryElement(Entity parent, string json) : base(parent, json)
        {
        }

        public override void Update()
        {
            // When PreviewManager has no JSON, a default object whose title is the parent's ID is
            // serialized, so UIJson is not left empty and CategoryTitle still has a value.
            UIJson = PreviewManager.GetInstance().Data(Parent.InstanceID);
            FSLogger.Debug("UIJson:" + UIJson);

            if (!string.IsNullOrEmpty(UIJson))
            {
                // Malformed JSON throws here; Update has no catch of its own.
                elementData = JsonConvert.DeserializeObject<DHCategoryElementData>(UIJson);
            }
            else
            {
                elementData = new DHCategoryElementData();
                elementData.title = Parent.ID;
                UIJson = JsonConvert.SerializeObject(elementData);
            }

            FSLogger.Debug("===> UIJson:" + UIJson);
        }

        public string CategoryTitle()
        {
            return elementData?.title;
        }

        private class DHCategoryElementData
        {
            public string type = null;
            public string title = null;
            public string bg_color = null;
            public string focused_bg_icon = null;
            public string unfocused_bg_icon = null;
        }
        private DHCategoryElementData elementData;
    }

    internal class CompDHCategoryList : ComponentCache
    {
        public CompDHCategoryList(Component component, string instanceId) : base(component)
        {
            this.InstanceID = instanceId;
        }

        public string InstanceID { get; set; }

        /// <summary>
        /// Returns false with items null when PreviewManager has no child list; otherwise returns
        /// true with only the children that yield a non-empty ID.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.Debug("GetItems for " + InstanceID);

            items = PreviewManager.GetInstance().Childs(InstanceID);
            if (items == null)
                return false;

            var list = new List<string>();

            FSLogger.Debug("Count : " + items.Length);
            for(var i = 0; i < items.Length; i++)
            {
                var itemData = PreviewManager.GetInstance().Data(items[i]);
                if (string.IsNullOrEmpty(itemData))
                    continue;

                var itemID = "";

                // This is a plain substring test on the whole JSON text, so the key name appearing
                // anywhere, even inside a value, takes this branch.
                if (itemData.Contains("additional_section_id"))
                {
                    // The additional section ID is used as the component ID as it stands, not
                    // built through Component.ComponentID.
                    itemID = ParseAdditionalSection(itemData);
                }
                else
                {
                    // Ordinary children become layer components named by their preview ID.
                    itemID = Component.ComponentID(CompDHCategoryLayer.CLASS_ID, items[i]);
                }

                if (!string.IsNullOrEmpty(itemID))
                {
                    list.Add(itemID);
                    FSLogger.Debug("item: " + itemID);
                }
            }

            items = list.ToArray();

            return true;
        }

        /// <summary>
        /// Returns the top-level additional_section_id as text, null when that key is not at the
        /// top level, or empty when parsing fails; GetItems drops both of the last two.
        /// </summary>
        private string ParseAdditionalSection(string json)
        {
            var returnId = "";

            try
            {
                var preData = Newtonsoft.Json.Linq.JObject.Parse(json);
                returnId = preData["additional_section_id"]?.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return returnId;
        }
    }
}
