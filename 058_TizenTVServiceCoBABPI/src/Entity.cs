using System;

namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Show Bistro screen entities. all entity's position decided by Quavilor Remote
	@warn deprecated
	*/
    public abstract class Entity
    {
        /**
		@brief Get the entity identifier which can be set arbitrary.
		@return Full identifier
		*/
        public string ID
        {
            get
            {
                // A null or empty instance id yields the class id alone. For example, class "A"
                // with instance "1" gives "A@1", and class "A" with no instance gives "A".
                if (InstanceID != null && InstanceID.Length > 0)
                    return ClassID + "@" + InstanceID;
                else
                    return ClassID;
            }
        }

        /**
		@brief Get the class identifier which can be set arbitrary.
		@return Class identifier
		*/
        public string ClassID { get; protected set; }

        /**
		@brief Property value to check whether the entity is visible or not. CoBA cannot change this value
		*/
        public bool Visible { get; set; } = true;

        /**
		@brief Get the instance identifier which can be set arbitrary.
		@return Instance identifier
		*/
        public string InstanceID { get; protected set; }

        /**
		@brief Get the element which has focus. if there is no element focused, return null.
		@return the element focused
		*/
        public Element CurrentElement { get; protected set; }

        /**
		@brief Get the element list which this entity has.
		@return element list
		*/
        public Element[] Elements { get; protected set; }

        /**
		@brief Method call when focus on element. CoBA can receive focus event.
		*/
        public virtual void OnFocused(Element element) { }

        /**
		@brief Method call when focus out of element. CoBA can receive unfocus event.
		*/
        public virtual void OnUnfocused(Element element) { }

        /**
		@brief Method call when user selects the element.
		*/
        public virtual void OnSelected(Element element) { }

        /**
		@brief Callback function when the entity is prepared.
		@note After call, OnShow will be called at next frame.
		*/
        public virtual void OnPrepare()
        {
            // The default implementations of OnPrepare, OnShow and OnHide only write to the
            // console. Subclasses override them to react.
            Console.WriteLine("OnPrepare");
        }

        /**
		@brief Callback function when it shows.
		*/
        public virtual void OnShow()
        {
            Console.WriteLine("OnShow");
        }

        /**
		@brief Callback function when it hides.
		*/
        public virtual void OnHide()
        {
            Console.WriteLine("OnHide");
        }

        /**
		@brief Callback function when the entity is moved from 'from' index to 'to' index. a kind of localized event.
		@param[in] from The index of old position of elements. (0 ~ element count - 1)
		@param[in] to The index of new position of elements. (0 ~ element count - 1)
		@note If 'from' == 'to', it does not make a OnMove event. please update whole view list in this case.
		*/
        public virtual void OnMove(int from, int to) { } // only one for one movement

        /**
		@brief Callback function when a entity is removed.
		*/
        public virtual void OnRemove(Entity entity) { }

        /**
		@brief Set the instance identifier of the entity. this value can be set by arbitrary instance which mean instance identifier.
		@warn If the value is not set properly, null pointer exception error could occur. please be cafeful.
		*/
        public virtual void SetID(string instanceID)
        {
            // This has no null check. ID tolerates null, but other consumers of InstanceID may
            // not.
            InstanceID = instanceID;
        }
    }
}
