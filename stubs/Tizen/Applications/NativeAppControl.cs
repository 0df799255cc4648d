// Stand-in for the native side of Tizen.Applications.AppControl: a request as the handle of the platform's
// app control library (libcapi-appfw-app-control, stubs/native), for the native services that take one.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.Applications
{
    internal static class NativeAppControl
    {
        private const string Library = "libcapi-appfw-app-control.so.0";

        [DllImport(Library)]
        private static extern int app_control_create(out SafeAppControlHandle handle);

        [DllImport(Library)]
        private static extern int app_control_set_operation(SafeAppControlHandle handle, string operation);

        [DllImport(Library)]
        private static extern int app_control_set_app_id(SafeAppControlHandle handle, string appId);

        [DllImport(Library)]
        private static extern int app_control_set_uri(SafeAppControlHandle handle, string uri);

        [DllImport(Library)]
        private static extern int app_control_set_mime(SafeAppControlHandle handle, string mime);

        [DllImport(Library)]
        private static extern int app_control_add_extra_data(SafeAppControlHandle handle, string key, string value);

        [DllImport(Library)]
        private static extern int app_control_add_extra_data_array(SafeAppControlHandle handle, string key, string[] values, int length);

        /// <summary>
        /// Only a failed create throws here; the return codes of the set and add calls are not
        /// checked, so a partly refused request still yields a handle, which the caller then owns.
        /// </summary>
        internal static SafeAppControlHandle Create(AppControl request)
        {
            if (app_control_create(out SafeAppControlHandle handle) != 0)
                throw new InvalidOperationException("cannot create a native app control");
            app_control_set_operation(handle, request.Operation);
            app_control_set_app_id(handle, request.ApplicationId);
            app_control_set_uri(handle, request.Uri);
            app_control_set_mime(handle, request.Mime);
            foreach (var key in request.ExtraData.GetKeys())
            {
                if (request.ExtraData.IsCollection(key))
                {
                    var values = new List<string>(request.ExtraData.Get<IEnumerable<string>>(key));
                    app_control_add_extra_data_array(handle, key, values.ToArray(), values.Count);
                }
                else
                {
                    app_control_add_extra_data(handle, key, request.ExtraData.Get<string>(key));
                }
            }
            return handle;
        }
    }
}
