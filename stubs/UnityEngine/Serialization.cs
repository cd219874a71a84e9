// Stand-in for the Unity engine (UnityEngine), written for this game: what Unity serializes
// (public and [SerializeField] fields of serializable types), used by Instantiate's copy and by
// JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public and [SerializeField] instance fields of this type and its bases.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && IsSerializable(f.FieldType)));
            return cache[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays of arrays, multidimensional arrays and lists of lists count as serializable
            // here, unlike Unity, which serializes none of these nested containers.
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>As Unity's serializer leaves them: no null string, array, list or serializable
        /// class in a serialized field.</summary>
        internal static void Fill(object obj, int depth = 0)
        {
            // Objects nested deeper than 7 levels are left with null fields here, while Unity's
            // serializer stops at a depth of 10.
            if (depth > 7) return;
            foreach (var f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var t = f.FieldType;
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : IsList(t) ? Activator.CreateInstance(t) : t.IsValueType ? null : New(t);
                if (value == null) continue;
                f.SetValue(obj, value);
                if (!t.IsArray && !IsList(t) && t != typeof(string)) Fill(value, depth + 1);
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Deep copy; references to objects in map are pointed at their copies.</summary>
        internal static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(Copy(item, map));
                return list;
            }
            var copy = New(type);
            CopyFields(v, copy, map);
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        /// <summary>Instantiate: the hierarchy with its components, its serialized fields copied.</summary>
        internal static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? pose) where T : Object
        {
            // Anything other than a GameObject or a Component throws here, unlike Unity, whose
            // Instantiate also copies a ScriptableObject.
            var rootGo = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(rootGo.transform, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            root.gameObject.name = rootGo.name + "(Clone)";
            if (parent != null) root.SetParent(parent, false);
            if (pose != null)
            {
                root.position = pose.Value.pos;
                root.rotation = pose.Value.rot;
            }
            root.gameObject.SetActive(rootGo.activeSelf);
            return (T)map[original];
        }

        static Transform CopyTree(Transform from, Transform parent, Dictionary<Object, Object> map)
        {
            var t = (Transform)Activator.CreateInstance(from.GetType(), true);
            var go = new GameObject(from.gameObject.name, t, parent != null && from.gameObject.activeSelf)
            {
                tag = from.gameObject.tag
            };
            map[from.gameObject] = go;
            map[from] = t;
            parent?.LinkChild(t);
            foreach (var c in from.gameObject.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AddExisting(copy);
                map[c] = copy;
            }
            foreach (Transform child in from) CopyTree(child, t, map);
            return t;
        }

        internal static void Populate(object target, JsonElement json)
        {
            foreach (var f in Fields(target.GetType()))
                if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(f.Name, out var v))
                    f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
        }

        static object Read(JsonElement e, Type type, object existing)
        {
            if (typeof(Object).IsAssignableFrom(type)) return existing;
            if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? existing : null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            if (type.IsArray || IsList(type))
            {
                var elemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(x => Read(x, elemType, null)).ToList();
                if (IsList(type))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    items.ForEach(x => list.Add(x));
                    return list;
                }
                var arr = Array.CreateInstance(elemType, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            var obj = existing;
            if (obj == null)
            {
                obj = RuntimeHelpers.GetUninitializedObject(type);
                Fill(obj);
            }
            Populate(obj, e);
            return obj;
        }
    }

    /// <summary>Unity's rules: public and [SerializeField] fields, nested serializable classes,
    /// arrays and lists, vectors and colours as objects, enums; no constructor is called.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            // Any type is built here, MonoBehaviour and ScriptableObject included, unlike Unity's
            // FromJson, which rejects types derived from UnityEngine.Object and points to
            // FromJsonOverwrite for them.
            var obj = RuntimeHelpers.GetUninitializedObject(type);
            Serialization.Fill(obj);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                Serialization.Populate(objectToOverwrite, doc.RootElement);
        }
    }
}
