/*
 * Saves the focused view when it is created and puts focus back on it in Dispose, so it is meant
 * to wrap code that may move focus. While any holder is alive, IsActive returns true, and both
 * FocusBlocker counts are raised as well.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Multimedia;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Keeps the current focus view and restores it on dispose.
    /// Condition to block: there are holders exit.
    /// </summary>
    public class FocusHolder : IDisposable
    {
        static int focusHolderCount = 0;
        private readonly View focusedView;

        public FocusHolder()
        {
            focusHolderCount++;
            FocusBlocker.RegisterHolder();
            focusedView = FocusManager.Instance.GetCurrentFocusView();
        }

        public void Dispose()
        {
            View currentFocusedView = FocusManager.Instance.GetCurrentFocusView();
            // Focus is only changed if it moved. If no view had focus when the holder was created,
            // the current focus is cleared instead.
            if(focusedView != currentFocusedView) {
                if(focusedView != null) {
                    FocusManager.Instance.SetCurrentFocusView(focusedView);
                }
                else {
                    FocusManager.Instance.ClearFocus();
                }
            }
            focusHolderCount--;
            FocusBlocker.UnregisterHolder();
        }

        public static bool IsActive()
        {
            return focusHolderCount > 0;
        }
    }
}
