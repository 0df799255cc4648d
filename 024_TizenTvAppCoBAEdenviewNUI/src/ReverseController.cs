/*
 * A lazily created singleton that keeps registered IReversable views. On Update, it calls Update
 * on each view only when SystemProperty's UIDirection differs from the direction recorded at the
 * previous check. The recorded direction is then refreshed, so calling Update again without a
 * direction change does nothing.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class ReverseController
    {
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
        /// Captured when the instance is created; this is the baseline for the first Update.
        /// </summary>
        UIDirection direction = SystemProperty.Instance.UIDirection;

        private List<IReversable> viewList = new List<IReversable>();

        private ReverseController()
        {
        }

        public void Add(IReversable view)
        {
            if (view == null)
            {
                FSLogger.Exception(new Exception("Param view can not be empty!"));
            }
            viewList.Add(view);
        }

        public void Remove(IReversable view)
        {
            if (view == null)
            {
                FSLogger.Exception(new Exception("Param view can not be empty!"));
            }
            // List.Remove drops only the first match, so a view added twice stays registered and
            // is updated twice.
            viewList.Remove(view);
        }

        public void Update()
        {
            if (direction != SystemProperty.Instance.UIDirection)
            {
                FSLogger.Debug($"Direction change from {direction} to {SystemProperty.Instance.UIDirection}, then update all {viewList.Count} reversable views.");
                foreach (var view in viewList)
                {
                    view.Update();
                }
            }
            // Recorded after the views are updated, so the next call compares against the
            // direction just applied.
            direction = SystemProperty.Instance.UIDirection;
        }

        private static ReverseController instance = null;
    }
}
