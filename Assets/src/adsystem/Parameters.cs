/*
 * Builds a Java HashMap through JNI and fills it with integer keys mapped to integer or string
 * values; other wrappers read the map through GetRef when they construct their Java objects. The
 * constructor holds the map as a global reference. Each Set call boxes the key with
 * Integer.valueOf, calls put, then deletes every local reference it created. Release drops the
 * global reference and zeroes the pointer, after which Set and GetRef fail the creation check. The
 * nested enums supply the key numbers and a set of module bit flags.
 */
namespace adsystem
{
    using System;
    using UnityEngine;

    public class Parameters
    {
        /// <summary>
        /// Global reference to the HashMap; zero before construction completes and after Release.
        /// </summary>
        private IntPtr nativeRef = IntPtr.Zero;

        public Parameters()
        {
            AndroidJNI.AttachCurrentThread();
            IntPtr ptr = AndroidJNI.FindClass("java/util/HashMap");
            IntPtr methodID = AndroidJNI.GetMethodID(ptr, "<init>", "()V");
            IntPtr localref = AndroidJNI.NewObject(ptr, methodID, new jvalue[0]);
            // Promoted to a global reference so the map survives past this call; the local object
            // and class references are then freed.
            this.nativeRef = AndroidJNI.NewGlobalRef(localref);
            AndroidJNI.DeleteLocalRef(localref);
            AndroidJNI.DeleteLocalRef(ptr);
        }

        public void Release()
        {
            AdSystem.Assert(this.CheckNativePointer(), "Parameters instance is not created!");
            // Only the global reference is dropped; nothing is called on the Java map itself.
            AndroidJNI.DeleteGlobalRef(this.nativeRef);
            this.nativeRef = IntPtr.Zero;
        }

