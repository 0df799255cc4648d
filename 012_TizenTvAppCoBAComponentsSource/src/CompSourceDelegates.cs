/*
 * Declares delegate shapes for building a child source component and for filling a sorted child
 * list in place.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal delegate Component DelegateCreateSource(Component parent, string sourceID, SourceInfo sourceInfo);

    public delegate void DelegateGetSortedVisibleChildList(ref List<string> sortedChildList);
}
