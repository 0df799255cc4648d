/*
 * Keeps one shared list of IReversable views and refreshes them when the system UI direction
 * changes. Views are registered with Add and dropped with Remove. Each Update call compares the
 * last seen direction with SystemProperty's current one and calls Update on every registered view
 * only when they differ.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.ViewPlugin
{
    public class ReverseController
    {
        private static ReverseController instance = null;
        public static ReverseController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ReverseController();
                }
                return instance;
            }
        }

        /// <summary>
        /// Set when the singleton is first created, so the first Update refreshes views only if the
        /// direction changed after that point.
        /// </summary>
        private UIDirection direction = SystemProperty.Instance.UIDirection;
        private List<IReversable> viewList = new List<IReversable>();

        private ReverseController()
        {
        }

        public void Add(IReversable view)
        {
            if (view == null)
            {
                FSLogger.Exception(new Exception("Param view can not be empty!"));
                return;
            }

            // Duplicates are not filtered, so a view added twice is updated twice on each change.
            viewList.Add(view);
        }

        public void Remove(IReversable view)
        {
            if (view == null)
            {
                FSLogger.Exception(new Exception("Param view can not be empty!"));
            }

            viewList.Remove(view);
        }

        public void Update()
        {
            if (direction != SystemProperty.Instance.UIDirection)
            {
                FSLogger.Debug($"Direction change from {direction} to {SystemProperty.Instance.UIDirection}, then update all {viewList.Count} reversable views.");
                foreach (var item in viewList)
                {
                    item.Update();
                }
            }
            else
            {
                // Nothing changed
            }
            // Records the current direction so later Update calls do nothing until it changes
            // again.
            direction = SystemProperty.Instance.UIDirection;
        }
    }
}
