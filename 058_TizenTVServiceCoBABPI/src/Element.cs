using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Show entities and update focus and perform a user-action.
	@note each element of list is one the views of BISTO screen on Quavilor Remote.
	@warn deprecated
	*/
    public abstract class Element
    {
        /**
		@brief Get the element identifier which can be set arbitrary.
		@return Class identifier
		*/
        public string ElementID { get; set; }

        /**
		@brief Get the parent of this element.
		@return Parent
		*/
        public Entity Parent { get; private set; }

        /**
		@brief Get the UI property of this element.
		@return UI property
		*/
        public string UIJson { get; set; }

        /// <summary>
        /// Defaults to true. A subclass must clear it to opt out.
        /// </summary>
        public bool Focusable { get; set; } = true;

        private List<MenuItem> menu = null;

        /**
		@brief Get the menu items of each entity.
		@return Menu items
		*/
        public List<MenuItem> Menu
        {
            get
            {
                return menu;
            }

            set
            {
                // If any subscribed listener vetoes, the assignment is dropped and no
                // post-condition is raised.
                if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.MenuSet, this))
                {
                    return;
                }

                menu = value;
                // Listeners are notified only after the new menu is stored, so they can read it
                // back from the element.
                Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.MenuSet, this);
            }
        }

        /**
		@brief Constructor method.
		*/
        public Element(Entity parent, string json = null)
        {
            Parent = parent;
            UIJson = json;

            // The element id defaults to the parent's class id. A null parent throws here.
            ElementID = parent.ClassID;
        }

        /**
		@ Attribute including all members of abstract element.
		*/
        public class Attribute
        {
            public Entity Parent;

            public string ElementId;
            public string Json;
        }

        /// <summary>
        /// Takes the element id from the attribute as is, with no fallback to the parent's class
        /// id.
        /// </summary>
        public Element(Element.Attribute attr)
        {
            Parent = attr.Parent;
            UIJson = attr.Json;

            ElementID = attr.ElementId;
        }

        /**
		@brief Update information about each element. it will be called only if update due to information change
		*/
        public abstract void Update();
    }
}
