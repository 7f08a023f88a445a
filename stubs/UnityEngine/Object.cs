// Stand-in for Unity's Object: lifetime (deferred Destroy, destroyed == null), Instantiate as a remapped deep clone, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Same(Object a, Object b)
        {
            bool an = a is null, bn = b is null;
            if (an && bn) return true;
            if (bn) return a.destroyed;
            if (an) return b.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object a, Object b) { return Same(a, b); }
        public static bool operator !=(Object a, Object b) { return !Same(a, b); }
        public static implicit operator bool(Object o) { return !Same(o, null); }
        public override bool Equals(object o) { return Same(this, o as Object) && (o is Object || o == null); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        // Takes effect at the end of the current frame (StandIn.RunFrame).
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            StandIn.pendingDestroy.Add(obj);
        }
        // There are no scene loads here, so every object already survives them.
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject go in StandIn.SceneObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static Object Instantiate(Object original)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            StandIn.templateBuilding++;
            GameObject copy;
            try
            {
                copy = CloneTree(srcGo, map);
                foreach (var kv in map)
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            }
            finally { StandIn.templateBuilding--; }
            copy.name = srcGo.name + "(Clone)";
            foreach (var o in map.Values) if (o is GameObject g) { g.template = false; StandIn.Register(g); }
            StandIn.Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfRaw = src.activeSelfRaw;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform, st = src.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children)
                CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        // Copies the fields Unity would serialize (of any visibility): values, structs, engine object references
        // (remapped into the clone when they point into the original tree), arrays and lists of these, and
        // [Serializable] classes. Other fields keep what the new object's constructor gave them.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields without [SerializeField] are copied too, unlike Unity, where
                    // only public or [SerializeField] fields carry over to the clone and other
                    // fields keep what the constructor and field initialisers gave.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !Copyable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
                }
        }
        static bool Copyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !t.IsAbstract && t != typeof(object) && !typeof(IEnumerable).IsAssignableFrom(t);
        }
        static object CopyValue(object v, Type declared, Dictionary<Object, Object> map)
        {
            // A null array, list or [Serializable] class value stays null in the clone, whereas
            // Unity's serializer gives an empty array or list or a new instance there.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            // Structs are copied as one value, so engine references inside a struct are not
            // remapped into the clone and any array or list in it stays shared, unlike Unity,
            // which serializes a [Serializable] struct's fields one by one.
            if (t.IsValueType || t == typeof(string)) return v;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map), i);
                return na;
            }
            if (v is IList list)
            {
                Type et = t.GetGenericArguments()[0];
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in list) nl.Add(CopyValue(e, et, map));
                return nl;
            }
            object n = Activator.CreateInstance(t, true);
            CopyFields(v, n, map);
            return n;
        }

        static Object CloneAsset(Object original)
        {
            if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
            // A shallow copy: array, list and class fields stay shared with the original, unlike
            // Unity, which instantiates an asset by copying its serialized data.
            var copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
