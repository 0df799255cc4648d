/*
 * Collects the arguments of one remote call and carries them across IPC. Callers push inputs into
 * inList and result targets into outList. Run then serializes inList as one list tagged with the
 * function code, sends it, and deserializes the reply into the objects already in outList.
 * PushInOut puts the same object in both lists, so it is sent and then overwritten in place by the
 * reply.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Core
{
    internal class MarshalHelperProxy
    {
        public List<object> inList = new List<object>();
        public List<object> outList = new List<object>();

        /// <summary>
        /// A bool is stored as a byte, 1 or 0, because Marshal sizes a bool as four bytes. As a
        /// byte it serializes as a one-byte leaf: the header, a length of 1, then the value.
        /// </summary>
        public void PushIn(bool obj)
        {
            byte tmpObj = 1;
            if (!obj)
                tmpObj = 0;
            inList.Add(tmpObj);
            Log.Logger.Info(string.Format("bool={0}", obj));
        }

        public void PushIn(object obj)
        {
            inList.Add(obj);
            Log.Logger.Info(string.Format("object obj={0}", obj));
        }

        public void PushInOut(bool obj)
        {
            byte tmpObj = 1;
            if (!obj)
                tmpObj = 0;
            inList.Add(tmpObj);
            outList.Add(tmpObj);
            Log.Logger.Info(string.Format("bool obj={0}", tmpObj));
        }


        public void PushInOut(object obj)
        {
            inList.Add(obj);
            outList.Add(obj);
            Log.Logger.Info(string.Format("object obj={0}", obj));
        }

        public void PushOut(bool obj)
        {
            byte tmpObj = 1;
            if (!obj)
                tmpObj = 0;
            outList.Add(tmpObj);
            Log.Logger.Info(string.Format("bool obj={0}", tmpObj));
        }

        public void PushOut(object obj)
        {
            outList.Add(obj);
            Log.Logger.Info(string.Format("object obj={0}", obj));
        }

        /// <summary>
        /// With asyncCall the result is only CallAsync's return value and outList is left
        /// untouched. Otherwise true means the call succeeded and the reply was decoded; a failed
        /// call returns false and leaves outList unchanged.
        /// </summary>
        public bool Run(TVServiceAPIConnection IPCConnection, string interfaceName, string methodName, short functionCode, bool asyncCall = false)
        {
            Log.Logger.Debug("Run " + methodName);
            bool retVal = false;
            using (Formatter formatter = new Formatter())
            {
                TagAttribute tag = new TagAttribute(functionCode);

                formatter.Serialize(tag, inList);

                using (MessageBuffer inMessage = new MessageBuffer())
                {
                    using (MessageBuffer outMessage = new MessageBuffer())
                    {
                        inMessage.PushConcatenated(formatter.GetInputStream());
                        Log.Logger.Debug(string.Format("inList size={0}, outList.size={1}", inList.Count, outList.Count));

                        if (asyncCall)
                        {
                            retVal = IPCConnection.CallAsync(interfaceName, functionCode, inMessage);
                        }
                        else
                        {
                            if (IPCConnection.Call(interfaceName, functionCode, inMessage, outMessage))
                            {
                                long size = MessageBuffer.TCMessageBuffer_GetFullBufferSize(outMessage.Handle);
                                byte[] res = new byte[size];

                                outMessage.ReadConcatenated(res, (int)size, 0);
                                // The whole reply goes into the formatter's output stream, which
                                // is rewound so that Deserialize begins at its first node.
                                formatter.SerOutputStream(res, 0, (int)size);
                                formatter.Deserialize(outList);
                                retVal = true;
                            }
                            else
                            {
                                retVal = false;
                                Log.Logger.Error("IPCConnection.Call false");
                            }
                        }
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Decodes a buffer into outList the same way Run decodes a reply. It always returns true,
        /// since a decoding error surfaces as an exception.
        /// </summary>
        public bool Load(MessageBuffer buffer)
        {
            using (Formatter formatter = new Formatter())
            {
                long size = MessageBuffer.TCMessageBuffer_GetFullBufferSize(buffer.Handle);
                byte[] res = new byte[size];

                buffer.ReadConcatenated(res, (int)size, 0);
                formatter.SerOutputStream(res, 0, (int)size);
                formatter.Deserialize(outList);
            }

            return true;
        }

        /// <summary>
        /// Leaves both lists null, so any later Push or Run call throws; the proxy cannot be reused
        /// after this.
        /// </summary>
        public void Destroy()
        {
            inList.Clear();
            outList.Clear();
            inList.TrimExcess();
            outList.TrimExcess();
            inList = null;
            outList = null;
        }
    }
}
