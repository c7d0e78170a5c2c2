// Stand-in for Unity's serializer: which fields are serialized, defaults for empty ones, ScriptableObject assets read from
// JSON (as JsonUtility writes them), values read from the scene lists, and Instantiate's copy of an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace UnityStandIn
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            // An array or list whose elements are themselves arrays or lists passes as
            // serializable here, unlike Unity, which does not serialize a collection of
            // collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable && !t.IsGenericType;
        }

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.</summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            if (serialized.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && SerializableType(f.FieldType))
                        list.Add(f);
            serialized[type] = list;
            return list;
        }

        /// <summary>As Unity leaves them: serialized strings "", arrays and lists empty, serializable classes made.</summary>
        internal static void FillDefaults(object o, int depth = 0)
        {
            // Filling stops below seven levels of nesting (depth 0 to 6), while Unity's serializer
            // goes down to ten levels.
            if (depth > 6) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v != null)
                {
                    if (IsPlainClass(t)) FillDefaults(v, depth + 1);
                    continue;
                }
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsPlainClass(t))
                {
                    object made = Make(t);
                    FillDefaults(made, depth + 1);
                    f.SetValue(o, made);
                }
            }
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsPlainClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t) && SerializableType(t);
        }

        static object Make(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- values written in the scene lists ----

        internal static object Parse(string s, Type t)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (t == typeof(string)) return s;
            if (t == typeof(int)) return int.Parse(s, inv);
            if (t == typeof(float)) return float.Parse(s, inv);
            if (t == typeof(double)) return double.Parse(s, inv);
            if (t == typeof(long)) return long.Parse(s, inv);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s, true);
            string[] parts = s.Split(',');
            if (t == typeof(Vector3)) return new Vector3(F(parts, 0), F(parts, 1), F(parts, 2));
            if (t == typeof(Vector2)) return new Vector2(F(parts, 0), F(parts, 1));
            if (t == typeof(Color)) return new Color(F(parts, 0), F(parts, 1), F(parts, 2), parts.Length > 3 ? F(parts, 3) : 1f);
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (string p in s.Length == 0 ? new string[0] : parts) items.Add(Parse(p, e));
                return ToType(items, t);
            }
            return System.Convert.ChangeType(s, t, inv);
        }

        static float F(string[] parts, int i)
        {
            return i < parts.Length ? float.Parse(parts[i], CultureInfo.InvariantCulture) : 0f;
        }

        internal static object ToType(IList items, Type t)
        {
            if (!t.IsArray) return items;
            Array a = Array.CreateInstance(t.GetElementType(), items.Count);
            items.CopyTo(a, 0);
            return a;
        }

        // ---- JSON assets ----

        /// <summary>A ScriptableObject asset: one shared instance a file, filled from the JSON of its serialized fields.</summary>
        internal static Object LoadAsset(string file, Type type)
        {
            file = Path.GetFullPath(file);
            if (assets.TryGetValue(file, out Object known)) return known;
            Object asset = (Object)Make(type);
            asset.name = Path.GetFileNameWithoutExtension(file);
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                Fill(asset, doc.RootElement);
            FillDefaults(asset);
            assets[file] = asset;
            return asset;
        }

        static void Fill(object target, JsonElement e)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, FromJson(v, f.FieldType));
        }

        static object FromJson(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetInt32() != 0 : e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            // Object references in the JSON are read as null, whereas a Unity asset keeps its
            // references to other assets and objects.
            if (typeof(Object).IsAssignableFrom(t)) return null;
            if (t.IsArray || IsList(t))
            {
                Type el = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
                foreach (JsonElement item in e.EnumerateArray()) items.Add(FromJson(item, el));
                return ToType(items, t);
            }
            object o = Make(t);
            Fill(o, e);
            FillDefaults(o);
            return o;
        }
    }

    /// <summary>Object.Instantiate: copies a whole object tree with its components; references into the tree point at the copies.</summary>
    internal static class Copier
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Type[] own = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                GameObject copy = (GameObject)Instantiate(comp.gameObject);
                return copy.components[comp.gameObject.components.IndexOf(comp)];
            }
            if (!(original is GameObject go))
            {
                // A shallow copy, so arrays, lists and class instances stay shared with the
                // original and the name gets no "(Clone)" suffix, whereas Unity copies the
                // serialized data and appends "(Clone)".
                Object o = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                o.destroyed = false;
                return o;
            }
            GameObject clone = Copy(go, go.name + "(Clone)");
            if (go.prefabName != null) Output.Line("new " + go.prefabName);
            if (Engine.Running) Engine.Enter(clone);
            return clone;
        }

        /// <summary>A copy that is not yet in a scene (no Awake).</summary>
        internal static GameObject Copy(GameObject go, string name)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(go, null, map, pairs);
            clone.name = name;
            clone.transform.localPosition = go.transform.position;
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, true);
            dst._activeSelf = src._activeSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localScale = src.transform.localScale;
            ((RectTransform)dst.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            if (parent != null) dst.transform.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component d = Engine.NewComponent(dst, c.GetType());
                if (c is Behaviour b) ((Behaviour)d)._enabled = b._enabled;
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in src.transform.children.ToArray())
                if (!child.gameObject.destroyed) CloneTree(child.gameObject, dst.transform, map, pairs);
            return dst;
        }

        /// <summary>Game classes copy their serialized fields; the stand-ins' own classes copy all but [NonSerialized] ones.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (Array.IndexOf(own, t) >= 0) continue;
                bool engineType = t.Assembly == Serialization.EngineAssembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsStatic || f.IsNotSerialized || f.IsLiteral) continue;
                    if (!engineType && !Serialization.Fields(src.GetType()).Contains(f)) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map));
                }
            }
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object item in list) n.Add(Map(item, map));
                return n;
            }
            if (t.IsClass && t != typeof(string) && t.IsSerializable && !(v is Delegate))
            {
                // A plain class instance reached through two fields becomes one shared copy here,
                // unlike Unity, which serializes such classes inline so each field ends up with
                // its own copy.
                if (map.TryGetValue(v, out object done)) return done;
                object n = t.GetConstructor(Declared, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }
}