        public void Set(EKey key, int value)
        {
            AdSystem.Assert(this.CheckNativePointer(), "Parameters instance is not created!");
            AndroidJNI.AttachCurrentThread();
            // Key and value are both boxed with the same Integer.valueOf method ID, because
            // HashMap.put takes objects.
            IntPtr ptr = AndroidJNI.FindClass("java/lang/Integer");
            IntPtr staticMethodID = AndroidJNI.GetStaticMethodID(ptr, "valueOf", "(I)Ljava/lang/Integer;");
            jvalue[] jvalueArray = new jvalue[2];
            jvalue[] jvalueArray2 = new jvalue[1];
            // The key is sent as its raw enum number; for example, a key declared as 0x101 is
            // stored as Integer 257.
            jvalueArray2[0].i = (int) key;
            jvalue[] args = new jvalue[1];
            args[0].i = value;
            jvalueArray[0].l = AndroidJNI.CallStaticObjectMethod(ptr, staticMethodID, jvalueArray2);
            jvalueArray[1].l = AndroidJNI.CallStaticObjectMethod(ptr, staticMethodID, args);
            IntPtr objectClass = AndroidJNI.GetObjectClass(this.nativeRef);
            IntPtr methodID = AndroidJNI.GetMethodID(objectClass, "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
            // put returns the previous value for the key or null, and a duplicate key replaces the
            // old value. That returned local reference is deleted below, along with both boxed
            // arguments.
            IntPtr localref = AndroidJNI.CallObjectMethod(this.nativeRef, methodID, jvalueArray);
            AndroidJNI.DeleteLocalRef(jvalueArray[0].l);
            AndroidJNI.DeleteLocalRef(jvalueArray[1].l);
            AndroidJNI.DeleteLocalRef(ptr);
            AndroidJNI.DeleteLocalRef(localref);
            AndroidJNI.DeleteLocalRef(objectClass);
        }

        /// <summary>
        /// Same steps as the int overload, except the value becomes a Java String built from the
        /// managed string.
        /// </summary>
        public void Set(EKey key, string value)
        {
            AdSystem.Assert(this.CheckNativePointer(), "Parameters instance is not created!");
            AndroidJNI.AttachCurrentThread();
            IntPtr ptr = AndroidJNI.FindClass("java/lang/Integer");
            IntPtr staticMethodID = AndroidJNI.GetStaticMethodID(ptr, "valueOf", "(I)Ljava/lang/Integer;");
            jvalue[] jvalueArray = new jvalue[2];
            jvalue[] jvalueArray2 = new jvalue[1];
            jvalueArray2[0].i = (int) key;
            jvalueArray[0].l = AndroidJNI.CallStaticObjectMethod(ptr, staticMethodID, jvalueArray2);
            // NewStringUTF creates a Java String local reference, which is deleted after put.
            jvalueArray[1].l = AndroidJNI.NewStringUTF(value);
            IntPtr objectClass = AndroidJNI.GetObjectClass(this.nativeRef);
            IntPtr methodID = AndroidJNI.GetMethodID(objectClass, "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
            IntPtr localref = AndroidJNI.CallObjectMethod(this.nativeRef, methodID, jvalueArray);
            AndroidJNI.DeleteLocalRef(jvalueArray[0].l);
            AndroidJNI.DeleteLocalRef(jvalueArray[1].l);
            AndroidJNI.DeleteLocalRef(ptr);
            AndroidJNI.DeleteLocalRef(localref);
            AndroidJNI.DeleteLocalRef(objectClass);
        }

        /// <summary>
        /// Internal so that constructors such as Offerwalls can pass the map to Java; the returned
        /// pointer is valid only until Release.
        /// </summary>
        internal IntPtr GetRef()
        {
            AdSystem.Assert(this.CheckNativePointer(), "Parameters instance is not created!");
            return this.nativeRef;
        }

        private bool CheckNativePointer()
        {
            return (this.nativeRef != IntPtr.Zero);
        }

        /// <summary>
        /// Numbers sent to Java as Integer map keys; the members are listed alphabetically, not in
        /// order of value.
        /// </summary>
        public enum EKey
        {
            ADCOLONY_APP_ID = 0x101,
            ADCOLONY_FLAGS = 0x100,
            ADCOLONY_VIDEO_ZONE_ID = 0x102,
            ADDUPLEX_APP_ID = 0x201,
            ADDUPLEX_FLAGS = 0x200,
            ADMOB_AD_UNIT_ID = 0x301,
            ADMOB_FLAGS = 0x300,
            ADWORDS_CONVERSION_ID = 0x401,
            ADWORDS_FLAGS = 0x400,
            ADWORDS_LABEL = 0x402,
            ADWORDS_VALUE = 0x403,
            AMAZON_APP_KEY = 0x501,
            AMAZON_FLAGS = 0x500,
            CHARTBOOST_FLAGS = 0x600,
            CHARTBOOST_ID = 0x601,
            CHARTBOOST_SIGNATURE = 0x602,
            COMMUNICATOR_APP_ID = 0x10200,
            COMMUNICATOR_LANGUAGE = 0x10202,
            COMMUNICATOR_SECRET_KEY = 0x10201,
            DLC_FILES_PATH = 0x10302,
            DLC_MAX_VERSION = 0x10301,
            DLC_MIN_VERSION = 0x10300,
            FLURRY_AD_SPACE = 0x703,
            FLURRY_API_KEY = 0x702,
            FLURRY_APP_ID = 0x701,
            FLURRY_FLAGS = 0x700,
            IAD_FLAGS = 0x800,
            INMOBI_APP_ID = 0x901,
            INMOBI_FLAGS = 0x900,
            INMOBI_PLACEMENT_ID = 0x902,
            MILLENNIAL_APP_ID = 0xa01,
            MILLENNIAL_FLAGS = 0xa00,
            DORTAREX_FLAGS = 0xb00,
            DORTAREXINTERSTITIALS_LANGUAGES = 0x10700,
            DORTAREXOFFERWALL_MARKET_ID = 0x10800,
            SPONSORPAY_APP_ID = 0xc01,
            SPONSORPAY_FLAGS = 0xc00,
            TAPJOY_FLAGS = 0xd00,
            TAPJOY_INTERSTITIAL_NAME = 0xd02,
            TAPJOY_OFFERWALL_NAME = 0xd03,
            TAPJOY_SDK_KEY = 0xd01,
            TUNE_ADVERTISER_ID = 0xe01,
            TUNE_CONVERSATION_KEY = 0xe02,
            TUNE_FLAGS = 0xe00,
            TUNE_PACKAGE_NAME = 0xe03
        }

        /// <summary>
        /// Apart from NONE (0) and ANY (-1, every bit set), each member is a distinct single bit,
        /// so members can be OR-ed without overlap; for example, BANNERS | VIDEO gives 0x2002.
        /// </summary>
        public enum EModule
        {
            ADVERTISERS = 1,
            ANY = -1,
            BANNERS = 2,
            COMMUNICATOR = 4,
            DLC = 8,
            EVENTS = 0x10,
            FRIENDS = 0x20,
            INTERSTITIALS = 0x40,
            NONE = 0,
            DORTAREX_INTERSTITIAL = 0x80,
            DORTAREX_OFFERWALL = 0x100,
            OFFERS = 0x200,
            OFFERWALLS = 0x400,
            POINTS = 0x800,
            SAVES = 0x1000,
            VIDEO = 0x2000
        }
    }
}
