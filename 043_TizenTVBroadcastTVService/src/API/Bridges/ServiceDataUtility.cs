/*
 * Reads service names directly from the native libtvs-api library through P/Invoke, bypassing the
 * connection-and-helper path the other bridges use, so the constructor stores nothing. Both
 * methods pass a 1024-byte buffer with its size by ref, decode the buffer as big-endian UTF-16,
 * and cut the text to the size the native call writes back.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using System.Collections.Generic;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceDataUtility : TVSDisposable, IServiceDataUtility
    {
        [DllImport("/usr/lib/libtvs-api.so", EntryPoint = "TCServiceDataUtility_GetServiceName")]
        public static extern bool TCServiceDataUtility_GetServiceName(ulong serviceId, ref uint sizeOfData, byte[] pData, bool remebered);

        [DllImport("/usr/lib/libtvs-api.so", EntryPoint = "TCServiceDataUtility_GetMultilanguageServiceName")]
        public static extern bool TCServiceDataUtility_GetMultilanguageServiceName(IntPtr serviceDataHandle, ref uint sizeOfData, byte[] pData, int preferLang);

        internal ServiceDataUtility()
        {
        }

        public bool GetServiceName(ulong serviceId, ref string serviceName, bool remembered = true)
        {
            Logger.Debug(string.Format("serviceId={0} remembered={1}", serviceId, remembered));
            // 1024 bytes decode to 512 characters, and the returned size is used as a character
            // count. A size of 12 keeps the first 12 characters; a size above 512 makes Substring
            // throw ArgumentOutOfRangeException.
            uint size = 1024;
            byte[] resultBuffer = new byte[size];
            bool ret = TCServiceDataUtility_GetServiceName(serviceId, ref size, resultBuffer, remembered);
            Logger.Debug(string.Format("ret={0}", ret));

            // The buffer is decoded whatever ret is, so the caller should check the returned bool
            // before using serviceName.
            String unicodeString = global::System.Text.Encoding.BigEndianUnicode.GetString(resultBuffer);
            serviceName = unicodeString.Substring(0, (int)size);
            Logger.Debug("serviceName=" + serviceName);
            return ret;
        }

        public bool GetMultilanguageServiceName(ServiceData serviceData, ref string serviceName, LanguageCode preferLang)
        {
            Logger.Debug(string.Format("preferLang={0}", preferLang));
            bool rtn = false;

            using (Formatter formatter = new Formatter())
            {
                uint size = 1024;
                byte[] resultBuffer = new byte[size];
                List<object> dataIn = new List<object>();
                TagAttribute tag = new TagAttribute();
                MessageBuffer inputBuffer = new MessageBuffer();

                // serviceData is serialized under tag 10, then copied into a MessageBuffer whose
                // native handle is passed in place of the object.
                tag.Tag = 10;
                dataIn.Add(serviceData);
                formatter.Serialize(tag, dataIn);

                inputBuffer.PushConcatenated(formatter.GetInputStream());

                // preferLang is sent as its integer enum value.
                rtn = TCServiceDataUtility_GetMultilanguageServiceName(inputBuffer.Handle, ref size, resultBuffer, (int)preferLang);
                Logger.Debug(string.Format("ret={0}", rtn));
                string unicodeString = global::System.Text.Encoding.BigEndianUnicode.GetString(resultBuffer);
                serviceName = unicodeString.Substring(0, (int)size);
                Logger.Debug("serviceName=" + serviceName);
            }

            return rtn;
        }
    }
}
