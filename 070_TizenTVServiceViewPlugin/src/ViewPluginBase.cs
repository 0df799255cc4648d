/*
 * Abstract base for view plug-ins, which form a tree through Parent, Child and FocusedChild. A
 * plug-in is built either from JSON or from an Entity, and the Create overload used sets
 * IsEntityMode. That flag decides where SetFocus reads the focusable flag. It also decides whether
 * focus and selection callbacks are forwarded to the entity, wrapped in EntityObserver pre- and
 * post-conditions. MoveFocus walks down the FocusedChild chain and lets subclasses answer through
 * the SetDefalutFocus and KeyHandlingforMoveFocus hooks. Pixel sizes come from a unit size
 * converted by DisplayMetrics.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using System;

namespace Tizen.TV.Service.ViewPlugin
{
    public abstract class ViewPluginBase
    {
        /// <summary>
        /// Right is 0 and the rest follow in order up to Ok as 4; these are the directions given to
        /// MoveFocus and KeyHandlingforMoveFocus.
        /// </summary>
        public enum KeyValue
        {
            Right = 0,
            Left,
            Up,
            Down,
            Ok
        }

        /// <summary>
        /// Target for deserializing UI JSON in SetFocus; the constructor sets focusable to true, so
        /// JSON without that key counts as focusable.
        /// </summary>
        private class UIData
        {
            public bool focusable { get; set; }
            public UIData()
            {
                focusable = true;
            }
        }

        public ViewPluginBase Parent { get; protected set; } = null;
        public ViewPluginBase FocusedChild { get; protected set; } = null;
        public bool Focused { get; protected set; } = false;
        public bool Focusable { get; protected set;} = false;
        public string ClassID { get; protected set; }
        public string InstanceID { get; protected set; }
        public View MyView { get; protected set; } = null;
        public FluxView MyFluxView { get; protected set; } = null;
        public JObject Json { get; protected set; } = null;
        /// <summary>Set by a plug-in whose tile keeps its size in every focus state.</summary>
        public bool NoScale { get; protected set; } = false;

        // member for Entity
        public Entity MyEntity { get; protected set; } = null;
        public bool IsEntityMode { get; protected set; } = false;

        /// <summary>
        /// Public and mutable; MoveFocus follows FocusedChild only while it is still contained in
        /// this list.
        /// </summary>
        public List<ViewPluginBase> Child = new List<ViewPluginBase>();

        /// <summary>
        /// No view is attached here; Create must run before Show, Hide or the entity callbacks.
        /// </summary>
        protected ViewPluginBase(ViewPluginBase parent, string classId, string instanceId)
        {
            Parent = parent;
            ClassID = classId;
            InstanceID = instanceId;
            Focusable = true;
            FocusedChild = null;
        }

        /// <summary>
        /// Clears IsEntityMode, so SetFocus reads Json and focus events are not forwarded to an
        /// entity.
        /// </summary>
        public virtual void Create(View myView, JObject json)
        {
            MyView = myView;
            Json = json;
            IsEntityMode = false;
        }

        /// <summary>
        /// Sets IsEntityMode, after which OnFocused, OnUnfocused, OnSelected and SetFocus
        /// dereference MyEntity, so it must not be null.
        /// </summary>
        public virtual void Create(View myView, Entity entity)
        {
            MyView = myView;
            MyEntity = entity;
            IsEntityMode = true;
        }

        /// <summary>The entity form on a FLUX view, which the manager creates for each plug-in.</summary>
        public virtual void Create(FluxView myView, Entity entity)
        {
            // The same object ends up in both MyFluxView and, through the base overload, MyView.
            MyFluxView = myView;
            Create((View)myView, entity);
        }

        public abstract string Doxygen();

        /// <summary>
        /// Default answer of four comma-separated -1 values.
        /// </summary>
        public virtual string ChildPosition(int childNum)
        {
            return "-1,-1,-1,-1";
        }

        public virtual void Show()
        {
            MyView.Show();
        }

        public virtual void Update(JObject obj)
        {
            Json = obj;
        }

        public virtual void Update(Entity entity)
        {
            MyEntity = entity;
        }

        public virtual void Hide()
        {
            MyView.Hide();
        }

        /// <summary>
        /// Unparents before disposing and then nulls MyView, so a second call does nothing;
        /// children in Child are not destroyed here.
        /// </summary>
        public virtual void Destroy()
        {
            if (MyView != null)
            {
                MyView.Unparent();
                MyView.Dispose();
                MyView = null;
            }
        }

        /// <summary>
        /// Focused changes before any check, so the flag updates even when the observer's
        /// pre-condition stops the entity call; with notifyEvent false only the flag changes.
        /// </summary>
        public virtual void OnFocused(bool notifyEvent = true)
        {
            Focused = true;

            if (IsEntityMode && notifyEvent)
            {
                FSLogger.Debug("ViewPlugin.Focused", "OnFocused");
                // A true pre-condition result skips both the entity handler and SetPostCondition.
                if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.OnFocused, MyEntity.CurrentElement))
                {
                    return;
                }

                MyEntity.OnFocused(MyEntity.CurrentElement);

                Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.OnFocused, MyEntity.CurrentElement);
            }
        }

        public virtual void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            Focused = false;

            if (IsEntityMode && notifyEvent)
            {
                FSLogger.Debug("ViewPlugin.Unfocused", "OnUnfocused");
                if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.OnUnfocused, MyEntity.CurrentElement))
                {
                    return;
                }

                MyEntity.OnUnfocused(MyEntity.CurrentElement);

                Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.OnUnfocused, MyEntity.CurrentElement);
            }
        }

        /// <summary>
        /// Unlike the focus callbacks, this leaves Focused as it is and only forwards to the entity
        /// in entity mode.
        /// </summary>
        public virtual void OnSelected()
        {
            if (IsEntityMode)
            {
                FSLogger.Debug("tile.Selected", "OnSelected");
                if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.OnSelected, MyEntity.CurrentElement))
                {
                    return;
                }

                MyEntity.OnSelected(MyEntity.CurrentElement);

                Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.OnSelected, MyEntity.CurrentElement);
            }
        }

        public virtual void VisibilityChanged(bool isVisible, bool isEntirely)
        {
        }

        public virtual void UpdateAttribute(JObject json)
        {
        }

        /// <summary>
        /// Hook returning the plug-in that should take focus; null means this plug-in offers none.
        /// </summary>
        protected virtual ViewPluginBase SetDefalutFocus()
        {
            return null;
        }

        /// <summary>
        /// Hook called with the index of the focused child when that child could not move focus
        /// itself; null passes the move up to the parent's own hook.
        /// </summary>
        protected virtual ViewPluginBase KeyHandlingforMoveFocus(KeyValue direction, int focusIndex)
        {
            return null;
        }

        /// <summary>
        /// Focusability comes from the JSON "focusable" key, not from the Focusable property.
        /// </summary>
        public virtual ViewPluginBase SetFocus()
        {
            ViewPluginBase viewPlugin = null;

            UIData uiData;
            if ( !IsEntityMode )
            {
                uiData = Json.ToObject<UIData>();
            }
            else
            {
                JObject jObj = JObject.Parse(MyEntity?.CurrentElement?.UIJson);
                uiData = jObj.ToObject<UIData>();
            }

            // A null uiData counts as not focusable.
            if (uiData?.focusable ?? false)
            {
                FSLogger.Debug("ViewPlugin SetFocus : " + ClassID + "@" + InstanceID, "SetFocus");

                FocusedChild = null;
                // Taking focus itself means no child holds focus, so FocusedChild is cleared.
                viewPlugin = this;
            }
            else
            {
                viewPlugin = SetDefalutFocus();
            }

            return viewPlugin;
        }

        public virtual ViewPluginBase MoveFocus(KeyValue direction)
        {
            FSLogger.Debug(string.Format("ViewPlugin MoveFocus : {0}@{1} Direction : {2}", ClassID, InstanceID, direction), "MoveFocus");

            ViewPluginBase viewPlugin = null;

            // A missing or stale FocusedChild falls back to default focus.
            if (FocusedChild == null || !Child.Contains(FocusedChild))
            {
                viewPlugin = SetDefalutFocus();
            }
            else
            {
                int focusIndex = Child.IndexOf(FocusedChild);
                // Recursion descends the FocusedChild chain; for A→B→C, if C returns null, B's
                // hook runs with C's index, and if that is null too, A's hook runs with B's index.
                viewPlugin = Child[focusIndex].MoveFocus(direction);
                if (viewPlugin == null)
                {
                    viewPlugin = KeyHandlingforMoveFocus(direction, focusIndex);
                }
            }

            return viewPlugin;
        }

        /// <summary>
        /// In pixels: the size a plug-in gives in units (FluxUnfocusedSize), 0x0 unless overridden.
        /// </summary>
        public virtual global::Tizen.NUI.Size2D UnfocusedSize()
        {
            // With the default FluxUnfocusedSize of 0x0 units, this yields a 0x0 pixel size;
            // subclasses override FluxUnfocusedSize to size their tile.
            UnitSize unitSize = FluxUnfocusedSize();
            global::Tizen.NUI.Size2D unfocusedSize = new global::Tizen.NUI.Size2D(DisplayMetrics.Instance.UnitToPixel(unitSize.Width), DisplayMetrics.Instance.UnitToPixel(unitSize.Height));
            return unfocusedSize;
        }

        public virtual UnitSize FluxUnfocusedSize()
        {
            return new UnitSize(0, 0);
        }

        /// <summary>
        /// Focused and selected sizes default to the unfocused size.
        /// </summary>
        public virtual global::Tizen.NUI.Size2D FocusedSize()
        {
            return UnfocusedSize();
        }

        public virtual global::Tizen.NUI.Size2D SelectedSize()
        {
            // Plug-ins that enlarge on selection override this; otherwise the unfocused size
            // applies.
            return UnfocusedSize();
        }
    }
}
