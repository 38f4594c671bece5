using System;
using System.Runtime.InteropServices;
using UnityEngine;

public delegate void AdSystemOnPlayerConnect(IntPtr listener, string playerId);
public delegate void AdSystemOnPlayerDisconnect(IntPtr listener);
public delegate void AdSystemOnPlayerConnectionError(IntPtr listener);
public delegate void AdSystemOnSavesConnectionError(IntPtr listener);
/// <summary>
/// conflictData points to cdsize bytes that the callback copies into a managed array.
/// </summary>
public delegate void AdSystemOnSavesConflict(IntPtr listener, Int32 conflictId, IntPtr conflictData, Int32 cdsize, Int32 conflictTimestamp, string conflictDeviceId);
public delegate void AdSystemOnSavesStateChange(IntPtr listener, Int32 state);
public delegate void AdSystemOnSavesModuleReady(IntPtr listener);
public delegate IntPtr AdSystemSavesCreateByteArray(IntPtr data, Int32 size);

namespace adsystem
{
    /// <summary>
    /// Provides methods for accessing and modifying save data stored
    /// in the system on the cloud.
    /// </summary>
    public class Saves
    {
        private IntPtr nativeRef = System.IntPtr.Zero; //!< Global reference to native Java object
        private IntPtr nativeListenerRef = System.IntPtr.Zero; //!< Global reference to listener
        /// <summary>
        /// Set only when a listener is given; its value is what Java passes back to each callback.
        /// </summary>
        private System.Nullable<System.Runtime.InteropServices.GCHandle> listenerRef;

        /// <summary>
        /// The seven delegates must be passed in the order the native entry expects, c1 to c7.
        /// </summary>
        [DllImport("AdSystem_Android_Bridge", EntryPoint = "Saves_Callbacks")]
        static extern void Saves_Callbacks(AdSystemOnSavesModuleReady c1, AdSystemOnPlayerConnect c2, AdSystemOnPlayerDisconnect c3, AdSystemOnPlayerConnectionError c4, AdSystemOnSavesConnectionError c5, AdSystemOnSavesConflict c6, AdSystemOnSavesStateChange c7);

        /// <summary>
        /// Initializes a native instance.
        /// </summary>
        /// <param name="communicator">Native object containing
        /// platform-dependent details of the system. Required for
        /// event emitting and encryption.</param>
        /// <param name="listener">If set to <c>null</c>, no listener
        /// instance will be created, and callbacks will not be
        /// received.</param>
        public Saves(Communicator communicator, ISaves listener)
        {
            if (listener == null)
            {
                listenerRef = null;
            }
            else
            {
                // Keeps the listener alive and gives it a fixed value to pass to Java; freed in
                // Release.
                listenerRef = System.Runtime.InteropServices.GCHandle.Alloc(listener);
            }


            // Each call attaches first, so it works from a thread not yet attached to the JVM.
            AndroidJNI.AttachCurrentThread();


            // init listener
            IntPtr localListenerClass = AndroidJNI.FindClass("com/dortarex/adsystemnative/Saves");

            IntPtr initMethod = AndroidJNI.GetMethodID(localListenerClass, "<init>", "(J)V");

            jvalue[] initArgs = new jvalue[1];

            // Sent as the Java constructor's long argument; zero means no listener, and every
            // callback then does nothing.
            initArgs[0].l = listenerRef.HasValue ? (IntPtr)listenerRef.Value : System.IntPtr.Zero;

            IntPtr localSavesListenerRef = AndroidJNI.NewObject(localListenerClass, initMethod, initArgs);

            // Global so the listener survives after its local reference is deleted below.
            nativeListenerRef = AndroidJNI.NewGlobalRef(localSavesListenerRef);

            // init Saves
            IntPtr localClass = AndroidJNI.FindClass("com/dortarex/adsystem/Saves");

            // The listener object built above fills the Saves$ISaves argument, so its Java class
            // must implement that interface.
            initMethod = AndroidJNI.GetMethodID(localClass, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/Saves$ISaves;)V");

            initArgs = new jvalue[2];

            initArgs[0].l = communicator.GetRef();

            initArgs[1].l = nativeListenerRef;

            IntPtr localInstance = AndroidJNI.NewObject(localClass, initMethod, initArgs);

            nativeRef = AndroidJNI.NewGlobalRef(localInstance);

            // Deleted only after the global references are taken; the global references stay until
            // Release.
            AndroidJNI.DeleteLocalRef(localListenerClass);

            AndroidJNI.DeleteLocalRef(localSavesListenerRef);

            AndroidJNI.DeleteLocalRef(localClass);

            AndroidJNI.DeleteLocalRef(localInstance);

        }

