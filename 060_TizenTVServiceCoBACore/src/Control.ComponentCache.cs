/*
 * Holds an optional component reference for subclasses; the base read reports failure with null
 * items.
 */
namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentCache
    {
        protected Component m_component = null;

        public ComponentCache()
        {

        }

        public ComponentCache(Component component)
        {
            m_component = component;
        }

        public virtual bool GetItems(out string[] items)
        {
            items = null;
            return false;
        }

        /// <summary>
        /// Not virtual, so subclasses cannot override it and it always returns false.
        /// </summary>
        public bool SetItems(string[] items)
        {
            return false;
        }
    }
}
