// Stand-in for Unity's prefab data and Resources: the layout text format (views, items, popups, bundles) and Resources.Load.
//
// Layout format: one object a line; a child is indented two spaces more than its parent.
//   [-]Name [: {gameObjectFields} Component {fields} Component ...]
// The name may hold spaces; it ends at " :". '-' makes the object inactive. A {...} block before any component sets
// the GameObject's tag and layer (a layer name). Component names are the plain type names of the loaded assemblies
// (UnityEngine, Plugins, Assembly-CSharp). "Transform" sets the object's own Transform.
// Fields: {field=value; field=value}, any visibility, declared fields first, then settable properties.
// Values follow the member's type: text; numbers; true/false; enum member names; (x,y,z) for a Vector3, (r,g,b[,a]) for
// a Color; Quaternion as Euler angles (x,y,z); [a, b, ...] for lists; Material: "name" or
// "name@shader" (one material per name in a file, so the objects naming it share it; default shader "Standard");
// Mesh: (sx,sy,sz) or (cx,cy,cz,sx,sy,sz), the mesh bounds.
// Path rule: a GameObject, Transform or component field takes the path of an object of the same tree, relative to the
// tree's top-level object ("a/b"). It resolves to that object, its Transform, or its component of the field's type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class Layout
    {
        sealed class Assign { public object target; public string key, value; public GameObject root; public int line; }

        public static List<GameObject> Parse(string text)
        {
            var roots = new List<GameObject>();
            var stack = new List<KeyValuePair<int, GameObject>>();
            var assigns = new List<Assign>();
            var materials = new Dictionary<string, Material>();
            StandIn.templateBuilding++;
            try
            {
                string[] lines = text.Replace("\r", "").Split('\n');
                for (int n = 0; n < lines.Length; n++)
                {
                    string line = lines[n];
                    if (line.Trim().Length == 0) continue;
                    int indent = line.Length - line.TrimStart(' ').Length;
                    string body = line.Trim();
                    bool inactive = body.StartsWith("-");
                    if (inactive) body = body.Substring(1);
                    string name = body, rest = "";
                    int sep = body.IndexOf(" :", StringComparison.Ordinal);
                    if (sep >= 0) { name = body.Substring(0, sep); rest = body.Substring(sep + 2); }

                    while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                    var go = new GameObject(name.Trim());
                    go.activeSelfRaw = !inactive;
                    GameObject root;
                    if (stack.Count == 0) { roots.Add(go); root = go; }
                    else { go.transform.SetParent(stack[stack.Count - 1].Value.transform, false); root = go.transform.root.gameObject; }
                    stack.Add(new KeyValuePair<int, GameObject>(indent, go));

                    object target = go;
                    int i = 0;
                    while (i < rest.Length)
                    {
                        char c = rest[i];
                        if (char.IsWhiteSpace(c)) { i++; continue; }
                        if (c == '{')
                        {
                            int end = Scan(rest, i + 1, '}');
                            foreach (string part in Split(rest.Substring(i + 1, end - i - 1), ';'))
                            {
                                int eq = part.IndexOf('=');
                                if (eq < 0) throw Error(n, "expected field=value in '" + part + "'");
                                assigns.Add(new Assign { target = target, key = part.Substring(0, eq).Trim(), value = part.Substring(eq + 1).Trim(), root = root, line = n });
                            }
                            i = end + 1;
                            continue;
                        }
                        int j = i;
                        while (j < rest.Length && !char.IsWhiteSpace(rest[j]) && rest[j] != '{') j++;
                        string typeName = rest.Substring(i, j - i);
                        Type type = FindType(typeName);
                        if (type == null) throw Error(n, "unknown component '" + typeName + "'");
                        target = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                        if (target is MonoBehaviour) NewSerializableFields(target);
                        i = j;
                    }
                }
                foreach (Assign a in assigns)
                {
                    try { Set(a.target, a.key, a.value, a.root, materials); }
                    catch (Exception e) when (!(e is FormatException && e.Message.StartsWith("layout line"))) { throw Error(a.line, a.key + "=" + a.value + ": " + e.Message); }
                }
            }
            finally { StandIn.templateBuilding--; }
            return roots;
        }

        // Prefab data always holds the [Serializable] class values of a script's serialized fields (public or
        // [SerializeField]), so these are never null in an object built from a layout.
        static void NewSerializableFields(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    // A List, array or other IEnumerable field is not filled in here, so a public
                    // list with no initializer stays null unless the layout sets it; Unity's
                    // deserializer instead gives such a serialized field an empty collection.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && f.GetValue(target) == null
                        && ft.IsClass && !ft.FullName.StartsWith("System.") && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)
                        && !typeof(IEnumerable).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(target, Activator.CreateInstance(ft));
                }
        }

        static FormatException Error(int line, string message) { return new FormatException("layout line " + (line + 1) + ": " + message); }

        // Index of the closing char, skipping nested (), [] and {}.
        static int Scan(string s, int start, char close)
        {
            int depth = 0;
            for (int i = start; i < s.Length; i++)
            {
                char c = s[i];
                if (depth == 0 && c == close) return i;
                else if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}') depth--;
            }
            throw new FormatException("layout: missing '" + close + "' in '" + s + "'");
        }
        static List<string> Split(string s, char sep)
        {
            var parts = new List<string>();
            int i = 0;
            while (i <= s.Length)
            {
                int end = i;
                int depth = 0;
                for (; end < s.Length; end++)
                {
                    char c = s[end];
                    if (c == '(' || c == '[') depth++;
                    else if (c == ')' || c == ']') depth--;
                    else if (c == sep && depth == 0) break;
                }
                string part = s.Substring(i, end - i).Trim();
                if (part.Length > 0) parts.Add(part);
                i = end + 1;
            }
            return parts;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out Type t)) return t;
                foreach (string asm in new[] { "Plugins", "Assembly-CSharp" })
                    try { Assembly.Load(asm); } catch (Exception) { }
                Type[] all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
                }).Where(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition).ToArray();
                t = all.FirstOrDefault(x => x.Name == name);
                if (t != null) types[name] = t;
                return t;
            }
        }

        static void Set(object target, string key, string value, GameObject root, Dictionary<string, Material> materials)
        {
            FieldInfo f = null;
            PropertyInfo p = null;
            for (Type t = target.GetType(); t != null && f == null && p == null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                f = t.GetField(key, all);
                if (f == null) { p = t.GetProperty(key, all); if (p != null && p.SetMethod == null) p = null; }
            }
            if (f == null && p == null) throw new MissingMemberException(target.GetType().Name + " has no field '" + key + "'");
            Type type = f != null ? f.FieldType : p.PropertyType;
            object v;
            if (target is GameObject && key == "layer") v = LayerMask.NameToLayer(value);
            else v = Convert(value, type, root, materials);
            if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
        }

        static object Convert(string value, Type type, GameObject root, Dictionary<string, Material> materials)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return value;
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type.IsPrimitive) return System.Convert.ChangeType(double.Parse(value, inv), type, inv);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                string inner = value.Trim();
                if (inner.StartsWith("[") && inner.EndsWith("]")) inner = inner.Substring(1, inner.Length - 2);
                List<object> items = Split(inner, ',').Select(x => Convert(x, et, root, materials)).ToList();
                var list = (IList)Activator.CreateInstance(type);
                foreach (object o in items) list.Add(o);
                return list;
            }
            if (type == typeof(Material))
            {
                if (!materials.TryGetValue(value, out Material m))
                {
                    int at = value.IndexOf('@');
                    m = new Material(Shader.Named(at < 0 ? "Standard" : value.Substring(at + 1))) { name = at < 0 ? value : value.Substring(0, at) };
                    materials[value] = m;
                }
                return m;
            }
            if (type.IsValueType || type == typeof(Mesh))
            {
                float[] n = Split(value.Trim().TrimStart('(').TrimEnd(')'), ',').Select(x => float.Parse(x, inv)).ToArray();
                float N(int i) { return i < n.Length ? n[i] : 0; }
                if (type == typeof(Vector3)) return new Vector3(N(0), N(1), N(2));
                if (type == typeof(Quaternion)) return Quaternion.Euler(N(0), N(1), N(2));
                if (type == typeof(Color)) return new Color(N(0), N(1), N(2), n.Length > 3 ? n[3] : 1);
                if (type == typeof(Mesh))
                    return new Mesh { bounds = n.Length >= 6 ? new Bounds(new Vector3(n[0], n[1], n[2]), new Vector3(n[3], n[4], n[5])) : new Bounds(Vector3.zero, new Vector3(N(0), N(1), N(2))) };
                throw new NotSupportedException("no layout form for " + type.Name);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Transform t = root.transform.Find(value);
                if (t == null) throw new ArgumentException("no object '" + value + "' under '" + root.name + "'");
                if (type.IsInstanceOfType(t.gameObject)) return t.gameObject;
                Component c = t.gameObject.GetComponent(type);
                if (c == null) throw new ArgumentException("'" + value + "' has no " + type.Name);
                return c;
            }
            throw new NotSupportedException("no layout form for " + type.Name);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// <summary>
        /// Only these file kinds are found. A path to any other asset kind, such as audio or a text
        /// asset, gives null in this stub, whereas Unity loads every imported asset type from
        /// Resources.
        /// </summary>
        static readonly string[] extensions = { ".layout", ".png", ".jpg", ".jpeg" };

        // <app folder>/Resources.
        static string RootPath { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        // A .layout gives its (first) top-level object as a template, or that object's component of the asked type;
        // .png/.jpg give a Texture2D. Each file is read once, so a path gives the same object every time.
        static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string ext in extensions)
            {
                string file = FindFile(RootPath, path + ext);
                if (file == null) continue;
                Object asset;
                lock (cache)
                {
                    if (!cache.TryGetValue(file, out asset) || asset.destroyed)
                    {
                        if (ext == ".layout") asset = Layout.Parse(File.ReadAllText(file, Encoding.UTF8)).FirstOrDefault();
                        else
                        {
                            var tex = new Texture2D(2, 2);
                            tex.LoadImage(File.ReadAllBytes(file));
                            asset = tex;
                        }
                        if (asset != null) asset.name = Path.GetFileName(path);
                        cache[file] = asset;
                    }
                }
                if (asset == null) continue;
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    Component c = go.GetComponent(systemTypeInstance);
                    if (c != null) return c;
                }
            }
            return null;
        }

        // Resources paths ignore case, as in Unity.
        static string FindFile(string dir, string relative)
        {
            string exact = Path.Combine(dir, relative);
            if (File.Exists(exact)) return exact;
            string[] parts = relative.Split('/', '\\');
            for (int i = 0; i < parts.Length && dir != null; i++)
            {
                bool last = i == parts.Length - 1;
                if (!Directory.Exists(dir)) return null;
                dir = (last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
                    .FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase));
            }
            return dir;
        }

        // Assets stay cached, so later loads still give the same objects.
        public static void UnloadUnusedAssets() { }
    }
}