        /// <summary>
        /// Static fields keep these delegates reachable while native code holds their function
        /// pointers.
        /// </summary>
        private static AdSystemOnSavesModuleReady savesModuleReadyCallback;
        private static AdSystemOnPlayerConnect playerConnectCallback;
        private static AdSystemOnPlayerDisconnect playerDisconnectCallback;
        private static AdSystemOnPlayerConnectionError playerConnectionErrorCallback;
        private static AdSystemOnSavesConnectionError savesConnectionErrorCallback;
        private static AdSystemOnSavesConflict savesConflictCallback;
        private static AdSystemOnSavesStateChange savesStateChangeCallback;

        static Saves()
        {
            savesModuleReadyCallback = AdSystemOnSavesModuleReady;
            playerConnectCallback = AdSystemOnPlayerConnect;
            playerDisconnectCallback = AdSystemOnPlayerDisconnect;
            playerConnectionErrorCallback = AdSystemOnPlayerConnectionError;
            savesConnectionErrorCallback = AdSystemOnSavesConnectionError;
            savesConflictCallback = AdSystemOnSavesConflict;
            savesStateChangeCallback = AdSystemOnSavesStateChange;
            // Argument order must match the delegate parameters c1 to c7 of Saves_Callbacks.
            Saves_Callbacks(savesModuleReadyCallback, playerConnectCallback, playerDisconnectCallback, playerConnectionErrorCallback, savesConnectionErrorCallback, savesConflictCallback, savesStateChangeCallback);
        }

        /// <summary>
        /// Copies size bytes into a new managed array and returns a GCHandle to it as an IntPtr.
        /// Whoever receives the handle keeps the array alive until it frees the handle. A size of
        /// zero gives an empty array; a negative size throws.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(AdSystemSavesCreateByteArray))]
        static IntPtr AdSystemSavesCreateByteArray(IntPtr data, int size)
        {
            byte[] buffer = new byte[size];
            Marshal.Copy(data, buffer, 0, size);
            IntPtr h = (IntPtr)GCHandle.Alloc(buffer);
            return h;
        }

