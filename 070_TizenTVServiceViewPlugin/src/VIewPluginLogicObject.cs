/*
 * A view plugin that works as an invisible container and moves focus among its children
 * vertically. When built from JSON it makes its own view transparent and non-focusable, so focus
 * lands on its children and not on the container. The Up and Down keys step focus to the previous
 * or next child by index, and default focus goes to the first child. Its other lifecycle calls
 * only log and pass on to the base class.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Container plugin whose children are stacked and navigated by index with Up and Down.
    /// </summary>
    internal class ViewPluginLogicObject : ViewPluginBase
    {
        /// <summary>
        /// Passed to the base constructor as this plugin's class identifier and used in every log
        /// message.
        /// </summary>
        public static readonly string CLASS_ID = "ViewPluginLogicObject";
        public static readonly string DOXYGEN = "";

        public ViewPluginLogicObject(ViewPluginBase parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("", ".ctor", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/VIewPluginLogicObject.cs", 16);
        }

        /// <summary>
        /// Factory with the same signature as the other plugins' Alloc methods; it only logs and
        /// constructs.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId, "Alloc", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/VIewPluginLogicObject.cs", 21);
            return new ViewPluginLogicObject(parent, instanceId);
        }

        /// <summary>
        /// The base Create runs first, then the view is made transparent and non-focusable; the
        /// Entity overload below does not apply these two settings.
        /// </summary>
        public override void Create(View myView, JObject json)
        {
            FSLogger.Debug("Create: " + this.ClassID + " - " + this.InstanceID, "Create", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/VIewPluginLogicObject.cs", 27);
            base.Create(myView, json);
            myView.BackgroundColor = Color.Transparent;
            myView.Focusable = false;
        }

        /// <summary>
        /// Returns the newly focused plugin, or null when focus cannot move. With 3 children and
        /// focusIndex 2, Down checks 2 &gt; 2, which fails, so it returns null; with focusIndex 0,
        /// Up returns null. FocusedChild changes only when the target child's SetFocus returns
        /// non-null. Left, Right and any other key always return null here.
        /// </summary>
        protected override ViewPluginBase KeyHandlingforMoveFocus(KeyValue direction, int focusIndex)
        {
            ViewPluginBase ret = null;

            if (ret == null)
            {
                switch (direction)
                {
                    case KeyValue.Down:
                        if (this.Child.Count - 1 > focusIndex)
                        {
                            ret = Child[focusIndex + 1].SetFocus();
                            if (ret != null)
                            {
                                FocusedChild = Child[focusIndex + 1];
                            }
                        }
                        break;
                    case KeyValue.Up:
                        if (0 < focusIndex)
                        {
                            ret = Child[focusIndex - 1].SetFocus();
                            if (ret != null)
                            {
                                FocusedChild = Child[focusIndex - 1];
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Focuses the first child when there is one. FocusedChild is set to that child even if its
        /// SetFocus returns null. With no children it returns null and leaves FocusedChild
        /// unchanged.
        /// </summary>
        protected override ViewPluginBase SetDefalutFocus()
        {
            FSLogger.Debug("SetDefalutFocus: " + this.ClassID + " - " + this.InstanceID, "SetDefalutFocus", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/VIewPluginLogicObject.cs", 69);
            ViewPluginBase ret = null;
            if (this.Child.Count > 0)
            {
                ret = Child[0].SetFocus();
                FocusedChild = Child[0];
            }
            return ret;
        }

        /// <summary>
        /// Builds from an Entity through the base class only, without the transparency and focus
        /// settings of the JSON overload.
        /// </summary>
        public override void Create(View myView, Entity entity)
        {
            FSLogger.Debug("Create: " + this.ClassID + " - " + this.InstanceID, "Create", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/VIewPluginLogicObject.cs", 81);
            base.Create(myView, entity);
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy : " + this.ClassID + " - " + this.InstanceID, "Destroy", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/VIewPluginLogicObject.cs", 87);
            base.Destroy();
        }

        public override void Update(JObject obj)
        {
            FSLogger.Debug("Update : " + this.ClassID + " - " + this.InstanceID, "Update", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/VIewPluginLogicObject.cs", 93);
            base.Update(obj);
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update using Entity " + this.ClassID + " - " + this.InstanceID, "Update", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPlugins/VIewPluginLogicObject.cs", 99);
            base.Update(entity);
        }

        /// <summary>
        /// Returns the DOXYGEN constant.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
