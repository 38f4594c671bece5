/*
 * Bridges a Java friends object and a managed IFriends listener in both directions. Outgoing calls
 * use JNI: the constructor creates a Java listener object holding a GCHandle to the managed
 * listener, then a Java friends object built around it, and each public method invokes a Java
 * method by name and signature. Results come back through static callbacks that the static
 * constructor registers with the native bridge library; each turns the listener pointer back into
 * a GCHandle and forwards to the matching IFriends method. Helper callbacks let the bridge build
 * managed dictionaries, byte arrays and string arrays behind GCHandles and free them again.
 * Release undoes the constructor and must be the last call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using AOT;
using adsystem;

/// <summary>
/// Delegate types giving the function pointer shapes handed to the native bridge; each IntPtr
/// listener, data, challengers or instance argument is a GCHandle converted to a pointer.
/// </summary>
public delegate void AdSystemOnFriendsInviteFailed(IntPtr listener, int index);
public delegate void AdSystemOnFriendsProgressFailed(IntPtr listener, int index);
public delegate void AdSystemOnFriendsInviteResponseReceived(IntPtr listener, int index, IntPtr data);
public delegate void AdSystemOnFriendsProgressReceived(IntPtr listener, int index, IntPtr data);
public delegate void AdSystemOnFriendsChallengersFailed(IntPtr listener, int index);
public delegate void AdSystemOnFriendsChallengersReceived(IntPtr listener, int index, IntPtr challengers);
/// <summary>
/// Helper shapes: the creators return a new GCHandle pointer, the Add and Set shapes fill the
/// object behind such a pointer, and the release shapes free it.
/// </summary>
public delegate IntPtr AdSystemEnumDict();
public delegate void AdSystemEnumDictAdd(IntPtr instance, string key, int value);
public delegate IntPtr AdSystemByteArrayDict();
public delegate void AdSystemDictRelease(IntPtr instance);
public delegate void AdSystemByteArrayDictAdd(IntPtr instance, string key, IntPtr value);
public delegate IntPtr AdSystemCreateByteArray(IntPtr data, int size);
public delegate void AdSystemDestroyByteArray(IntPtr instance);
public delegate IntPtr AdSystemStringArray(int size);
public delegate void AdSystemStringArraySet(IntPtr instance, int index, string value);
public delegate void AdSystemStringArrayRelease(IntPtr instance);

namespace adsystem
{
    public class Friends
    {
        public Friends(Communicator communicator, IFriends listener)
        {
            nativeRef = IntPtr.Zero;
            nativeListenerRef = IntPtr.Zero;
            
            // A GCHandle keeps the managed listener reachable and gives it a pointer-sized value
            // that native code can hold; a null listener gets no handle and zero is passed
            // instead, which every result callback checks before use.
            listenerRef = listener == null ? null : new GCHandle?(GCHandle.Alloc(listener));
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.FindClass ("com/dortarex/adsystemnative/Friends");
            // The (J)V constructor receives the listener handle as a 64-bit Java long.
            IntPtr ctr = AndroidJNI.GetMethodID (cls, "<init>", "(J)V");

            jvalue[] args = new jvalue[1];
            args[0].l = listenerRef != null ? (IntPtr)listenerRef : IntPtr.Zero;
            
            IntPtr obj = AndroidJNI.NewObject (cls, ctr, args);
            
            // The listener object needs a global reference because it is handed to the friends
            // object below and Release must call its own Release later.
            nativeListenerRef = AndroidJNI.NewGlobalRef (obj);

            IntPtr cls2 = AndroidJNI.FindClass ("com/dortarex/adsystem/Friends");
            // This constructor wires the communicator and the Java listener object, in that order,
            // into the Java friends object.
            IntPtr ctr2 = AndroidJNI.GetMethodID (cls2, "<init>", "(Lcom/dortarex/adsystem/Communicator;Lcom/dortarex/adsystem/Friends$IFriends;)V");

            args = new jvalue[2];
            args[0].l = communicator.GetRef ();
            args[1].l = nativeListenerRef;

            IntPtr obj2 = AndroidJNI.NewObject (cls2, ctr2, args);
            
            nativeRef = AndroidJNI.NewGlobalRef (obj2);
            
            // All four local references are freed; only the two global references outlive the
            // constructor.
            AndroidJNI.DeleteLocalRef (cls);
            AndroidJNI.DeleteLocalRef (obj);
            AndroidJNI.DeleteLocalRef (cls2);
            AndroidJNI.DeleteLocalRef (obj2);
        }

        /// <summary>
        /// Hands all sixteen function pointers to the bridge in one call; the argument order must
        /// match the native declaration, with c1 to c6 the result callbacks and b1 to s3 the
        /// helpers.
        /// </summary>
        [DllImport("AdSystem_Android_Bridge")]
        private static extern void Friends_Callbacks(AdSystemOnFriendsInviteFailed c1, AdSystemOnFriendsProgressFailed c2, AdSystemOnFriendsInviteResponseReceived c3, AdSystemOnFriendsProgressReceived c4, AdSystemOnFriendsChallengersFailed c5, AdSystemOnFriendsChallengersReceived c6,
                                                     /*helper*/ AdSystemEnumDict b1, AdSystemEnumDictAdd b2, AdSystemByteArrayDict b3, AdSystemByteArrayDictAdd b4, AdSystemDictRelease b5, AdSystemCreateByteArray h1, AdSystemDestroyByteArray h2, AdSystemStringArray s1, AdSystemStringArraySet s2, AdSystemStringArrayRelease s3);
        
        /// <summary>
        /// Each delegate lives in a static readonly field so it stays reachable; a delegate
        /// reclaimed by the garbage collector would leave the native side holding a dead function
        /// pointer.
        /// </summary>
        private static readonly global::AdSystemOnFriendsInviteFailed inviteFailedCallback = AdSystemOnFriendsInviteFailed;
        private static readonly global::AdSystemOnFriendsProgressFailed progressFailedCallback = AdSystemOnFriendsProgressFailed;
        private static readonly global::AdSystemOnFriendsInviteResponseReceived inviteResponseReceivedCallback = AdSystemOnFriendsInviteResponseReceived;
        private static readonly global::AdSystemOnFriendsProgressReceived progressReceivedCallback = AdSystemOnFriendsProgressReceived;
        private static readonly global::AdSystemOnFriendsChallengersFailed challengersFailedCallback = AdSystemOnFriendsChallengersFailed;
        private static readonly global::AdSystemOnFriendsChallengersReceived challengersReceivedCallback = AdSystemOnFriendsChallengersReceived;
        private static readonly global::AdSystemEnumDict enumDictCallback = AdSystemEnumDict;
        private static readonly global::AdSystemEnumDictAdd enumDictAddCallback = AdSystemEnumDictAdd;
        private static readonly global::AdSystemByteArrayDict byteArrayDictCallback = AdSystemByteArrayDict;
        private static readonly global::AdSystemByteArrayDictAdd byteArrayDictAddCallback = AdSystemByteArrayDictAdd;
        private static readonly global::AdSystemDictRelease dictReleaseCallback = AdSystemDictRelease;
        private static readonly global::AdSystemCreateByteArray createByteArrayCallback = AdSystemCreateByteArray;
        private static readonly global::AdSystemDestroyByteArray destroyByteArrayCallback = AdSystemDestroyByteArray;
        private static readonly global::AdSystemStringArray stringArrayCallback = AdSystemStringArray;
        private static readonly global::AdSystemStringArraySet stringArraySetCallback = AdSystemStringArraySet;
        private static readonly global::AdSystemStringArrayRelease stringArrayReleaseCallback = AdSystemStringArrayRelease;

        /// <summary>
        /// The static constructor runs once before the first instance or static member is used, so
        /// the callbacks are registered before any Java object that could trigger them exists.
        /// </summary>
        static Friends()
        {
            Friends_Callbacks(inviteFailedCallback, progressFailedCallback, inviteResponseReceivedCallback, progressReceivedCallback, challengersFailedCallback, challengersReceivedCallback,
                              enumDictCallback, enumDictAddCallback, byteArrayDictCallback, byteArrayDictAddCallback, dictReleaseCallback, createByteArrayCallback, destroyByteArrayCallback, stringArrayCallback, stringArraySetCallback, stringArrayReleaseCallback);
        }

        /// <summary>
        /// MonoPInvokeCallback marks the static method as callable from native code under
        /// ahead-of-time compilation. A zero listener, from a Friends built with a null listener,
        /// makes each result callback do nothing.
        /// </summary>
        [MonoPInvokeCallback (typeof (AdSystemOnFriendsInviteFailed))]
        private static void AdSystemOnFriendsInviteFailed(IntPtr listener, int index)
        {
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IFriends).OnFriendsInviteFailed(index);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemOnFriendsProgressFailed))]
        private static void AdSystemOnFriendsProgressFailed(IntPtr listener, int index)
        {
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IFriends).OnFriendsProgressFailed(index);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemOnFriendsInviteResponseReceived))]
        private static void AdSystemOnFriendsInviteResponseReceived(IntPtr listener, int index, IntPtr data)
        {
            // The data pointer is a GCHandle of the kind AdSystemEnumDict creates; the as cast
            // yields null if it holds another type, and this callback does not free the handle.
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IFriends).OnFriendsInviteResponseReceived(index, ((GCHandle)data).Target as IDictionary<string, EFacebookInviteStatus>);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemOnFriendsProgressReceived))]
        private static void AdSystemOnFriendsProgressReceived(IntPtr listener, int index, IntPtr data)
        {
            // Progress arrives as a byte array dictionary of the kind AdSystemByteArrayDict
            // creates; the handle is left for AdSystemDictRelease.
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IFriends).OnFriendsProgressReceived(index, ((GCHandle)data).Target as IDictionary<string, byte[]>);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemOnFriendsChallengersFailed))]
        private static void AdSystemOnFriendsChallengersFailed(IntPtr listener, int index)
        {
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IFriends).OnFriendsChallengersFailed(index);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemOnFriendsChallengersReceived))]
        private static void AdSystemOnFriendsChallengersReceived(IntPtr listener, int index, IntPtr challengers)
        {
            // Challengers arrive as a string array of the kind AdSystemStringArray creates; it is
            // not freed here.
            if(listener != IntPtr.Zero)
            {
                (((GCHandle)listener).Target as IFriends).OnFriendsChallengersReceived(index, ((GCHandle)challengers).Target as string[]);
            }
        }

        [MonoPInvokeCallback (typeof (AdSystemEnumDict))]
        private static IntPtr AdSystemEnumDict()
        {
            // Returns a new empty dictionary behind a normal, unpinned GCHandle; it stays alive
            // until the handle is passed to AdSystemDictRelease.
            return (IntPtr)GCHandle.Alloc(new Dictionary<string, EFacebookInviteStatus>());
        }

        /// <summary>
        /// Any int is cast to EFacebookInviteStatus with no range check; Dictionary.Add throws
        /// ArgumentException for a key already present.
        /// </summary>
        [MonoPInvokeCallback (typeof (AdSystemEnumDictAdd))]
        private static void AdSystemEnumDictAdd(IntPtr instance, string key, int value)
        {
            (((GCHandle)instance).Target as Dictionary<string, EFacebookInviteStatus>).Add(key, (EFacebookInviteStatus)value);
        }

        [MonoPInvokeCallback (typeof (AdSystemByteArrayDict))]
        private static IntPtr AdSystemByteArrayDict()
        {
            // Same contract as the enum dictionary helper but with byte array values; both
            // dictionary kinds are freed through the one AdSystemDictRelease.
            return (IntPtr)GCHandle.Alloc(new Dictionary<string, byte[]>());
        }

        /// <summary>
        /// Freeing the handle only removes that root; a dictionary that a listener kept a reference
        /// to stays alive.
        /// </summary>
        [MonoPInvokeCallback (typeof (AdSystemDictRelease))]
        private static void AdSystemDictRelease(IntPtr instance)
        {
            ((GCHandle)instance).Free();
        }

        /// <summary>
        /// The value pointer is a handle from AdSystemCreateByteArray; the array itself is stored,
        /// so freeing that handle afterwards with AdSystemDestroyByteArray leaves the entry intact.
        /// </summary>
        [MonoPInvokeCallback (typeof (AdSystemByteArrayDictAdd))]
        private static void AdSystemByteArrayDictAdd(IntPtr instance, string key, IntPtr value)
        {
            (((GCHandle)instance).Target as Dictionary<string, byte[]>).Add(key, ((GCHandle)value).Target as byte[]);
        }

        [MonoPInvokeCallback (typeof (AdSystemStringArray))]
        private static IntPtr AdSystemStringArray(int size)
        {
            // Creates size null slots to be filled by AdSystemStringArraySet; for example, size 3
            // gives three nulls. A negative size throws.
            return (IntPtr)GCHandle.Alloc(new string[size]);
        }

        /// <summary>
        /// An index outside 0 to size-1 throws IndexOutOfRangeException.
        /// </summary>
        [MonoPInvokeCallback (typeof (AdSystemStringArraySet))]
        private static void AdSystemStringArraySet(IntPtr instance, int index, string value)
        {
            (((GCHandle)instance).Target as string []) [index] = value;
        }

        [MonoPInvokeCallback (typeof (AdSystemStringArrayRelease))]
        private static void AdSystemStringArrayRelease(IntPtr instance)
        {
            ((GCHandle)instance).Free();
        }

        [MonoPInvokeCallback (typeof (AdSystemCreateByteArray))]
        private static IntPtr AdSystemCreateByteArray(IntPtr data, int size)
        {
            // Copies size bytes out of native memory into a fresh managed array, so the result
            // does not depend on the source buffer afterwards; for example, size 4 yields a 4-byte
            // copy, and size 0 an empty array.
            byte[] bytes = new byte[size];
            Marshal.Copy(data, bytes, 0, size);

            return (IntPtr)GCHandle.Alloc(bytes);
        }

        [MonoPInvokeCallback (typeof (AdSystemDestroyByteArray))]
        private static void AdSystemDestroyByteArray(IntPtr instance)
        {
            ((GCHandle)instance).Free();
        }

        public void Release()
        {
            AdSystem.Assert (CheckNativePointer(), "Friends module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "Release", "()V");
            
            AndroidJNI.CallVoidMethod(nativeRef, mtd, new jvalue[0]);
            
            AndroidJNI.DeleteLocalRef (cls);
            // The friends object is released before the listener object it was built with, and the
            // GCHandle is freed last, so the handle value held by the Java listener stays valid
            // until both Java objects are released.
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
            
            // Zeroing nativeRef makes CheckNativePointer report false for any call after Release.
            nativeRef = IntPtr.Zero;
        }

        public void SetId(int type, string id)
        {
            AdSystem.Assert (CheckNativePointer(), "Friends module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "SetId", "(ILjava/lang/String;)V");
            
            jvalue[] args = new jvalue[2];
            args[0].i = type;
            // type is passed as a Java int; only the id string needs its local reference freed
            // after the call.
            args[1].l = AndroidJNI.NewStringUTF (id);
            
            AndroidJNI.CallVoidMethod(nativeRef, mtd, args);
            
            AndroidJNI.DeleteLocalRef (args[1].l);
            AndroidJNI.DeleteLocalRef (cls);
        }

        public void UnsetId(int type)
        {
            AdSystem.Assert (CheckNativePointer(), "Friends module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            // Only the int type is passed, so only the class reference needs freeing.
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "UnsetId", "(I)V");
            
            jvalue[] args = new jvalue[1];
            args[0].i = type;
            
            AndroidJNI.CallVoidMethod(nativeRef, mtd, args);
            
            AndroidJNI.DeleteLocalRef (cls);
        }

        public int InviteFriends(int type, string[] ids, int pointsType)
        {
            AdSystem.Assert (CheckNativePointer(), "Friends module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            // The signature takes type, a Java String array and pointsType, and returns an int
            // that this method passes back unchanged.
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "InviteFriends", "(I[Ljava/lang/String;I)I");

            IntPtr cls2 = AndroidJNI.FindClass ("java/lang/String");
            // A null ids throws NullReferenceException here, before any Java array exists; an
            // empty array yields a zero-length Java array.
            IntPtr array = AndroidJNI.NewObjectArray(ids.Length, cls2, IntPtr.Zero);
            
            for(int i = 0; i < ids.Length; i++)
            {
                IntPtr elem = AndroidJNI.NewStringUTF(ids[i]);
                AndroidJNI.SetObjectArrayElement(array, i, elem);
                // Each element's local reference is deleted right after it is stored, since the
                // array now holds it, so the live local references stay level however many ids
                // there are.
                AndroidJNI.DeleteLocalRef(elem);
            }
            
            
            jvalue[] args = new jvalue[3];
            args[0].i = type;
            args[1].l = array;
            args[2].i = pointsType;
            
            int result = AndroidJNI.CallIntMethod(nativeRef, mtd, args);
            
            AndroidJNI.DeleteLocalRef (array);
            AndroidJNI.DeleteLocalRef (cls2);
            AndroidJNI.DeleteLocalRef (cls);
            
            return result;
        }

        public void SetProgress(byte[] data)
        {
            AdSystem.Assert (CheckNativePointer(), "Friends module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "SetProgress", "([B)V");
            
            jvalue[] args = new jvalue[1];
            // ToByteArray copies data into a new Java byte[] local reference, deleted after the
            // call.
            args[0].l = AndroidJNI.ToByteArray (data);
            
            AndroidJNI.CallVoidMethod(nativeRef, mtd, args);
            
            AndroidJNI.DeleteLocalRef (args[0].l);
            AndroidJNI.DeleteLocalRef (cls);
        }

        public int RequestFriendsProgress(string[] friendIds)
        {
            AdSystem.Assert (CheckNativePointer(), "Friends module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "RequestFriendsProgress", "([Ljava/lang/String;)I");
            
            IntPtr cls2 = AndroidJNI.FindClass ("java/lang/String");
            // The Java String array is built the same way as in InviteFriends; the Java int result
            // is returned unchanged.
            IntPtr array = AndroidJNI.NewObjectArray(friendIds.Length, cls2, IntPtr.Zero);
            
            for(int i = 0; i < friendIds.Length; i++)
            {
                IntPtr elem = AndroidJNI.NewStringUTF(friendIds[i]);
                AndroidJNI.SetObjectArrayElement(array, i, elem);
                AndroidJNI.DeleteLocalRef(elem);
            }
            
            
            jvalue[] args = new jvalue[1];
            args[0].l = array;
            
            int result = AndroidJNI.CallIntMethod(nativeRef, mtd, args);
            
            AndroidJNI.DeleteLocalRef (array);
            AndroidJNI.DeleteLocalRef (cls2);
            AndroidJNI.DeleteLocalRef (cls);
            
            return result;
        }

        public int GetChallengers()
        {
            AdSystem.Assert (CheckNativePointer(), "Friends module is not initialised!");
            
            AndroidJNI.AttachCurrentThread();
            IntPtr cls = AndroidJNI.GetObjectClass (nativeRef);
            IntPtr mtd = AndroidJNI.GetMethodID (cls, "GetChallengers", "()I");
            
            jvalue[] args = new jvalue[0];
            
            int result = AndroidJNI.CallIntMethod(nativeRef, mtd, args);
            AndroidJNI.DeleteLocalRef (cls);
            
            return result;
        }

        private bool CheckNativePointer()
        {
            return nativeRef != IntPtr.Zero;
        }

        /// <summary>
        /// Null when constructed without a listener; otherwise holds the handle whose value the
        /// Java listener object received, until Release frees it.
        /// </summary>
        private GCHandle? listenerRef;
        
        /// <summary>
        /// Global references to the Java friends and listener objects; both are zero after Release.
        /// </summary>
        private IntPtr nativeRef;
        private IntPtr nativeListenerRef;
    }
}
