/*
 * Hides the app by storing a hide reason on the parent NUIApp and calling its Hide, and later
 * lowers the window. OnHideFinished logs the reason that Hide stored and then calls Lower on the
 * window.
 */
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.VIV;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class WindowHider
    {
        private Tizen.NUI.Window window;
        private NUIApp parent;
        
        public WindowHider(Tizen.NUI.Window window, NUIApp _parent)
        {
            this.window = window;
            this.parent = _parent;
        }

        public void Hide(bool byDownKey = false)
        {
            // If the parent already reports hidden, the method returns early, so a repeated call
            // neither overwrites hideReason nor hides twice.
            if (parent.Hidden)
            {
                FSLogger.Info($"WindowHider.Hide ignore, already hiding");
                return;
            }
            FSLogger.Info($"WindowHider.Hide");
            // When byDownKey is true the reason is ByDown, otherwise BySelf. It is set before
            // parent.Hide so the reason is already in place when hiding runs.
            parent.hideReason = byDownKey ? NUIApp.HideReason.ByDown : NUIApp.HideReason.BySelf;
            parent.Hide();
        }

        public void OnHideFinished()
        {
            FSLogger.Info($"WindowHider.OnHideFinished hideReason={parent.hideReason}");
            window.Lower();
        }
    }
}
