/*
 * Wraps a Java offerwall object behind JNI and routes its show, hide and points events back to a
 * managed IOfferwalls listener. The static constructor registers three static callbacks with the
 * native bridge once for the type. Each instance pins its listener with a GCHandle and hands that
 * handle to a Java listener object. It then builds the Java Offerwalls from a Communicator, that
 * listener and a Parameters map. Show calls into Java through the stored global reference, and
 * Release tears down both Java objects and frees the handle, after which Show and Release fail the
 * initialisation check.
 */
namespace adsystem
{
    using System;
    using System.Runtime.InteropServices;
    using AOT;
    using UnityEngine;

    public class Offerwalls
    {
        /// <summary>
        /// Keeps the listener reachable while Java holds its handle value; null when no listener
        /// was given, in which case Java receives zero and every callback for this instance does
        /// nothing.
        /// </summary>
        private GCHandle? listenerRef;

        /// <summary>
        /// The three delegates live in static fields so the garbage collector cannot reclaim them
        /// while the bridge holds function pointers to them.
        /// </summary>
        private static AdSystemOnOfferwallPointsReceived pointsReceivedCallback;

        private static AdSystemOnOfferwallShow showCallback;

        private static AdSystemOnOfferwallHide hideCallback;

        /// <summary>
        /// Hands the static callbacks to the bridge library; called once, from the static
        /// constructor.
        /// </summary>
        [DllImport("AdSystem_Android_Bridge")]
        private static extern void Offerwalls_Callbacks(AdSystemOnOfferwallPointsReceived c1, AdSystemOnOfferwallShow c2, AdSystemOnOfferwallHide c3);

        [DllImport("AdSystem_Android_Bridge")]
        private static extern IntPtr Offerwalls_Offerwalls(IntPtr communicator, IntPtr listener, IntPtr parameters);

        [DllImport("AdSystem_Android_Bridge")]
        private static extern void Offerwalls_Release(IntPtr instance);

        [DllImport("AdSystem_Android_Bridge")]
        private static extern bool Offerwalls_Show(IntPtr instance);

        /// <summary>
        /// Runs before the first instance is built, so the callbacks are registered before any Java
        /// object for this type exists.
        /// </summary>
        static Offerwalls()
        {
            pointsReceivedCallback = new AdSystemOnOfferwallPointsReceived(AdSystemOnOfferwallPointsReceived);
            showCallback = new AdSystemOnOfferwallShow(AdSystemOnOfferwallShow);
            hideCallback = new AdSystemOnOfferwallHide(AdSystemOnOfferwallHide);
            Offerwalls_Callbacks(pointsReceivedCallback, showCallback, hideCallback);
        }

        public Offerwalls(Communicator communicator, IOfferwalls listener, Parameters parameters)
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
            // Each JNI sequence in this class starts by attaching the current thread to the Java
            // VM.
            AndroidJNI.AttachCurrentThread();
            IntPtr ptr = AndroidJNI.FindClass("com/dortarex/adsystemnative/Offerwalls");
            IntPtr methodID = AndroidJNI.GetMethodID(ptr, "<init>", "(J)V");
            jvalue[] jvalueArray = new jvalue[1];
            // This handle value, or zero, is what the bridge later passes back as the listener
            // argument of the static callbacks.
            jvalueArray[0].l = this.listenerRef != null ? ((IntPtr) this.listenerRef.Value) : IntPtr.Zero;
            IntPtr localref = AndroidJNI.NewObject(ptr, methodID, jvalueArray);
            // Global references outlive this call; the local ones are deleted at the end so the
            // JNI local reference table does not fill up.
            this.nativeListenerRef = AndroidJNI.NewGlobalRef(localref);
            IntPtr ptr2 = AndroidJNI.FindClass("com/dortarex/adsystem/Offerwalls");
            // The constructor signature takes the Communicator, the listener interface and a
            // java.util.Map, matching the three arguments filled in below.
            IntPtr methodID2 = AndroidJNI.GetMethodID(ptr2, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/Offerwalls$IOfferwalls;Ljava/util/Map;)V");
            jvalueArray = new jvalue[3];
            jvalueArray[0].l = communicator.GetRef();
            jvalueArray[1].l = this.nativeListenerRef;
            jvalueArray[2].l = parameters.GetRef();
            IntPtr ptr3 = AndroidJNI.NewObject(ptr2, methodID2, jvalueArray);
            this.nativeRef = AndroidJNI.NewGlobalRef(ptr3);
            AndroidJNI.DeleteLocalRef(ptr);
            AndroidJNI.DeleteLocalRef(localref);
            AndroidJNI.DeleteLocalRef(ptr2);
            AndroidJNI.DeleteLocalRef(ptr3);
        }

