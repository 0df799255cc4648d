using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// An element of a quick settings tile, whose menu follows the tile's enable state.
    /// </summary>
    public abstract class SettingAcceleratorElementBase : Element
    {
        public SettingAcceleratorElementBase(Entity parent) : base(parent)
        {
        }

        /// <summary>
        /// Takes the tile's enable state (dimmed when false) for the next Update.
        /// </summary>
        public virtual void UpdateEnable(bool enable)
        {
        }

        protected void UpdateMenu(bool enable)
        {
            if (Menu == null)
            {
                return;
            }

            foreach (MenuItem item in Menu)
            {
                item.Enable = enable;
            }
        }

        /// <summary>
        /// The Wall shows no context menu: the items are kept but hidden.
        /// </summary>
        protected void ChangeMenuVisibility()
        {
            if (Menu == null || !FSSystemProperty.IsTheWall)
            {
                return;
            }

            foreach (MenuItem item in Menu)
            {
                item.Visible = false;
            }
        }
    }
}
