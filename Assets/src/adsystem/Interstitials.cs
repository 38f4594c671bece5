/*
 * Connects a Java interstitial ad object to a managed IInterstitials listener. The constructor
 * allocates a GCHandle for the listener, creates a Java listener object carrying that handle, then
 * a Java interstitials object built from the communicator, that listener and the parameters map,
 * and keeps global references to both. Native code reports load started, completed, failed, show
 * and hide through five static callbacks registered once by the static constructor; each casts the
 * provider int to EProviders and forwards it to the listener. Show calls the Java Show method and
 * returns its boolean, and Release tears everything down and must be the last call.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using AOT;
using adsystem;

public delegate void AdSystemOnInterstitialsLoadStarted(IntPtr listener, int provider);
public delegate void AdSystemOnInterstitialsLoadCompleted(IntPtr listener, int provider);
public delegate void AdSystemOnInterstitialsLoadFailed(IntPtr listener, int provider);
public delegate void AdSystemOnInterstitialsShow(IntPtr listener, int provider);
public delegate void AdSystemOnInterstitialsHide(IntPtr listener, int provider);

namespace adsystem
{
    public class Interstitials
    {
        public Interstitials(Communicator communicator, IInterstitials listener, Parameters parameters)
        {
            nativeRef = IntPtr.Zero;
            nativeListenerRef = IntPtr.Zero;
            
            // A GCHandle gives the listener a pointer-sized value that native code can hold;
            // without a listener zero is passed and every callback ignores it.
            listenerRef = listener == null ? null : new GCHandle?(GCHandle.Alloc(listener));
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.FindClass ("com/dortarex/adsystemnative/Interstitials");
            // The (J)V constructor receives the listener handle as a 64-bit Java long.
            IntPtr ctr = AndroidJNI.GetMethodID (cls, "<init>", "(J)V");
            
            jvalue[] args = new jvalue[1];
            args[0].l = listenerRef != null ? (IntPtr)listenerRef : IntPtr.Zero;
            
            IntPtr obj = AndroidJNI.NewObject (cls, ctr, args);
            
            // Kept as a global reference because it is handed to the Java interstitials object
            // below and released separately in Release.
            nativeListenerRef = AndroidJNI.NewGlobalRef (obj);
            
            IntPtr cls2 = AndroidJNI.FindClass ("com/dortarex/adsystem/Interstitials");
            // This constructor takes the communicator, the Java listener object and the parameters
            // Map, placed in args in that order.
            IntPtr ctr2 = AndroidJNI.GetMethodID (cls2, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/Interstitials$IInterstitials;Ljava/util/Map;)V");
            
            args = new jvalue[3];
            args[0].l = communicator.GetRef ();
            args[1].l = nativeListenerRef;
            args[2].l = parameters.GetRef ();
            
            IntPtr obj2 = AndroidJNI.NewObject (cls2, ctr2, args);
            
            nativeRef = AndroidJNI.NewGlobalRef (obj2);
            
            // Only the two global references outlive the constructor; the local ones are freed so
            // the JNI local reference table does not grow.
            AndroidJNI.DeleteLocalRef (cls);
            AndroidJNI.DeleteLocalRef (obj);
            AndroidJNI.DeleteLocalRef (cls2);
            AndroidJNI.DeleteLocalRef (obj2);
        }
        
        /// <summary>
        /// Registers the five callbacks as load started, load completed, load failed, show and
        /// hide; this order must match the native declaration.
        /// </summary>
        [DllImport("AdSystem_Android_Bridge")]
        private static extern void Interstitials_Callbacks(AdSystemOnInterstitialsLoadStarted c1, AdSystemOnInterstitialsLoadCompleted c2, AdSystemOnInterstitialsLoadFailed c3, AdSystemOnInterstitialsShow c4, AdSystemOnInterstitialsHide c5);
        /// <summary>
        /// Static readonly storage keeps each delegate reachable while the bridge holds its
        /// function pointer; a reclaimed delegate would leave a dead pointer.
        /// </summary>
        private static readonly global::AdSystemOnInterstitialsLoadStarted loadStartedCallback = AdSystemOnInterstitialsLoadStarted;
        private static readonly global::AdSystemOnInterstitialsLoadCompleted loadCompletedCallback = AdSystemOnInterstitialsLoadCompleted;
        private static readonly global::AdSystemOnInterstitialsLoadFailed loadFailedCallback = AdSystemOnInterstitialsLoadFailed;
        private static readonly global::AdSystemOnInterstitialsShow showCallback = AdSystemOnInterstitialsShow;
        private static readonly global::AdSystemOnInterstitialsHide hideCallback = AdSystemOnInterstitialsHide;
        /// <summary>
        /// Runs once before first use of the class, so callbacks are registered before any Java
        /// object that could trigger them exists.
        /// </summary>
        static Interstitials()
        {
            Interstitials_Callbacks(loadStartedCallback, loadCompletedCallback, loadFailedCallback, showCallback, hideCallback);
        }
        
        /// <summary>
        /// MonoPInvokeCallback marks the method as callable from native code under ahead-of-time
        /// compilation. The provider int is cast to EProviders with no range check, so an unknown
        /// value arrives as an unnamed enum value.
        /// </summary>
        [MonoPInvokeCallback (typeof (AdSystemOnInterstitialsLoadStarted))]
        private static void AdSystemOnInterstitialsLoadStarted(IntPtr listener, int provider)
        {
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IInterstitials).OnInterstitialsLoadStarted((EProviders)provider);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemOnInterstitialsLoadCompleted))]
        private static void AdSystemOnInterstitialsLoadCompleted(IntPtr listener, int provider)
        {
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IInterstitials).OnInterstitialsLoadCompleted((EProviders)provider);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemOnInterstitialsLoadFailed))]
        private static void AdSystemOnInterstitialsLoadFailed(IntPtr listener, int provider)
        {
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IInterstitials).OnInterstitialsLoadFailed((EProviders)provider);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemOnInterstitialsShow))]
        private static void AdSystemOnInterstitialsShow(IntPtr listener, int provider)
        {
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IInterstitials).OnInterstitialsShow((EProviders)provider);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemOnInterstitialsHide))]
        private static void AdSystemOnInterstitialsHide(IntPtr listener, int provider)
        {
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IInterstitials).OnInterstitialsHide((EProviders)provider);
            }
        }

        public void Release()
        {
            AdSystem.Assert (CheckNativePointer(), "Interstitials module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "Release", "()V");
            
            AndroidJNI.CallVoidMethod(nativeRef, mtd, new jvalue[0]);
            
            AndroidJNI.DeleteLocalRef (cls);
            // The interstitials object is released first, then the listener object it was built
            // with, and the GCHandle last, so the handle is freed only after both Java objects
            // have been released.
            AndroidJNI.DeleteGlobalRef (nativeRef);
            
            cls = AndroidJNI.GetObjectClass (nativeListenerRef);
            mtd = AndroidJNI.GetMethodID (cls, "Release", "()V");
            AndroidJNI.CallVoidMethod(nativeListenerRef, mtd, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(cls);
            AndroidJNI.DeleteGlobalRef (nativeListenerRef);
            
            nativeListenerRef = IntPtr.Zero;
            
            if(listenerRef != null)
            {
                listenerRef.Value.Free();
                listenerRef = null;
            }
            
            // Zeroing nativeRef makes CheckNativePointer report false for every later call.
            nativeRef = IntPtr.Zero;
        }

        public bool Show()
        {
            AdSystem.Assert (CheckNativePointer(), "Interstitials module is not initialised!");

            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "Show", "()Z");
            
            // The ()Z method's boolean is returned unchanged; only the class local reference needs
            // freeing.
            bool result = AndroidJNI.CallBooleanMethod(nativeRef, mtd, new jvalue[0]);
            AndroidJNI.DeleteLocalRef (cls);

            return result;
        }

        private bool CheckNativePointer()
        {
            return nativeRef != IntPtr.Zero;
        }
        
        /// <summary>
        /// Null when no listener was given; otherwise freed and nulled in Release.
        /// </summary>
        private GCHandle? listenerRef;
        
        private IntPtr nativeRef;
        private IntPtr nativeListenerRef;
    }
}
