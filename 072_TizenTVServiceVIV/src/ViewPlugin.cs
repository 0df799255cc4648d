/*
 * Base class for view plugins. The constructor records the parent and identifiers, Create binds
 * the root view and its JSON, and Show, Hide and Destroy act on that view. Subclasses call
 * base.Create first so that MyView is set before they add children, and they call base.Destroy
 * last because it disposes and clears MyView.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.VIV
{
    public abstract class ViewPlugin
    {
        public ViewPlugin Parent { get; protected set; } = null;
        public List<ViewPlugin> Child = new List<ViewPlugin>();
        public string ClassID { get; protected set; }
        public string InstanceID { get; protected set; }
        public View MyView { get; protected set; }
        public JObject Json { get; protected set; }

        protected ViewPlugin(ViewPlugin parent, string classId, string instanceId)
        {
            Parent = parent;
            ClassID = classId;
            InstanceID = instanceId;
        }

        public virtual void Create(View myView, JObject json)
        {
            MyView = myView;
            Json = json;
        }

        public virtual void Show()
        {
            MyView.Show();
        }

        public virtual void Update(JObject obj)
        {

        }

        public virtual void Hide()
        {
            MyView.Hide();
        }

        public virtual void Destroy()
        {
            MyView.Unparent();
            MyView.Dispose();
            MyView = null;
        }

        public virtual string Doxygen()
        {
            return "";
        }

    }
}