        /// <summary>
        /// Called from native code; the attribute lets AOT builds expose this static method as a
        /// function pointer. The provider int is cast directly to EProviders.
        /// </summary>
        [MonoPInvokeCallback(typeof(AdSystemOnOfferwallPointsReceived))]
        private static void AdSystemOnOfferwallPointsReceived(IntPtr listener, int points, int provider)
        {
            if (listener != IntPtr.Zero)
            {
                // Turns the handle value back into the listener object that was pinned in the
                // constructor.
                IOfferwalls target = (IOfferwalls) GCHandle.FromIntPtr(listener).Target;
                target.OnOfferwallPointsReceived(points, (EProviders) provider);
            }
        }

        [MonoPInvokeCallback(typeof(AdSystemOnOfferwallHide))]
        private static void AdSystemOnOfferwallHide(IntPtr listener, int provider)
        {
            if (listener != IntPtr.Zero)
            {
                IOfferwalls target = (IOfferwalls) GCHandle.FromIntPtr(listener).Target;
                target.OnOfferwallHide((EProviders) provider);
            }
        }

        [MonoPInvokeCallback(typeof(AdSystemOnOfferwallShow))]
        private static void AdSystemOnOfferwallShow(IntPtr listener, int provider)
        {
            if (listener != IntPtr.Zero)
            {
                IOfferwalls target = (IOfferwalls) GCHandle.FromIntPtr(listener).Target;
                target.OnOfferwallShow((EProviders) provider);
            }
        }

        /// <summary>
        /// A non-zero nativeRef means the constructor finished and Release has not yet run.
        /// </summary>
        private bool CheckNativePointer()
        {
            return (this.nativeRef != IntPtr.Zero);
        }

        public void Release()
        {
            AdSystem.Assert(this.CheckNativePointer(), "Offerwalls module is not initialised!");
            AndroidJNI.AttachCurrentThread();
            IntPtr objectClass = AndroidJNI.GetObjectClass(this.nativeRef);
            IntPtr methodID = AndroidJNI.GetMethodID(objectClass, "Release", "()V");
            // The Java module object is released and its global reference dropped first, then the
            // Java listener object is released the same way.
            AndroidJNI.CallVoidMethod(this.nativeRef, methodID, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(objectClass);
            AndroidJNI.DeleteGlobalRef(this.nativeRef);
            objectClass = AndroidJNI.GetObjectClass(this.nativeListenerRef);
            methodID = AndroidJNI.GetMethodID(objectClass, "Release", "()V");
            AndroidJNI.CallVoidMethod(this.nativeListenerRef, methodID, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(objectClass);
            AndroidJNI.DeleteGlobalRef(this.nativeListenerRef);
            this.nativeListenerRef = IntPtr.Zero;
            // The GCHandle is freed only after both Java objects are released, so the handle value
            // stays resolvable until then.
            if (this.listenerRef.HasValue)
            {
                this.listenerRef.Value.Free();
            }
            this.listenerRef = null;
            // Zeroing nativeRef makes any later Show or Release fail the initialisation check.
            this.nativeRef = IntPtr.Zero;
        }

        public bool Show()
        {
            AdSystem.Assert(this.CheckNativePointer(), "Offerwalls module is not initialised!");
            AndroidJNI.AttachCurrentThread();
            IntPtr objectClass = AndroidJNI.GetObjectClass(this.nativeRef);
            IntPtr methodID = AndroidJNI.GetMethodID(objectClass, "Show", "()Z");
            // Returns what the Java Show method reports; only the class reference is deleted
            // afterwards, so nativeRef stays valid.
            bool flag = AndroidJNI.CallBooleanMethod(this.nativeRef, methodID, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(objectClass);
            return flag;
        }

        private IntPtr nativeListenerRef;

        private IntPtr nativeRef;
    }
}
