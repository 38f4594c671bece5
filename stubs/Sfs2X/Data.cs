// Stand-in for the SmartFox 2X client API (vendor library, absent): SFSObject/SFSArray typed containers and their typed JSON.
// Typed JSON: each value is [type, value], type one of null bool byte short int long float double utf obj arr int[] utf[] bytes
// (bytes as base64); a plain JSON value is read with its natural type (object -> obj, array -> arr, number -> int/long/double).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Sfs2X.Util;

namespace Sfs2X.Util
{
    /// <summary>
    /// Only holds the bytes it was given, with no position, reads or writes, unlike the library's
    /// ByteArray, which is a byte buffer with typed read and write methods.
    /// </summary>
    public class ByteArray
    {
        public byte[] Bytes { get; }
        public ByteArray(byte[] b) { Bytes = b; }
    }
}

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Declares a subset of the library's ISFSObject: there is no PutNull or IsNull, no short or
    /// byte getters and putters, and no binary form or dump.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string k); string[] GetKeys(); int Size(); string ToJson();
        int GetInt(string k); long GetLong(string k); bool GetBool(string k); float GetFloat(string k); double GetDouble(string k);
        string GetUtfString(string k); ISFSObject GetSFSObject(string k); ISFSArray GetSFSArray(string k);
        int[] GetIntArray(string k); string[] GetUtfStringArray(string k); ByteArray GetByteArray(string k);
        void PutInt(string k, int v); void PutLong(string k, long v); void PutBool(string k, bool v); void PutFloat(string k, float v);
        void PutDouble(string k, double v); void PutUtfString(string k, string v); void PutSFSObject(string k, ISFSObject v);
        void PutSFSArray(string k, ISFSArray v); void PutIntArray(string k, int[] v); void PutUtfStringArray(string k, string[] v);
        void PutByteArray(string k, ByteArray v);
    }

    public interface ISFSArray : IEnumerable
    {
        int Size(); int Count { get; } object GetElementAt(int i); void RemoveElementAt(int i);
        string GetUtfString(int i); ISFSObject GetSFSObject(int i);
        void AddInt(int v); void AddUtfString(string v); void AddSFSObject(ISFSObject v);
    }

    public class SFSObject : ISFSObject
    {
        readonly Dictionary<string, object> d = new Dictionary<string, object>();
        static readonly string[] Types = { "null", "bool", "byte", "short", "int", "long", "float", "double", "utf", "obj", "arr", "int[]", "utf[]", "bytes" };
        internal static readonly JsonSerializerOptions Opt = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static SFSObject NewFromJsonData(string json) => FromNode(JsonNode.Parse(json));
        public static SFSObject FromNode(JsonNode n)
        {
            var o = new SFSObject();
            if (n is JsonObject j) foreach (var kv in j) o.d[kv.Key] = Dec(kv.Value);
            return o;
        }
        public JsonObject ToNode() => new JsonObject(d.Select(kv => KeyValuePair.Create(kv.Key, Enc(kv.Value))));
        /// <summary>
        /// Gives typed JSON, with each value as a [type, value] pair, whereas the library's ToJson
        /// gives plain JSON values.
        /// </summary>
        public string ToJson() => ToNode().ToJsonString(Opt);
        public override string ToString() => ToJson();

        internal static T Get<T>(object v) => v == null ? default : v is T t ? t : (T)Convert.ChangeType(v, typeof(T));
        T G<T>(string k) => d.TryGetValue(k, out var v) ? Get<T>(v) : default;
        public bool ContainsKey(string k) => d.ContainsKey(k);
        public string[] GetKeys() => d.Keys.ToArray();
        public int Size() => d.Count;
        public int GetInt(string k) => G<int>(k);
        public long GetLong(string k) => G<long>(k);
        public bool GetBool(string k) => G<bool>(k);
        public float GetFloat(string k) => G<float>(k);
        public double GetDouble(string k) => G<double>(k);
        public string GetUtfString(string k) => G<string>(k);
        public ISFSObject GetSFSObject(string k) => G<ISFSObject>(k);
        public ISFSArray GetSFSArray(string k) => G<ISFSArray>(k);
        public int[] GetIntArray(string k) => G<int[]>(k);
        public string[] GetUtfStringArray(string k) => G<string[]>(k);
        public ByteArray GetByteArray(string k) => G<ByteArray>(k);
        public void PutInt(string k, int v) => d[k] = v;
        public void PutLong(string k, long v) => d[k] = v;
        public void PutBool(string k, bool v) => d[k] = v;
        public void PutFloat(string k, float v) => d[k] = v;
        public void PutDouble(string k, double v) => d[k] = v;
        public void PutUtfString(string k, string v) => d[k] = v;
        public void PutSFSObject(string k, ISFSObject v) => d[k] = v;
        public void PutSFSArray(string k, ISFSArray v) => d[k] = v;
        public void PutIntArray(string k, int[] v) => d[k] = v;
        public void PutUtfStringArray(string k, string[] v) => d[k] = v;
        public void PutByteArray(string k, ByteArray v) => d[k] = v;

        static JsonArray P(string t, JsonNode v) => new JsonArray(t, v);
        internal static JsonNode Enc(object v) => v switch
        {
            null => P("null", null), bool x => P("bool", x), byte x => P("byte", x), short x => P("short", x),
            int x => P("int", x), long x => P("long", x), float x => P("float", x), double x => P("double", x),
            string x => P("utf", x), SFSObject x => P("obj", x.ToNode()), SFSArray x => P("arr", x.ToNode()),
            int[] x => P("int[]", JsonSerializer.SerializeToNode(x)), string[] x => P("utf[]", JsonSerializer.SerializeToNode(x)),
            ByteArray x => P("bytes", Convert.ToBase64String(x.Bytes)),
            _ => throw new ArgumentException("SFSObject: unsupported value type " + v.GetType())
        };

        internal static object Dec(JsonNode n)
        {
            // A two-element array whose first item is one of the type names is always taken as a
            // typed pair, so plain JSON such as ["int", 5] is read here as the int 5, not as an
            // array.
            if (n is JsonArray a && a.Count == 2 && a[0] is JsonValue tv && tv.GetValueKind() == JsonValueKind.String
                && Array.IndexOf(Types, (string)tv) >= 0)
            {
                var v = a[1];
                switch ((string)tv)
                {
                    case "null": return null;
                    case "bool": return (bool)v;
                    case "byte": return (byte)v;
                    case "short": return (short)v;
                    case "int": return (int)v;
                    case "long": return (long)v;
                    case "float": return (float)v;
                    case "double": return (double)v;
                    case "utf": return (string)v;
                    case "obj": return FromNode(v);
                    case "arr": return SFSArray.FromNode(v);
                    case "int[]": return v.AsArray().Select(x => (int)x).ToArray();
                    case "utf[]": return v.AsArray().Select(x => (string)x).ToArray();
                    default: return new ByteArray(Convert.FromBase64String((string)v));
                }
            }
            switch (n)
            {
                case null: return null;
                case JsonObject: return FromNode(n);
                case JsonArray: return SFSArray.FromNode(n);
            }
            var val = n.AsValue();
            switch (val.GetValueKind())
            {
                case JsonValueKind.String: return (string)val;
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
            }
            if (val.TryGetValue(out int i)) return i;
            if (val.TryGetValue(out long l)) return l;
            return (double)val;
        }
    }

    public class SFSArray : ISFSArray, ICollection // the game counts one through ICollection
    {
        readonly List<object> l = new List<object>();
        public static SFSArray FromNode(JsonNode n)
        {
            var a = new SFSArray();
            foreach (var x in n.AsArray()) a.l.Add(SFSObject.Dec(x));
            return a;
        }
        public JsonArray ToNode() => new JsonArray(l.Select(SFSObject.Enc).ToArray());
        public string ToJson() => ToNode().ToJsonString(SFSObject.Opt);
        public override string ToString() => ToJson();

        public int Size() => l.Count;
        public int Count => l.Count;
        public object GetElementAt(int i) => l[i];
        public void RemoveElementAt(int i) => l.RemoveAt(i);
        public string GetUtfString(int i) => SFSObject.Get<string>(l[i]);
        public ISFSObject GetSFSObject(int i) => SFSObject.Get<ISFSObject>(l[i]);
        public void AddInt(int v) => l.Add(v);
        public void AddUtfString(string v) => l.Add(v);
        public void AddSFSObject(ISFSObject v) => l.Add(v);
        public IEnumerator GetEnumerator() => l.GetEnumerator();
        public void CopyTo(Array a, int i) => ((ICollection)l).CopyTo(a, i);
        public bool IsSynchronized => false;
        public object SyncRoot => l;
    }
}
