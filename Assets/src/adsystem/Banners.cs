/*
 * Wraps a Java Banners object and routes its events back to a C# IBanners listener. A static
 * constructor registers four static callbacks with the native bridge library. Each instance pins
 * its listener with a GCHandle and gives the handle's pointer, as a long, to a Java listener
 * object that is passed into the Java Banners. Events come back through the bridge carrying that
 * pointer and a provider number, which are turned back into the listener and an EProviders value.
 * Show, Hide and AllowedToShow forward to Java, and Release tears down both Java objects before
 * freeing the handle.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

namespace adsystem
{
    public class Banners
    {
        [DllImport (AdSystem.DLL_FILE_NAME)]
        private static extern void Banners_Callbacks (AdSystemOnBannersOpen c1, AdSystemOnBannersClose c2, AdSystemOnBannersLoaded c3, AdSystemOnBannersLoadFailed c4);

        /// <summary>
        /// Global reference to the Java Banners object, which reports to the Java listener object
        /// held in nativeListenerRef.
        /// </summary>
        private IntPtr nativeRef;
        private IntPtr nativeListenerRef;

        /// <summary>
        /// Pins the C# listener so the pointer sent to Java keeps resolving to the same object;
        /// null when no listener was given.
        /// </summary>
        private GCHandle? listenerRef = null;

        /// <summary>
        /// The delegates are held in static fields so they are not collected while the native side
        /// keeps function pointers to them.
        /// </summary>
        private static readonly AdSystemOnBannersOpen openCallback = OnBannersOpen;
        private static readonly AdSystemOnBannersClose closeCallback = OnBannersClose;
        private static readonly AdSystemOnBannersLoaded loadedCallback = OnBannersLoaded;
        private static readonly AdSystemOnBannersLoadFailed loadFailedCallback = OnBannersLoadFailed;

        /// <summary>
        /// Runs once before the first use of Banners, so the callbacks are registered before any
        /// Java listener object is created.
        /// </summary>
        static Banners()
        {
            Banners_Callbacks(openCallback, closeCallback, loadedCallback, loadFailedCallback);
        }

        public Banners(Communicator communicator, IBanners listener, Parameters parameters)
        {
            nativeRef = IntPtr.Zero;
            nativeListenerRef = IntPtr.Zero;

            if (listener == null)
            {
                listenerRef = null;
            }
            else
            {
                listenerRef = GCHandle.Alloc(listener);
            }

            AndroidJNI.AttachCurrentThread();

            // Banners listener native object init {
            IntPtr clazz = AndroidJNI.FindClass("com/dortarex/adsystemnative/Banners");
            IntPtr mID = AndroidJNI.GetMethodID(clazz, "<init>", "(J)V");
            jvalue[] args = new jvalue[1];
            // Java receives the handle's IntPtr; with no listener it is zero, which every callback
            // treats as nothing to notify.
            args[0].l = listenerRef.HasValue ? (IntPtr)listenerRef : IntPtr.Zero;
            IntPtr instance = AndroidJNI.NewObject(clazz, mID, args);
            nativeListenerRef = AndroidJNI.NewGlobalRef(instance);
            //} Banners listener native object init

            // Banners native object init {
            IntPtr clazz2 = AndroidJNI.FindClass("com/dortarex/adsystem/Banners");
            IntPtr mID2 = AndroidJNI.GetMethodID(clazz2, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/Banners$IBanners;Ljava/util/Map;)V");
            args = new jvalue[3];
            args[0].l = communicator.GetRef();
            args[1].l = nativeListenerRef;
            args[2].l = parameters.GetRef();
            IntPtr instance2 = AndroidJNI.NewObject(clazz2, mID2, args);
            nativeRef = AndroidJNI.NewGlobalRef(instance2);
            //} Banners native object init

            AndroidJNI.DeleteLocalRef(clazz);
            AndroidJNI.DeleteLocalRef(instance);
            AndroidJNI.DeleteLocalRef(clazz2);
            AndroidJNI.DeleteLocalRef(instance2);
        }

        /// <summary>
        /// Static and marked for AOT so it can be handed to native code as a function pointer.
        /// Rebuilds the GCHandle from the pointer and calls the listener, casting the provider
        /// number straight to EProviders.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(AdSystemOnBannersOpen))]
        private static void OnBannersOpen(IntPtr listener, int provider)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IBanners).OnBannersOpen((EProviders)provider);
            }
        }
        
        [AOT.MonoPInvokeCallback(typeof(AdSystemOnBannersClose))]
        private static void OnBannersClose(IntPtr listener, int provider)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IBanners).OnBannersClose((EProviders)provider);
            }
        }
        
        [AOT.MonoPInvokeCallback(typeof(AdSystemOnBannersLoaded))]
        private static void OnBannersLoaded(IntPtr listener, int provider)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IBanners).OnBannersLoaded((EProviders)provider);
            }
        }
        
        [AOT.MonoPInvokeCallback(typeof(AdSystemOnBannersLoadFailed))]
        private static void OnBannersLoadFailed(IntPtr listener, int provider)
        {
            if (listener != System.IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IBanners).OnBannersLoadFailed((EProviders)provider);
            }
        }
        
        /// <summary>
        /// The Java Banners is released before its listener object, and the GCHandle is freed only
        /// after both Java objects have been released and their global references deleted.
        /// </summary>
        public void Release()
        {
            AdSystem.Assert(CheckNativePointer(), "Banners module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            
            IntPtr clazz = AndroidJNI.GetObjectClass(nativeRef);
            IntPtr releaseMethod = AndroidJNI.GetMethodID(clazz, "Release", "()V");
            AndroidJNI.CallVoidMethod(nativeRef, releaseMethod, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(clazz);
            
            AndroidJNI.DeleteGlobalRef(nativeRef);

            clazz = AndroidJNI.GetObjectClass(nativeListenerRef);
            releaseMethod = AndroidJNI.GetMethodID(clazz, "Release", "()V");
            AndroidJNI.CallVoidMethod(nativeListenerRef, releaseMethod, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(clazz);
            
            AndroidJNI.DeleteGlobalRef(nativeListenerRef);
            nativeListenerRef = IntPtr.Zero;
            // Only an allocated handle is freed; with no listener nothing was pinned.
            if (listenerRef.HasValue)
            {
                listenerRef.Value.Free();
            }
            listenerRef = null;
            
            nativeRef = IntPtr.Zero;
        }

        public void Show()
        {
            AdSystem.Assert(CheckNativePointer(), "Banners module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            
            IntPtr clazz = AndroidJNI.GetObjectClass(nativeRef);
            IntPtr showMethod = AndroidJNI.GetMethodID(clazz, "Show", "()V");
            AndroidJNI.CallVoidMethod(nativeRef, showMethod, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(clazz);
        }
        
        public void Hide()
        {
            AdSystem.Assert(CheckNativePointer(), "Banners module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            
            IntPtr clazz = AndroidJNI.GetObjectClass(nativeRef);
            IntPtr hideMethod = AndroidJNI.GetMethodID(clazz, "Hide", "()V");
            AndroidJNI.CallVoidMethod(nativeRef, hideMethod, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(clazz);
        }
        
        /// <summary>
        /// Returns the boolean from the Java AllowedToShow unchanged.
        /// </summary>
        public bool AllowedToShow()
        {
            AdSystem.Assert(CheckNativePointer(), "Banners module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            
            IntPtr clazz = AndroidJNI.GetObjectClass(nativeRef);
            IntPtr showMethod = AndroidJNI.GetMethodID(clazz, "AllowedToShow", "()Z");
            bool retvalue = (AndroidJNI.CallBooleanMethod(nativeRef, showMethod, new jvalue[0]));
            AndroidJNI.DeleteLocalRef(clazz);
            
            return retvalue;
        }
        
        private bool CheckNativePointer()
        {
            return nativeRef != IntPtr.Zero;
        }
    }
}
