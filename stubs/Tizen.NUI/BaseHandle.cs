// Stand-in for Tizen.NUI's handle classes (BaseHandle, Animatable, Container): the object tree that views
// and layers share. Nothing native stands behind them.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public delegate R EventHandlerWithReturnType<T, E, R>(T source, E e);

    public class BaseHandle : IDisposable
    {
        protected bool disposed = false;

        internal bool Disposed => disposed;

        /// <summary>
        /// No finalizer exists in this stub, so disposal happens only through this call and always
        /// with Explicit. Tizen.NUI's BaseHandle also disposes from its finalizer, passing
        /// Implicit.
        /// </summary>
        public void Dispose()
        {
            Dispose(DisposeTypes.Explicit);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(DisposeTypes type)
        {
            disposed = true;
        }

        public static bool operator true(BaseHandle handle) => handle is object && !handle.disposed;
        public static bool operator false(BaseHandle handle) => handle is null || handle.disposed;
        public static bool operator !(BaseHandle handle) => handle is null || handle.disposed;
    }

    public class Animatable : BaseHandle
    {
    }

    /// <summary>What holds views: a view or a layer.</summary>
    public abstract class Container : Animatable
    {
        internal readonly List<View> children = new List<View>();

        public IList<View> Children => children;

        public uint ChildCount => (uint)children.Count;

        public uint GetChildCount() => (uint)children.Count;

        public View GetChildAt(uint index) => index < children.Count ? children[(int)index] : null;

        public abstract Container GetParent();

        public virtual void Add(View child)
        {
            if (child == null || child == this)
                return;
            child.GetParent()?.Remove(child);
            children.Add(child);
            child.parent = this;
            if (IsOnWindow)
                child.Connect();
        }

        public virtual void Remove(View child)
        {
            if (child == null || !children.Remove(child))
                return;
            child.parent = null;
            if (IsOnWindow)
                child.Disconnect();
        }

        internal abstract bool IsOnWindow { get; }

        internal void MoveChild(View child, int index)
        {
            if (children.Remove(child))
                children.Insert(Math.Clamp(index, 0, children.Count), child);
        }
    }
}
