/*
 * Tears down a NUI view: it detaches the view from its parent, disposes it, and clears the
 * caller's reference. The steps run inside a CheckDeadlock scope labelled with the view's name.
 * Exceptions are logged, not thrown.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.PortlandClock.Util
{
    public static class UIMacro
    {
        public static void DisposeView<T>(ref T view) where T : View
        {
            // The null-conditional keeps the label from throwing when view is null; the null check
            // inside then returns early.
            using (new CheckDeadlock("DisposeView: " + view?.Name))
            {
                try
                {
                    if (view == null)
                    {
                        return;
                    }

                    FSLogger.Debug("DisposeView Step 1");

                    if (view.GetParent() != null)
                    {
                        FSLogger.Debug("DisposeView Step 2");

                        // The view is removed from its parent before Dispose, so the parent keeps
                        // no reference to a disposed child.
                        view.GetParent().Remove(view);
                    }

                    FSLogger.Debug("DisposeView Step 3");
                    view.Dispose();
                    // This nulls the caller's variable through ref; if Dispose throws, this line
                    // is skipped and the reference stays set.
                    view = null;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }
    }
}
