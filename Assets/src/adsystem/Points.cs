/*
 * Wraps a Java points module behind JNI and forwards its points-received events to a managed
 * IPoints listener, returning the listener's bool answer to the native caller. A static
 * constructor registers one callback with the bridge. Each instance pins its listener in a
 * GCHandle, gives that handle to a Java listener object, then builds the Java Points from a
 * Communicator and that listener. Release tears down both Java objects and frees the handle.
 */
namespace adsystem
{
    using System;
    using System.Runtime.InteropServices;
    using AOT;
    using UnityEngine;

    public class Points
    {
        private GCHandle? listenerRef;
        private IntPtr nativeListenerRef;
        private IntPtr nativeRef;
        /// <summary>
        /// Static so the delegate is not collected while the bridge keeps its function pointer.
        /// </summary>
        private static AdSystemOnPointsReceived onPointsReceivedCallback;

        [DllImport("AdSystem_Android_Bridge")]
        private static extern void Points_Callbacks(AdSystemOnPointsReceived c1);

        static Points()
        {
            onPointsReceivedCallback = new AdSystemOnPointsReceived(AdSystemOnPointsReceived);
            // Registered once, before the first instance is constructed.
            Points_Callbacks(onPointsReceivedCallback);
        }

        public Points(Communicator communicator, IPoints listener)
        {
            this.nativeRef = IntPtr.Zero;
            this.nativeListenerRef = IntPtr.Zero;
            if (listener != null)
            {
                this.listenerRef = new GCHandle?(GCHandle.Alloc(listener));
            }
            else
            {
                this.listenerRef = null;
            }
            AndroidJNI.AttachCurrentThread();
            IntPtr ptr = AndroidJNI.FindClass("com/dortarex/adsystemnative/Points");
            IntPtr methodID = AndroidJNI.GetMethodID(ptr, "<init>", "(J)V");
            jvalue[] jvalueArray = new jvalue[1];
            // This handle value, or zero with no listener, is what the callback later receives as
            // its listener argument.
            jvalueArray[0].l = this.listenerRef != null ? ((IntPtr) this.listenerRef.Value) : IntPtr.Zero;
            IntPtr localref = AndroidJNI.NewObject(ptr, methodID, jvalueArray);
            this.nativeListenerRef = AndroidJNI.NewGlobalRef(localref);
            IntPtr ptr2 = AndroidJNI.FindClass("com/dortarex/adsystem/Points");
            IntPtr methodID2 = AndroidJNI.GetMethodID(ptr2, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/Points$IPoints;)V");
            jvalueArray = new jvalue[2];
            jvalueArray[0].l = communicator.GetRef();
            jvalueArray[1].l = this.nativeListenerRef;
            IntPtr ptr3 = AndroidJNI.NewObject(ptr2, methodID2, jvalueArray);
            // Kept as a global reference for later calls; all four local references are deleted
            // just below.
            this.nativeRef = AndroidJNI.NewGlobalRef(ptr3);
            AndroidJNI.DeleteLocalRef(ptr);
            AndroidJNI.DeleteLocalRef(localref);
            AndroidJNI.DeleteLocalRef(ptr2);
            AndroidJNI.DeleteLocalRef(ptr3);
        }

        /// <summary>
        /// Returns false when the instance had no listener; otherwise returns whatever
        /// OnPointsReceived returns, with name, count and type passed through unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(AdSystemOnPointsReceived))]
        private static bool AdSystemOnPointsReceived(IntPtr listener, string name, int count, int type)
        {
            if (listener != IntPtr.Zero)
            {
                IPoints target = (IPoints) GCHandle.FromIntPtr(listener).Target;
                return target.OnPointsReceived(name, count, type);
            }
            return false;
        }

        private bool CheckNativePointer()
        {
            return (this.nativeRef != IntPtr.Zero);
        }

        /// <summary>
        /// Only runs the initialisation assertion; it makes no JNI call.
        /// </summary>
        public void Check()
        {
            AdSystem.Assert(this.CheckNativePointer(), "Points module is not initialised!");
        }

        /// <summary>
        /// Releases the Java module, then the Java listener, and frees the GCHandle last so the
        /// handle stays resolvable until both are gone. Zeroing nativeRef makes a second Release
        /// fail the check.
        /// </summary>
        public void Release()
        {
            AdSystem.Assert(this.CheckNativePointer(), "Points module is not initialised!");
            AndroidJNI.AttachCurrentThread();
            IntPtr objectClass = AndroidJNI.GetObjectClass(this.nativeRef);
            IntPtr methodID = AndroidJNI.GetMethodID(objectClass, "Release", "()V");
            AndroidJNI.CallVoidMethod(this.nativeRef, methodID, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(objectClass);
            AndroidJNI.DeleteGlobalRef(this.nativeRef);
            objectClass = AndroidJNI.GetObjectClass(this.nativeListenerRef);
            methodID = AndroidJNI.GetMethodID(objectClass, "Release", "()V");
            AndroidJNI.CallVoidMethod(this.nativeListenerRef, methodID, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(objectClass);
            AndroidJNI.DeleteGlobalRef(this.nativeListenerRef);
            this.nativeListenerRef = IntPtr.Zero;
            if (this.listenerRef.HasValue)
            {
                this.listenerRef.Value.Free();
            }
            this.listenerRef = null;
            this.nativeRef = IntPtr.Zero;
        }
    }
}
