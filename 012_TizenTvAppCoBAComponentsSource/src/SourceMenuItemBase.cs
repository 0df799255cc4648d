/*
 * Abstract base for source menu items that adds to CommonMenuItem a menu type only subclasses can
 * set.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public abstract class SourceMenuItemBase : CommonMenuItem
    {
        public SourceMenuCreator.MenuItemType SourceMenuType { get; protected set; }

        protected SourceMenuItemBase() : base()
        {
        }
    }
}
