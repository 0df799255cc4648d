/*
 * A list-backed stack of RouteInfo entries whose last element is the top. Peek counts depth from
 * the top, so Peek(1) is the top.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.SAF
{
	public class RouteInfoStack
	{
		private List<RouteInfo> infoStack = new List<RouteInfo>();

		public int Count
		{
			get
			{
				return infoStack.Count;
			}
		}

		public RouteInfo Peek(int depth=1)
		{
			RouteInfo tmp = null;
            // With 3 entries, depth 3 reads index 0 and depth 4 returns null.
            if (Count - depth >= 0)
			{
				tmp = infoStack[Count - depth];
			}

			return tmp;
		}

		public RouteInfo Pop()
		{
			RouteInfo pv = null;
			// An empty stack returns null instead of throwing.
			if (Count > 0)
			{
				pv = Peek(1);
				infoStack.RemoveAt(infoStack.Count - 1);
			}

			return pv;
		}

		public void Push(RouteInfo obj)
		{
			infoStack.Add(obj);
		}

		public void Clear()
		{
			infoStack.Clear();
		}

		public bool Contains(object obj)
		{
			return false;
		}
	}
}
