/*
 * Runs a Verimatrix DRM session through the native DRM manager. Properties gathered by name are
 * sent as one JSON string under json_string when Open runs, before the base opens the session.
 * GetUID reads back the string the session returns under its GetUID key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Tizen.Multimedia;

namespace Tizen.TV.Multimedia
{
    internal sealed class VerimatrixManager : DRMManager
    {
        Dictionary<string, object> _properties;

        internal VerimatrixManager() : base()
        {
            _properties = new Dictionary<string, object>();
        }

        public override void Init(string appId = null)
        {
            base.Init(appId);
        }

        public override void Open()
        {
            // The JSON string is sent even when no properties were added.
            Interop.DRMManagerAPI.SetData(DRMSession, "json_string",
                Marshal.StringToHGlobalAnsi(GetJsonFromProperties(_properties)));
            base.Open();
        }

        public override void AddProperty(string propertyName, object propertyValue)
        {
            // Dictionary.Add throws ArgumentException when the name is already present.
            _properties.Add(propertyName, propertyValue);
        }

        public override bool RemoveProperty(string propertyName)
        {
            return _properties.Remove(propertyName);
        }

        internal override string GetUID()
        {
            IntPtr drm_uid = IntPtr.Zero;
            // A failing status throws before the pointer is read.
            Interop.DRMManagerAPI.GetData(DRMSession, "GetUID", out drm_uid).
                ThrowIfFailed(this, $"Get UID for {Type} is failed.");

            // The returned pointer is read as a null-terminated string.
            return Marshal.PtrToStringAuto(drm_uid);
        }
    }
}
