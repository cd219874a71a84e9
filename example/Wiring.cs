// The host's wiring helpers: they set serialized fields as Unity's scene and assets would, fill
// the assets the game has no art or sound for with blank placeholders, and put the game's static
// events back to their first state before a new scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SolraVio.Host
{
    public static class Wiring
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static FieldInfo Find(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>Sets each property of values on the field of the same name.</summary>
        public static T Wire<T>(T target, object values)
        {
            foreach (var p in values.GetType().GetProperties()) Find(target.GetType(), p.Name).SetValue(target, p.GetValue(values));
            return target;
        }

        /// <summary>A serializable inspector value, built as Unity's serializer would.</summary>
        public static T New<T>(object values) => Wire((T)RuntimeHelpers.GetUninitializedObject(typeof(T)), values);

        /// <summary>The value at a dotted field path, e.g. "settings.ball.ballSettings".</summary>
        public static object Get(object target, string path)
        {
            foreach (var name in path.Split('.')) target = Find(target.GetType(), name).GetValue(target);
            return target;
        }

        public static void LoadJson(object target, string resource) =>
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Installers/" + resource).text, target);

        /// <summary>Every asset field still empty gets a blank placeholder named after its path.</summary>
        public static void Placeholders(object target, string path = "")
        {
            foreach (var f in FieldsOf(target.GetType()))
            {
                var value = f.GetValue(target);
                string at = path.Length == 0 ? f.Name : path + "." + f.Name;
                if (value == null && typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(target, Blank(f.FieldType, at));
                else if (value is IList list)
                {
                    for (int i = 0; i < list.Count; i++)
                        if (IsInspectorClass(list[i]?.GetType())) Placeholders(list[i], at + "[" + i + "]");
                }
                else if (value != null && IsInspectorClass(f.FieldType)) Placeholders(value, at);
            }
        }

        static bool IsInspectorClass(Type t) =>
            t != null && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("UnityEngine") && !(t.Namespace ?? "").StartsWith("System");

        static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
        }

        static Object Blank(Type type, string name)
        {
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (type == typeof(Texture2D)) return new Texture2D(64, 64) { name = name };
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
            if (type == typeof(AnimationClip)) return new AnimationClip { name = name, length = 0.5f };
            if (type == typeof(PhysicsMaterial2D)) return new PhysicsMaterial2D { name = name };
            if (type == typeof(Font)) return new Font { name = name };
            return null;
        }

        static Dictionary<FieldInfo, object> firstStatics;

        /// <summary>The game's static events and relays as they were before the first scene.</summary>
        public static void ResetStatics()
        {
            var statics = typeof(GameController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsLiteral);
            if (firstStatics == null) firstStatics = statics.ToDictionary(f => f, f => f.GetValue(null));
            foreach (var s in firstStatics) s.Key.SetValue(null, s.Value);
        }
    }
}
