/*
 * Adapts a factory object of any type to IViewFactory<View> by forwarding each interface method by
 * name through the DllProxy base. MakeViewFactory is the entry point: it returns the object
 * unchanged when it already implements the interface and otherwise wraps it. The constructor
 * checks all eight forwarded method names when the object is wrapped.
 */
using System.Drawing;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ViewFactoryDllProxy : DllProxy, IViewFactory<View>
    {
        public ViewFactoryDllProxy(object wrappedObject) : base(wrappedObject)
        {
            AssertMethodExists("GetSupportedUiTypes");
            AssertMethodExists("CanCreateView");
            AssertMethodExists("CreateOrUpdateView");
            AssertMethodExists("GetUnfocusedSize");
            AssertMethodExists("GetFocusedSize");
            AssertMethodExists("OnFocused");
            AssertMethodExists("OnUnfocused");
            AssertMethodExists("OnClicked");
            FSLogger.Debug($"ViewFactoryDllProxy for {wrappedObject} done");
        }

        public string[] GetSupportedUiTypes()
        {
            // This direct cast has no fallback, so the wrapped result must be a string array or
            // null.
            return (string[])Call("GetSupportedUiTypes");
        }

        public bool CanCreateView(string json)
        {
            // Unboxing to bool throws if the wrapped method returns null or a non-bool value.
            return (bool)Call("CanCreateView", json);
        }

        public View CreateOrUpdateView(string json, View oldView)
        {
            var ret = Call("CreateOrUpdateView", json, oldView);
            // A null return is logged and passed through as null; a non-View return
            // yields null.
            FSLogger.Error($"Type of returned object is {ret?.GetType().FullName}");
            return ret as View;
        }

        public Size? GetUnfocusedSize(string json)
        {
            // The as Size? cast yields null both when the wrapped method returns null and when it
            // returns anything but a boxed Size, so callers cannot tell these cases apart.
            return Call("GetUnfocusedSize", json) as Size?;
        }

        public Size? GetFocusedSize(string json)
        {
            return Call("GetFocusedSize", json) as Size?;
        }

        public void OnFocused(View view)
        {
            // The notification calls are made for their side effects, and any value the wrapped
            // method returns is discarded.
            Call("OnFocused", view);
        }

        public void OnUnfocused(View view)
        {
            Call("OnUnfocused", view);
        }

        public void OnClicked(View view)
        {
            Call("OnClicked", view);
        }

        public static IViewFactory<View> MakeViewFactory(object factoryObj)
        {
            // An object that already implements the interface is used directly, skipping
            // name-based forwarding and the method checks.
            var cast = factoryObj as IViewFactory<View>;
            if (cast != null)
            {
                return cast;
            }
            else
            {
                return new ViewFactoryDllProxy(factoryObj);
            }
        }
    }
}
