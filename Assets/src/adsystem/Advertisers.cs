/*
 * Holds a Java Advertisers object built from a Communicator and a Parameters map, kept alive
 * across calls by a JNI global reference until Release drops it.
 */
using System;
using UnityEngine;

namespace adsystem 
{
    public class Advertisers
    {
        /// <summary>
        /// Global reference to the Java object; zero means not yet created or already released.
        /// </summary>
        private IntPtr nativeRef = IntPtr.Zero;

        public Advertisers(Communicator communicator, Parameters parameters)
        {
            AndroidJNI.AttachCurrentThread();
            
            IntPtr clazz = AndroidJNI.FindClass("com/dortarex/adsystem/Advertisers");
            IntPtr mID = AndroidJNI.GetMethodID(clazz, "<init>", "(Lcom/dortarex/adsystem/Communicator;Ljava/util/Map;)V");
            jvalue[] args = new jvalue[2];
            args[0].l = communicator.GetRef();
            args[1].l = parameters.GetRef();
            IntPtr instance = AndroidJNI.NewObject(clazz, mID, args);
            // The local reference from NewObject is valid only for the current native frame. A
            // global reference keeps the object usable in later calls, and the local one is
            // deleted below.
            nativeRef = AndroidJNI.NewGlobalRef(instance);
            
            AndroidJNI.DeleteLocalRef(clazz);
            AndroidJNI.DeleteLocalRef(instance);
        }
        
        /// <summary>
        /// Calls the Java Release, then deletes the global reference and zeroes it so
        /// CheckNativePointer reports false afterwards.
        /// </summary>
        public void Release()
        {
            AdSystem.Assert(CheckNativePointer(), "Advertisers module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            
            IntPtr clazz = AndroidJNI.GetObjectClass(nativeRef);
            IntPtr releaseMethod = AndroidJNI.GetMethodID(clazz, "Release", "()V");
            AndroidJNI.CallVoidMethod(nativeRef, releaseMethod, new jvalue[0]);
            AndroidJNI.DeleteLocalRef(clazz);
            
            AndroidJNI.DeleteGlobalRef(nativeRef);
            nativeRef = IntPtr.Zero;
        }
        
        private bool CheckNativePointer()
        {
            return nativeRef != IntPtr.Zero;
        }
    }

}