        /// <summary>
        /// A zero listener means no listener was given, so the event is dropped.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(AdSystemOnSavesModuleReady))]
        static void AdSystemOnSavesModuleReady(IntPtr listener)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as ISaves).OnSavesModuleReady();
            }
        }

        [AOT.MonoPInvokeCallback(typeof(AdSystemOnPlayerConnect))]
        static void AdSystemOnPlayerConnect(IntPtr listener, string playerId)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as ISaves).OnPlayerConnect(playerId);
            }
        }

        [AOT.MonoPInvokeCallback(typeof(AdSystemOnPlayerDisconnect))]
        static void AdSystemOnPlayerDisconnect(IntPtr listener)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as ISaves).OnPlayerDisconnect();
            }
        }

        [AOT.MonoPInvokeCallback(typeof(AdSystemOnPlayerConnectionError))]
        static void AdSystemOnPlayerConnectionError(IntPtr listener)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as ISaves).OnPlayerConnectionError();
            }
        }

        [AOT.MonoPInvokeCallback(typeof(AdSystemOnSavesConnectionError))]
        static void AdSystemOnSavesConnectionError(IntPtr listener)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as ISaves).OnSavesConnectionError();
            }
        }

        /// <summary>
        /// Returns before copying, so nothing is copied when there is no listener.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(AdSystemOnSavesConflict))]
        static void AdSystemOnSavesConflict(IntPtr listener, Int32 conflictId, IntPtr conflictData, Int32 cdsize, Int32 conflictTimestamp, string conflictDeviceId)
        {
            if (listener == System.IntPtr.Zero)
            {
                return;
            }

            // The listener gets a managed copy that it may keep after the callback returns; a
            // cdsize of zero gives an empty array.
            byte[] convertedConflictData = new byte[cdsize];
            Marshal.Copy(conflictData, convertedConflictData, 0, cdsize);

            (((GCHandle)listener).Target as ISaves).OnSavesConflict(conflictId, convertedConflictData, conflictTimestamp, conflictDeviceId);
        }

        /// <summary>
        /// The int is cast to ESaveState unchecked, so a value with no named member arrives as is.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(AdSystemOnSavesStateChange))]
        static void AdSystemOnSavesStateChange(IntPtr listener, Int32 state)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as ISaves).OnSavesStateChange((ESaveState)state);
            }
        }

        /// <summary>
        /// Destroys a native instance. No other instance methods may
        /// be called afterwards.
        /// </summary>
        public void Release()
        {
            // Same order as construction in reverse: Java Release is called while each global
            // reference is still valid, and the handle is freed last.
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");


            AndroidJNI.AttachCurrentThread();

            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr releaseMethod = AndroidJNI.GetMethodID(cls, "Release", "()V");

            AndroidJNI.CallVoidMethod(nativeRef, releaseMethod, new jvalue[0]);

            AndroidJNI.DeleteLocalRef(cls);

            AndroidJNI.DeleteGlobalRef(nativeRef);

            cls = AndroidJNI.GetObjectClass(nativeListenerRef);

            releaseMethod = AndroidJNI.GetMethodID(cls, "Release", "()V");

            AndroidJNI.CallVoidMethod(nativeListenerRef, releaseMethod, new jvalue[0]);

            AndroidJNI.DeleteLocalRef(cls);

            AndroidJNI.DeleteGlobalRef(nativeListenerRef);

            // Zeroed references make every later call assert, a second Release included.
            nativeListenerRef = System.IntPtr.Zero;

            if (listenerRef != null)
            {
                ((System.Nullable<System.Runtime.InteropServices.GCHandle>)listenerRef).Value.Free();
            }

            listenerRef = null;
            nativeRef = System.IntPtr.Zero;
        }

        /// <summary>
        /// Gets a value indicating whether player's identity is set or not.
        /// </summary>
        /// <returns><c>true</c> if player identity is set, <c>false</c> otherwise.
        /// In case of <c>false</c>, the player identity can be set by calling <see cref="SetPlayerId"/>.
        /// </returns>
        public bool IsPlayerSet()
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");


            AndroidJNI.AttachCurrentThread();


            // The class and method ID are looked up on each call; only the class is a local
            // reference to delete.
            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr isPlayerSetMethod = AndroidJNI.GetMethodID(cls, "IsPlayerSet", "()Z");

            bool result = AndroidJNI.CallBooleanMethod(nativeRef, isPlayerSetMethod, new jvalue[0]);

            AndroidJNI.DeleteLocalRef(cls);

            return result;

        }

        /// <summary>
        /// Gets a value indicating whether there is a conflict pending or not.
        /// </summary>
        /// <returns><c>true</c> if there is a conflict pending, <c>false</c> otherwise.
        /// In case of <c>true</c>, the conflict should be resolved using <see cref="ResolveConflict"/>
        /// or the Saves module will not synchronise with the cloud.
        /// This method returns <c>false</c>, if the <see cref="ISaves.OnSavesConflict"/> is called,
        /// but <see cref="ISaves.OnSavesModuleReady"/> has not been called yet.
        /// <see cref="ISaves.OnSavesModuleReady"/> always gets called after <see cref="ISaves.OnSavesConflict"/> which
        /// means that value will eventually become <c>true</c>.
        /// </returns>
        public bool IsConflictPending()
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");


            AndroidJNI.AttachCurrentThread();

            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr isConflictPendingMethod = AndroidJNI.GetMethodID(cls, "IsConflictPending", "()Z");

            bool result = AndroidJNI.CallBooleanMethod(nativeRef, isConflictPendingMethod, new jvalue[0]);

            AndroidJNI.DeleteLocalRef(cls);
            return result;
        }

        /// <summary>
        /// Gets a value indicating whether a save is pending or not.
        /// </summary>
        /// <returns><c>true</c> if there is a save pending, <c>false</c> otherwise.</returns>
        public bool IsSavePending()
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");

            AndroidJNI.AttachCurrentThread();

            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr isSavePendingMethod = AndroidJNI.GetMethodID(cls, "IsSavePending", "()Z");

            bool result = AndroidJNI.CallBooleanMethod(nativeRef, isSavePendingMethod, new jvalue[0]);

            AndroidJNI.DeleteLocalRef(cls);

            return result;
        }

        /// <summary>
        /// Sets a new player id and if there was one set before, switches
        /// to the new entity as well.
        /// </summary>
        /// <param name="newPid">Unique id of a logical entity that defines
        /// which user must be authenticated before the save data can be read,
        /// and to which user must the save data be written to. This id is
        /// typically either as a result of e.g. a successful Google+ login,
        /// or as generated by the listening game's authentication server.</param>
        public void SetPlayerId(string newPid)
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");


            AndroidJNI.AttachCurrentThread();

            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr setPlayerIdMethod = AndroidJNI.GetMethodID(cls, "SetPlayerId", "(Ljava/lang/String;)V");

            jvalue[] args = new jvalue[1];

            // A new local Java string, deleted once the call returns.
            args[0].l = AndroidJNI.NewStringUTF(newPid);

            AndroidJNI.CallVoidMethod(nativeRef, setPlayerIdMethod, args);

            AndroidJNI.DeleteLocalRef(args[0].l);

            AndroidJNI.DeleteLocalRef(cls);

        }

        /// <summary>
        /// Unsets the player id.
        /// </summary>
        public void UnsetPlayerId()
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");


            AndroidJNI.AttachCurrentThread();

            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr unsetPlayerIdMethod = AndroidJNI.GetMethodID(cls, "UnsetPlayerId", "()V");

            AndroidJNI.CallVoidMethod(nativeRef, unsetPlayerIdMethod, new jvalue[0]);


            AndroidJNI.DeleteLocalRef(cls);


        }


        /// <summary>
        /// Returns unique device identifier associated with the device.
        /// </summary>
        /// <returns>The device identifier.</returns>
        public string GetDeviceId()
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");


            AndroidJNI.AttachCurrentThread();

            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr getDeviceIdMethod = AndroidJNI.GetMethodID(cls, "GetDeviceId", "()Ljava/lang/String;");

            // Comes back as a managed string, so no Java reference is left to delete.
            string result = AndroidJNI.CallStringMethod(nativeRef, getDeviceIdMethod, new jvalue[0]);

            AndroidJNI.DeleteLocalRef(cls);

            return result;
        }

        /// <summary>
        /// Returns currently set save timestamp.
        /// </summary>
        /// <returns>The timestamp.</returns>
        public Int64 GetTimestamp()
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");
            AndroidJNI.AttachCurrentThread();

            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr getTimestampMethod = AndroidJNI.GetMethodID(cls, "GetTimestamp", "()J");

            // A Java long maps to Int64.
            Int64 result = AndroidJNI.CallLongMethod(nativeRef, getTimestampMethod, new jvalue[0]);

            AndroidJNI.DeleteLocalRef(cls);

            return result;

        }

        /// <summary>
        /// Reads cloud data to cache.
        /// </summary>
        public byte[] Read()
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");
            AndroidJNI.AttachCurrentThread();


            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr readMethod = AndroidJNI.GetMethodID(cls, "Read", "()[B");

            IntPtr localResult = AndroidJNI.CallObjectMethod(nativeRef, readMethod, new jvalue[0]);

            // A null Java array gives null, not an empty array; FromByteArray copies, so the local
            // reference can then be deleted.
            byte[] result = localResult == System.IntPtr.Zero ? (byte[])null : AndroidJNI.FromByteArray(localResult);


            AndroidJNI.DeleteLocalRef(localResult);

            AndroidJNI.DeleteLocalRef(cls);

            return result;

        }

        /// <summary>
        /// Writes data to cache.
        /// </summary>
        /// <param name="saveData">Data to be written.</param>
        public void Write(byte[] saveData)
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");
            AndroidJNI.AttachCurrentThread();

            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr writeMethod = AndroidJNI.GetMethodID(cls, "Write", "([B)V");

            jvalue[] args = new jvalue[1];

            // ToByteArray makes a Java copy held as a local reference, deleted after the call.
            args[0].l = AndroidJNI.ToByteArray(saveData);

            AndroidJNI.CallVoidMethod(nativeRef, writeMethod, args);

            AndroidJNI.DeleteLocalRef(args[0].l);

            AndroidJNI.DeleteLocalRef(cls);

        }

        /// <summary>
        /// Resolves a conflict. If no conflict is pending, this method
        /// does nothing. 
        /// </summary>
        /// <param name="conflictId">Conflict identifier.</param>
        /// <param name="resolvedData">The resolved data.</param>
        /// <param name="local">If set to <c>true</c> uses local data.</param>
        /// <param name="conflictPreserve">If set to <c>true</c> preserve the conflicting state.</param>
        public void ResolveConflict(Int32 conflictId, byte[] resolvedData, bool local, bool conflictPreserve)
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");
            AndroidJNI.AttachCurrentThread();

            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            // The signature takes an int, a byte array and two booleans; the jvalue fields below
            // must fill them in that order and with matching types.
            IntPtr resolveConflictMethod = AndroidJNI.GetMethodID(cls, "ResolveConflict", "(I[BZZ)V");

            jvalue[] args = new jvalue[4];

            args[0].i = conflictId;

            args[1].l = AndroidJNI.ToByteArray(resolvedData);

            args[2].z = local;

            args[3].z = conflictPreserve;


            AndroidJNI.CallVoidMethod(nativeRef, resolveConflictMethod, args);

            AndroidJNI.DeleteLocalRef(args[1].l);

            AndroidJNI.DeleteLocalRef(cls);

        }

        /// <summary>
        /// Flush cache data to the cloud. The caallback <see cref="ISaves.OnSavesStateChange"/>
        /// is called after flushing is complete.
        /// </summary>
        public void Flush()
        {
            AdSystem.Assert(CheckNativePointer(), "Saves module is not initialised!");
            AndroidJNI.AttachCurrentThread();


            IntPtr cls = AndroidJNI.GetObjectClass(nativeRef);

            IntPtr flushMethod = AndroidJNI.GetMethodID(cls, "Flush", "()V");

            AndroidJNI.CallVoidMethod(nativeRef, flushMethod, new jvalue[0]);

            AndroidJNI.DeleteLocalRef(cls);

        }

        /// <summary>
        /// True from the end of the constructor until Release zeroes nativeRef.
        /// </summary>
        private bool CheckNativePointer()
        {
            return nativeRef != System.IntPtr.Zero;
        }
    }
}
