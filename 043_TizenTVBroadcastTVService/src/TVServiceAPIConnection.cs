/*
 * Owns one native IPC connection handle and routes requests through it. The constructor creates
 * the handle from an interface name, object name and main-loop flag. Each request method passes
 * that handle plus its arguments to the matching native function and returns the native bool.
 * Match rules filter incoming signals by message type, id, profile and sub id; Call sends a
 * request and gets a reply buffer filled, while CallAsync sends without one. Callback delegates
 * are kept in a static table so the garbage collector cannot reclaim them while native code can
 * still invoke them.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    internal class TVServiceAPIConnection
    {
        /// <summary>
        /// Static, so one lock is shared by every connection: Destroy on any instance and callback
        /// registration on any other run one at a time.
        /// </summary>
        private static readonly Object locker = new Object();
        /// <summary>
        /// Keeps a reference to each delegate handed to native code; without it, a delegate could
        /// be collected while native code still holds its function pointer. Keyed by message type
        /// only and shared by all instances, so there is one delegate per type: registering another
        /// for the same type replaces and releases the first.
        /// </summary>
        static private Dictionary<EIPCMessageType, IPCCallbackFunction> registeredCallbacks 
                                                    = new Dictionary<EIPCMessageType, IPCCallbackFunction>();

        /// <summary>
        /// Zero after Destroy, or if native creation returned zero, since the constructor stores
        /// the result without checking it.
        /// </summary>
        private IntPtr handle;
        private string interfaceName;
        private string objectName;
        private bool setupWithMainLoop;

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "TCIPCConnection_Create")]
        static private extern IntPtr TCIPCConnection_Create(string signalInterfaceName, string signalObjectName, bool setupWithMainLoop);

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "TCIPCConnection_Destroy")]
        static private extern void TCIPCConnection_Destroy(IntPtr handle);

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "TCIPCConnection_AddMatchRule")]
        static private extern bool TCIPCConnection_AddMatchRule(IntPtr handle, EIPCMessageType type, int messageId, Profile profileId, UInt16 screenId);

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "TCIPCConnection_RemoveMatchRule")]
        static private extern bool TCIPCConnection_RemoveMatchRule(IntPtr handle, EIPCMessageType type, int messageId, Profile profileId, UInt16 screenId);

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "TCIPCConnection_Call")]
        static private extern bool TCIPCConnection_Call(IntPtr handle, string interfaceName, short functionCode, IntPtr inputDataHandle, IntPtr outputDataHandle);

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "TCIPCConnection_CallAsync")]
        static private extern bool TCIPCConnection_CallAsync(IntPtr handle, string interfaceName, short functionCode, IntPtr inputDataHandle);

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "TCIPCConnection_WaitForCreateInterface")]
        static private extern bool TCIPCConnection_WaitForCreateInterface(IntPtr handle, string interfaceName);

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "TCPIConnection_SetCallbackFunction")]
        static private extern void TCPIConnection_SetCallbackFunction(IntPtr handle, EIPCMessageType type, IPCCallbackFunction functionCB);

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "TCPIConnection_UnsetCallbackFunction")]
        static private extern void TCPIConnection_UnsetCallbackFunction(IntPtr handle, EIPCMessageType type, IPCCallbackFunction functionCB);

        public TVServiceAPIConnection(string interfaceName, string objectName, bool setupWithMainLoop)
        {
            this.interfaceName = interfaceName;
            this.objectName = objectName;
            this.setupWithMainLoop = setupWithMainLoop;
            handle = TCIPCConnection_Create(interfaceName, objectName, setupWithMainLoop);
        }

        public void Destroy()
        {
            // Fast path: a connection that is already destroyed returns without taking the lock.
            if (handle == IntPtr.Zero)
                return;

            // The zero check before the lock is repeated inside it, so only one thread that
            // passes the check can reach the native destroy.
            lock(locker)
            {
                if (handle == IntPtr.Zero)
                    return;
                TCIPCConnection_Destroy(handle);
                handle = IntPtr.Zero;
            }
        }

        public bool AddMatchRule(EIPCMessageType type, int messageId, TVSHandle tvsHandle)
        {
            // tvsHandle.subId goes into the native screenId position, so the rule is scoped to
            // that profile and sub id pair.
            return TCIPCConnection_AddMatchRule(handle, type, messageId, tvsHandle.profileId, tvsHandle.subId);
        }

        public bool RemoveMatchRule(EIPCMessageType type, int messageId, TVSHandle tvsHandle)
        {
            return TCIPCConnection_RemoveMatchRule(handle, type, messageId, tvsHandle.profileId, tvsHandle.subId);
        }

        public bool Call(string interfaceName, Int16 functionCode, MessageBuffer inputData, MessageBuffer outputData)
        {
            // Only the raw handles of the two MessageBuffers cross into native code. The reply is
            // written into outputData's buffer, and the bool reports whether the native call
            // succeeded.
            return TCIPCConnection_Call(handle, interfaceName, functionCode, inputData.Handle, outputData.Handle);
        }

        public bool CallAsync(string interfaceName, Int16 functionCode, MessageBuffer inputData)
        {
            // No output buffer is passed, so no reply data can be read back through this call.
            return TCIPCConnection_CallAsync(handle, interfaceName, functionCode, inputData.Handle);
        }

        public bool WaitForCreateInterface(string interfaceName)
        {
            // This is the one method here that checks for a zero handle, and it throws rather than
            // returning false.
            if (handle == IntPtr.Zero)
            {
                throw new Exception("TVServiceConnection's handle can not be null.");
            }
            return TCIPCConnection_WaitForCreateInterface(handle, interfaceName);
        }

        public void SetCallbackFunction(EIPCMessageType type, IPCCallbackFunction functionCB)
        {
            lock(locker)
            {
                // The delegate is stored before native registration, so it is already referenced
                // when native code first receives it. The lock keeps the table and the native
                // registration in step when threads register at the same time.
                registeredCallbacks[type] = functionCB;
                TCPIConnection_SetCallbackFunction(handle, type, functionCB);
            }
        }

        public void UnsetCallbackFunction(EIPCMessageType type, IPCCallbackFunction functionCB)
        {
            lock(locker)
            {
                // Removes the entry by type whichever delegate is passed; the functionCB argument
                // stays referenced for as long as this call runs.
                registeredCallbacks.Remove(type);
                TCPIConnection_UnsetCallbackFunction(handle, type, functionCB);
            }
        }
    }
}
