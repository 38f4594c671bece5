/*
 * Wraps one Java events object through JNI so Unity code can report events and set a store locale.
 * The constructor builds the Java object from the communicator's and parameters' references and
 * keeps a global reference to it. Every other method checks that reference, looks up a Java method
 * by name and signature on the object's class, converts its arguments to JNI values and calls it.
 * Release must be the last call: it calls the Java Release, drops the global reference and zeroes
 * the field, so CheckNativePointer reports false afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace adsystem
{
    public class Events
    {
        public Events(Communicator communicator, Parameters parameters)
        {
            // JNI calls need the current thread attached to the Java VM, so each entry point
            // attaches before it touches AndroidJNI.
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.FindClass ("com/dortarex/adsystem/Events");
            // The signature takes the communicator and a java.util.Map, matching the two
            // references placed in args below.
            IntPtr ctr = AndroidJNI.GetMethodID (cls, "<init>", "(Lcom/dortarex/adsystem/Communicator;Ljava/util/Map;)V");  

            jvalue[] args = new jvalue[2];
            args[0].l = communicator.GetRef ();
            args[1].l = parameters.GetRef ();
            
            IntPtr obj = AndroidJNI.NewObject (cls, ctr, args);
            
            // NewObject yields a local reference that is only valid during the current native
            // frame, so a global reference is kept for the calls made later by the other methods.
            nativeRef = AndroidJNI.NewGlobalRef (obj);
            
            // Local references are freed at once so repeated constructions do not fill the JNI
            // local reference table; the global reference keeps the object alive.
            AndroidJNI.DeleteLocalRef (cls);
            AndroidJNI.DeleteLocalRef (obj);
        }

        public void Release()
        {
            AdSystem.Assert (CheckNativePointer(), "Events module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "Release", "()V");
            
            AndroidJNI.CallVoidMethod(nativeRef, mtd, new jvalue[0]);
            
            AndroidJNI.DeleteLocalRef (cls);
            
            // The global reference is deleted only after the Java Release call has used it;
            // zeroing the field then marks the wrapper as released.
            AndroidJNI.DeleteGlobalRef (nativeRef);
            nativeRef = IntPtr.Zero;
        }

        public void SendEvent(string ev)
        {
            AdSystem.Assert (CheckNativePointer(), "Events module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "SendEvent", "(Ljava/lang/String;)V");
            
            jvalue[] args = new jvalue[1];
            // The Java string is a new local reference, deleted after the call below.
            args[0].l = AndroidJNI.NewStringUTF (ev);

            AndroidJNI.CallVoidMethod(nativeRef, mtd, args);
            
            AndroidJNI.DeleteLocalRef (args[0].l);
            AndroidJNI.DeleteLocalRef (cls);
        }

        public void SendEvent(string ev, IDictionary<string, string> parameters)
        {
            AdSystem.Assert (CheckNativePointer(), "Events module is not initialised!");
            
            //Call convert method
            AndroidJNI.AttachCurrentThread();
            // The dictionary is copied entry by entry into a new java.util.HashMap because this
            // Java overload takes a Map; for example, {"level": "3"} becomes a one-entry map.
            IntPtr clsMap = AndroidJNI.FindClass ("java/util/HashMap");
            IntPtr ctrMap = AndroidJNI.GetMethodID (clsMap, "<init>", "()V");
            IntPtr putMap = AndroidJNI.GetMethodID (clsMap, "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
            
            IntPtr objMap = AndroidJNI.NewObject(clsMap, ctrMap, new jvalue[0]);
            
            jvalue[] argsMap = new jvalue[2];
            foreach (KeyValuePair<string, string> entry in parameters)
            {
                argsMap[0].l = AndroidJNI.NewStringUTF(entry.Key);
                argsMap[1].l = AndroidJNI.NewStringUTF(entry.Value);
                
                // put returns the key's previous value, usually null, as a local reference; it is
                // deleted along with the key and value strings so each pass frees what it created.
                IntPtr ret = AndroidJNI.CallObjectMethod(objMap, putMap, argsMap);

                AndroidJNI.DeleteLocalRef (argsMap[0].l);
                AndroidJNI.DeleteLocalRef (argsMap[1].l);
                AndroidJNI.DeleteLocalRef (ret);
            }
            
            AndroidJNI.DeleteLocalRef (clsMap);
            
            
            //Call method
            IntPtr clsObject = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtdObject = AndroidJNI.GetMethodID (clsObject, "SendEvent", "(Ljava/lang/String;Ljava/util/Map;)V");
            
            // The two-slot argument array is reused for the event name and the filled map;
            // deleting slot 1 after the call releases the last local reference to the map.
            argsMap[0].l = AndroidJNI.NewStringUTF (ev);
            argsMap[1].l = objMap;
            
            AndroidJNI.CallVoidMethod(nativeRef, mtdObject, argsMap);
            
            AndroidJNI.DeleteLocalRef (argsMap[0].l);
            AndroidJNI.DeleteLocalRef (argsMap[1].l);
            
            AndroidJNI.DeleteLocalRef (clsObject);
        }

        public void SendEvent(int ev, int count)
        {
            AdSystem.Assert (CheckNativePointer(), "Events module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            // The (II)V signature selects the integer overload; ints go in the .i field and need
            // no reference cleanup.
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "SendEvent", "(II)V");
            
            jvalue[] args = new jvalue[2];
            args[0].i = ev;
            args[1].i = count;
            
            AndroidJNI.CallVoidMethod(nativeRef, mtd, args);
            
            AndroidJNI.DeleteLocalRef (cls);
        }

        public void SetStoreLocale(string locale)
        {
            AdSystem.Assert (CheckNativePointer(), "Events module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "SetStoreLocale", "(Ljava/lang/String;)V");
            
            jvalue[] args = new jvalue[1];
            args[0].l = AndroidJNI.NewStringUTF (locale);
            
            AndroidJNI.CallVoidMethod(nativeRef, mtd, args);
            
            AndroidJNI.DeleteLocalRef (args[0].l);
            AndroidJNI.DeleteLocalRef (cls);
        }

        /// <summary>
        /// True only between construction and Release, since only Release zeroes the field.
        /// </summary>
        private bool CheckNativePointer()
        {
            return nativeRef != IntPtr.Zero;
        }
    
        private IntPtr nativeRef = IntPtr.Zero;
    }
}
