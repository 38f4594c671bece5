// Stand-in for the Unity engine (absent): the device's Java side. AndroidJavaObject/Class and raw AndroidJNI
// answer each call the game makes with a plain device value (AndroidDevice: locale en_US, Android 9, package
// com.dortarex.sniperarena, 4 GB free, no Google accounts); unknown calls answer 0/false/""/an empty object.
// Raw JNI records the objects it makes and the methods it calls in AndroidJNI.Calls.
// Native alerts (com.sniperarena.utils.Utils.showAlert) are kept in AndroidDevice.Alerts for the host to answer;
// alarms set for local notifications in AndroidDevice.Alarms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        public static string Language = "en", Country = "US", Release = "9", Package = "com.dortarex.sniperarena";
        public static string AndroidId = "a1b2c3d4e5f60718", MacAddress = "02:00:00:00:00:00";
        public static string[] GoogleAccounts = new string[0];
        public static long FreeMegabytes = 4096;
        /// <summary>Local notifications scheduled with the AlarmManager: id, title, text, time (ms since the epoch).</summary>
        public static readonly List<(int id, string title, string text, long at)> Alarms = new List<(int, string, string, long)>();
        public static readonly List<(string title, string text, string button1, string button2, string target, string callback)> Alerts = new List<(string, string, string, string, string, string)>();
        /// <summary>Presses a button (1 or 2) of the oldest open alert: the target gets callback("1") or callback("0").</summary>
        public static void AnswerAlert(int button)
        {
            if (Alerts.Count == 0) return;
            var a = Alerts[0]; Alerts.RemoveAt(0);
            GameObject.Find(a.target)?.SendMessage(a.callback, button == 1 ? "1" : "0", SendMessageOptions.DontRequireReceiver);
        }
    }

    public delegate void AndroidJavaRunnable();
    public class AndroidJavaException : Exception { public AndroidJavaException(string m) : base(m) { } }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string cls;
        internal object value;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
        /// <summary>
        /// Only the class name and the first argument are kept, and no Java constructor runs. Unity
        /// creates the Java object and throws if it cannot.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { cls = className; value = args.Length > 0 ? args[0] : null; }
        public void Dispose() { }
        public void Call(string method, params object[] args) { Answer(method, args); }
        public T Call<T>(string method, params object[] args) { return Cast<T>(Answer(method, args)); }
        public void CallStatic(string method, params object[] args) { Answer(method, args); }
        public T CallStatic<T>(string method, params object[] args) { return Cast<T>(Answer(method, args)); }
        public T Get<T>(string field) { return Cast<T>(fields.TryGetValue(field, out var v) ? v : Answer(field, new object[0])); }
        public T GetStatic<T>(string field) { return Get<T>(field); }

        static T Cast<T>(object v)
        {
            if (v is T t) return t;
            if (typeof(T) == typeof(string)) return (T)(object)(v?.ToString() ?? "");
            // A null result becomes a new empty object here, whereas Unity gives null when the
            // Java call returns null.
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
            if (typeof(T).IsArray) return (T)(object)Array.CreateInstance(typeof(T).GetElementType(), 0);
            return v is IConvertible ? (T)Convert.ChangeType(v, typeof(T)) : default(T);
        }

        object Answer(string m, object[] a)
        {
            switch (m)
            {
                case "getDefault": return new AndroidJavaObject("java.util.Locale");
                case "getLanguage": return AndroidDevice.Language;
                case "getCountry": return AndroidDevice.Country;
                case "RELEASE": return AndroidDevice.Release;
                case "currentActivity": return new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
                case "getPackageName": return AndroidDevice.Package;
                case "getCacheDir": return new AndroidJavaObject("java.io.File", Application.temporaryCachePath);
                case "getDir": return new AndroidJavaObject("java.io.File", Application.persistentDataPath);
                case "getAbsolutePath": return value;
                case "ANDROID_ID": return "android_id";
                case "getString": return cls.EndsWith("Settings$Secure") ? AndroidDevice.AndroidId : "";
                case "getNetworkCountryIso": return AndroidDevice.Country.ToLowerInvariant();
                case "getMacAddress": return AndroidDevice.MacAddress;
                case "getSystemService": return new AndroidJavaObject("service:" + a.FirstOrDefault());
                case "ALARM_SERVICE": return "alarm";
                case "NOTIFICATION_SERVICE": return "notification";
                case "getAccountsByType":
                    return AndroidDevice.GoogleAccounts.Select(n => { var o = new AndroidJavaObject("android.accounts.Account"); o.fields["name"] = n; o.fields["type"] = "com.google"; return o; }).ToArray();
                case "getBlockSize": return 4096;
                case "getAvailableBlocks": return (int)(AndroidDevice.FreeMegabytes * 256);
                case "currentTimeMillis": return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                case "putExtra": fields[a[0].ToString()] = a[1]; return this;
                case "getBroadcast": return a[2]; // the pending intent: its intent
                case "set" when cls == "service:alarm": // a local notification scheduled
                    var intent = (AndroidJavaObject)a[2];
                    string Extra(string key) => intent.fields.TryGetValue(AndroidDevice.Package + key, out var v) ? v.ToString() : "";
                    AndroidDevice.Alarms.Add((int.Parse(Extra(".notificationid")), Extra(".contenttitle"), Extra(".contenttext"), (long)a[1]));
                    Debug.Log("[device] alarm " + Extra(".notificationid") + ": " + Extra(".contenttext"));
                    return null;
                // Nothing is encoded here: compress reports success and toByteArray gives no
                // bytes, whereas the Java calls produce the written data.
                case "compress": return true;
                case "toByteArray": return new byte[0];
                // The runnable runs at once on the calling thread here, whereas Unity hands it to
                // the Android UI thread, which runs it later.
                case "runOnUiThread": (a.FirstOrDefault() as AndroidJavaRunnable)?.Invoke(); return null;
                case "showAlert":
                    AndroidDevice.Alerts.Add(((string)a[1], (string)a[2], (string)a[3], (string)a[4], (string)a[5], (string)a[6]));
                    Debug.Log("[device] alert: " + a[1] + " / " + a[2]);
                    return null;
                // Unknown names answer null, which Cast turns into a default value; Unity throws
                // an AndroidJavaException for a Java method or field that does not exist.
                default: return null;
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>
    /// Only the boolean, int and object members are kept; Unity's jvalue also has the byte, char,
    /// short, long, float and double members.
    /// </summary>
    public struct jvalue
    {
        public bool z;
        public int i;
        public IntPtr l;
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr CreateJavaRunnable(AndroidJavaRunnable runnable) { return AndroidJNI.New("java.lang.Runnable", runnable); }
    }

    public static class AndroidJNI
    {
        // Java references: a handle names a class (by JNI name), a method or field (name and signature), or an object (class and value).
        class Ref { public string cls, name, sig; public object value; }
        static readonly Dictionary<IntPtr, Ref> refs = new Dictionary<IntPtr, Ref>();
        static long next;
        /// <summary>The Java objects made and the methods called on them ("new cls", "cls.method"), in order, for a run to check.</summary>
        public static readonly List<string> Calls = new List<string>();
        static void Record(string call) { lock (Calls) Calls.Add(call); }
        static string Called(IntPtr method) { var m = Get(method); return m?.cls + "." + m?.name; }

        static IntPtr Add(Ref r) { lock (refs) { var h = new IntPtr(++next); refs[h] = r; return h; } }
        static Ref Get(IntPtr h) { lock (refs) return refs.TryGetValue(h, out var r) ? r : null; }
        internal static IntPtr New(string cls, object value) { return Add(new Ref { cls = cls, value = value }); }
        static IntPtr Member(IntPtr cls, string name, string sig) { return Add(new Ref { cls = Get(cls)?.cls, name = name, sig = sig }); }
        static string Returns(IntPtr member) { var s = Get(member)?.sig ?? ""; return s.Substring(s.IndexOf(')') + 1); }
        static IntPtr Obj(IntPtr member)
        {
            var t = Returns(member);
            return New(t.StartsWith("L") ? t.Substring(1).TrimEnd(';') : t, null);
        }

        public static int AttachCurrentThread() { return 0; }
        /// <summary>
        /// Every class name gets a handle, as does every member name and signature below; JNI gives
        /// IntPtr.Zero with a pending exception for a class or member that is not found.
        /// </summary>
        public static IntPtr FindClass(string name) { return Add(new Ref { cls = name }); }
        public static IntPtr GetObjectClass(IntPtr obj) { return FindClass(Get(obj)?.cls ?? "java/lang/Object"); }
        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) { return Member(clazz, name, sig); }
        public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { return Member(clazz, name, sig); }
        public static IntPtr GetFieldID(IntPtr clazz, string name, string sig) { return Member(clazz, name, "()" + sig); }
        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return Member(clazz, name, "()" + sig); }
        public static IntPtr GetStaticObjectField(IntPtr clazz, IntPtr field) { return Obj(field); }
        public static IntPtr NewObject(IntPtr clazz, IntPtr ctor, jvalue[] args) { Record("new " + Get(clazz)?.cls); return New(Get(clazz)?.cls, null); }
        public static IntPtr NewGlobalRef(IntPtr obj) { var r = Get(obj); return r == null ? IntPtr.Zero : Add(r); }
        public static void DeleteGlobalRef(IntPtr obj) { lock (refs) refs.Remove(obj); }
        public static void DeleteLocalRef(IntPtr obj) { lock (refs) refs.Remove(obj); }
        public static IntPtr NewStringUTF(string s) { return New("java/lang/String", s); }
        public static IntPtr ToByteArray(byte[] data) { return New("[B", data); }
        public static byte[] FromByteArray(IntPtr array) { return Get(array)?.value as byte[] ?? new byte[0]; }
        public static IntPtr NewObjectArray(int size, IntPtr clazz, IntPtr init) { return New("[Ljava/lang/Object;", Enumerable.Repeat(init, size).ToArray()); }
        public static void SetObjectArrayElement(IntPtr array, int index, IntPtr obj) { if (Get(array)?.value is IntPtr[] a) a[index] = obj; }

        /// <summary>
        /// No Java object is reached here: field reads give a fixed 0 or empty string and writes
        /// are dropped, and the Call methods below likewise give fixed answers, where Unity returns
        /// what Java returns.
        /// </summary>
        public static int GetIntField(IntPtr obj, IntPtr field) { return 0; }
        public static void SetIntField(IntPtr obj, IntPtr field, int val) { }
        public static string GetStringField(IntPtr obj, IntPtr field) { return ""; }
        public static IntPtr GetObjectField(IntPtr obj, IntPtr field) { return Obj(field); }

        public static void CallVoidMethod(IntPtr obj, IntPtr method, jvalue[] args)
        {
            Record(Called(method));
            if (Get(method)?.name == "runOnUiThread" && args.Length > 0) (Get(args[0].l)?.value as AndroidJavaRunnable)?.Invoke();
        }
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr method, jvalue[] args) { return Obj(method); }
        public static IntPtr CallStaticObjectMethod(IntPtr clazz, IntPtr method, jvalue[] args) { Record(Called(method)); return Obj(method); }
        public static string CallStringMethod(IntPtr obj, IntPtr method, jvalue[] args) { return ""; }
        public static bool CallBooleanMethod(IntPtr obj, IntPtr method, jvalue[] args) { return false; }
        public static int CallIntMethod(IntPtr obj, IntPtr method, jvalue[] args) { return 0; }
        public static long CallLongMethod(IntPtr obj, IntPtr method, jvalue[] args) { return 0; }
    }
}
