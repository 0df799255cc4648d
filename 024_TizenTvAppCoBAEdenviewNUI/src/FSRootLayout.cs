/*
 * Root layout that raises UpdateLayoutEventHandler after each layout pass, so other views can
 * react once the base layout has run.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class FSRootLayout : RootLayout
    {
        private EventHandler<EventArgs> updateLaout;
        public event EventHandler<EventArgs> UpdateLayoutEventHandler
        {
            add
            {
                this.updateLaout += value;
            }
            remove
            {
                this.updateLaout -= value;
            }
        }

        public FSRootLayout(Layer layer, LayoutTypes type)
            : base(layer, type)
        { }

        /// <summary>
        /// The base pass runs first, so handlers see the finished layout. With no subscribers,
        /// nothing is raised.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            EventArgs e = new EventArgs();
            this.updateLaout?.Invoke((Object)this, e);
        }
    }
}
