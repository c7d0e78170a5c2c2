// Stand-in for Unity's scene and prefab files: plain-text lists, one object a line (`path Component ... field=value name[N]`;
// an event field takes `Object/Path.Method`, Unity's persistent call), read from Assets/Scenes/<scene>.txt and from the
// `[name]` sections of a bundle list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace UnityStandIn
{
    internal static class SceneList
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static AssetBundle Bundle;

        internal static Dictionary<string, List<string>> ReadSections(string path)
        {
            Dictionary<string, List<string>> sections = new Dictionary<string, List<string>>();
            List<string> current = sections[""] = new List<string>();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]")) sections[line.Substring(1, line.Length - 2)] = current = new List<string>();
                else current.Add(line);
            }
            return sections;
        }

        static string SceneFile(string name)
        {
            return Path.Combine(Application.dataPath, "Scenes", name + ".txt");
        }

        internal static bool Exists(string name)
        {
            return File.Exists(SceneFile(name));
        }

        internal static void BuildScene(string name)
        {
            foreach (GameObject root in Build(ReadSections(SceneFile(name))[""]))
                if (!root.destroyed) Engine.Enter(root);
        }

        internal static GameObject BuildPrefab(AssetBundle bundle, string name)
        {
            AssetBundle previous = Bundle;
            Bundle = bundle;
            try
            {
                foreach (GameObject root in Build(bundle.sections[name]))
                    if (root.name == name)
                    {
                        root.prefabName = name;
                        return root;
                    }
                return null;
            }
            finally
            {
                Bundle = previous;
            }
        }

        class Line
        {
            public GameObject go;
            public readonly List<Component> added = new List<Component>();
            public readonly List<string> sets = new List<string>();
            public readonly Dictionary<string, int> counts = new Dictionary<string, int>();
        }

        /// <summary>Builds every object of the list, sets the listed values, then gives the remaining engine-typed fields blank children.</summary>
        static List<GameObject> Build(List<string> lines)
        {
            Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
            List<GameObject> roots = new List<GameObject>();
            List<Line> parsed = new List<Line>();
            foreach (string text in lines)
            {
                List<string> tokens = Tokenize(text);
                Line line = new Line { go = Get(tokens[0], objects, roots) };
                for (int i = 1; i < tokens.Count; i++)
                {
                    string tok = tokens[i];
                    int br = tok.IndexOf('[');
                    if (tok.Contains("=")) line.sets.Add(tok);
                    else if (br > 0 && tok.EndsWith("]")) line.counts[tok.Substring(0, br)] = int.Parse(tok.Substring(br + 1, tok.Length - br - 2));
                    else line.added.Add(line.go.AddComponent(ResolveType(tok)));
                }
                parsed.Add(line);
            }
            foreach (Line line in parsed)
                foreach (string set in line.sets) Apply(line, set, objects);
            foreach (Line line in parsed)
                foreach (Component c in line.added) Wire(c, line.counts);
            return roots;
        }

        static GameObject Get(string path, Dictionary<string, GameObject> objects, List<GameObject> roots)
        {
            if (objects.TryGetValue(path, out GameObject go)) return go;
            int slash = path.LastIndexOf('/');
            go = new GameObject(path.Substring(slash + 1), true);
            if (slash < 0) roots.Add(go);
            else go.transform.SetParent(Get(path.Substring(0, slash), objects, roots).transform, false);
            objects[path] = go;
            return go;
        }

        static List<string> Tokenize(string line)
        {
            List<string> tokens = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            foreach (char ch in line)
            {
                if (ch == '"') quoted = !quoted;
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (sb.Length > 0) tokens.Add(sb.ToString());
                    sb.Clear();
                }
                else sb.Append(ch);
            }
            if (sb.Length > 0) tokens.Add(sb.ToString());
            return tokens;
        }

        internal static Type ResolveType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in SafeTypes(a))
                {
                    if (!typeof(Component).IsAssignableFrom(t) || (t.Name != name && t.FullName != name)) continue;
                    if (found == null || t.Namespace == null) found = t;
                }
            }
            if (found == null) throw new InvalidOperationException("No component type " + name);
            return types[name] = found;
        }

        static Type[] SafeTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException)
            {
                return new Type[0];
            }
        }

        // ---- field=value ----

        static void Apply(Line line, string set, Dictionary<string, GameObject> objects)
        {
            int eq = set.IndexOf('=');
            string key = set.Substring(0, eq), value = set.Substring(eq + 1);
            GameObject go = line.go;
            switch (key)
            {
                case "active": go._activeSelf = bool.Parse(value); return;
                case "position": go.transform.localPosition = (Vector3)Serialization.Parse(value, typeof(Vector3)); return;
                case "scale": go.transform.localScale = (Vector3)Serialization.Parse(value, typeof(Vector3)); return;
                case "tag": go.tag = value; return;
                case "layer": go.layer = int.Parse(value); return;
            }
            string component = null;
            int dot = key.IndexOf('.');
            if (dot > 0)
            {
                component = key.Substring(0, dot);
                key = key.Substring(dot + 1);
            }
            List<Component> candidates = new List<Component>(line.added);
            candidates.AddRange(go.components);
            foreach (Component c in candidates)
            {
                if (component != null && c.GetType().Name != component) continue;
                MemberInfo m = Member(c.GetType(), key);
                if (m == null) continue;
                Type t = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
                object v = typeof(UnityEventBase).IsAssignableFrom(t)
                    ? Persistent((UnityEventBase)(m is FieldInfo ef ? ef.GetValue(c) : ((PropertyInfo)m).GetValue(c)), value, objects)
                    : Value(value, t, objects);
                if (m is FieldInfo fi) fi.SetValue(c, v);
                else ((PropertyInfo)m).SetValue(c, v);
                return;
            }
            throw new InvalidOperationException("No field " + key + " on " + go.transform.Path);
        }

        static MemberInfo Member(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (f != null) return f;
                PropertyInfo p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        static object Value(string value, Type t, Dictionary<string, GameObject> objects)
        {
            Type element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (element != null && typeof(Object).IsAssignableFrom(element))
            {
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (string part in value.Split(',')) items.Add(Reference(part, element, objects));
                return Serialization.ToType(items, t);
            }
            if (typeof(Object).IsAssignableFrom(t)) return Reference(value, t, objects);
            return Serialization.Parse(value, t);
        }

        /// <summary>`onClick=Object/Path.Method`: the event calls that method of the first component of the object that has it.</summary>
        static UnityEventBase Persistent(UnityEventBase e, string value, Dictionary<string, GameObject> objects)
        {
            int dot = value.LastIndexOf('.');
            string method = value.Substring(dot + 1);
            Component target = dot > 0 && objects.TryGetValue(value.Substring(0, dot), out GameObject go)
                ? go.components.Find(c => Engine.Find(c.GetType(), method, 0) != null || Engine.Find(c.GetType(), method, 1) != null) : null;
            if (target == null) throw new InvalidOperationException("No method " + value);
            e.persistentCalls.Add(new PersistentCall { target = target, methodName = method });
            return e;
        }

        /// <summary>An object of this list, else a bundle prefab, else an asset file under Assets, else a blank placeholder.</summary>
        static Object Reference(string value, Type t, Dictionary<string, GameObject> objects)
        {
            GameObject go = null;
            if (!value.StartsWith("@")) objects.TryGetValue(value, out go);
            AssetBundle bundle = Bundle ?? AssetBundle.Last;
            if (go == null && bundle != null && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
                go = (GameObject)bundle.LoadAsset(value.TrimStart('@'), typeof(GameObject));
            if (go != null) return t.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(t);
            string file = Path.Combine(Application.dataPath, value + ".json");
            if (typeof(ScriptableObject).IsAssignableFrom(t) && File.Exists(file)) return Serialization.LoadAsset(file, t);
            if (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
                throw new InvalidOperationException("No object or prefab " + value);
            // Unity leaves an unresolved reference null, but this stub returns
            // Resources.Placeholder's result for any type other than GameObject or a component.
            return Resources.Placeholder(t, value);
        }

        // ---- blank children for engine-typed fields ----

        static bool Blankable(Type t)
        {
            return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && t.Assembly == Serialization.EngineAssembly
                && !typeof(Animator).IsAssignableFrom(t) && !typeof(Collider2D).IsAssignableFrom(t));
        }

        /// <summary>
        /// In a Unity scene an unassigned reference field stays null. Here each still-empty field
        /// of GameObject or engine component type, apart from Animator and Collider2D, gets a child
        /// object named after the field. An array or list field gets one child per count given by
        /// the line's name[N] token, or none when the line has no such token.
        /// </summary>
        static void Wire(Component c, Dictionary<string, int> counts)
        {
            foreach (FieldInfo f in Serialization.Fields(c.GetType()))
            {
                Type t = f.FieldType;
                bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                Type element = t.IsArray ? t.GetElementType() : list ? t.GetGenericArguments()[0] : null;
                if (element != null && Blankable(element) && (f.GetValue(c) == null || ((IList)f.GetValue(c)).Count == 0))
                {
                    IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    counts.TryGetValue(f.Name, out int n);
                    for (int i = 0; i < n; i++) items.Add(Blank(c, f.Name + "[" + i + "]", element));
                    f.SetValue(c, Serialization.ToType(items, t));
                }
                else if (element == null && Blankable(t) && (Object)f.GetValue(c) == null)
                    f.SetValue(c, Blank(c, f.Name, t));
            }
            Serialization.FillDefaults(c);
        }

        static Object Blank(Component owner, string name, Type t)
        {
            Transform existing = owner.transform.Find(name);
            GameObject go = existing != null ? existing.gameObject : new GameObject(name, true);
            go.transform.SetParent(owner.transform, false);
            if (t == typeof(GameObject)) return go;
            return go.GetComponent(t) ?? go.AddComponent(t);
        }
    }
}
