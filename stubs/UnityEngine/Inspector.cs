// Stand-in for what the Unity editor's serialized data gives a script: inspector references that
// the Player's scene table leaves unset become blank child objects named after the field (with
// the field's component), arrays start empty, strings empty; and Instantiate's deep copy of an
// object tree with its serialized fields, references inside the tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Inspector
    {
        [ThreadStatic] static Stack<Type> _filling;

        /// <summary>The fields Unity would serialize: public or [SerializeField], not static, not [NonSerialized].</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Engine.AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(Serialization.FormerlySerializedAs)))
                        yield return f;
                }
        }

        static bool IsGameScript(Type t) => t.Assembly != typeof(Object).Assembly;

        /// <summary>Gives each unset serialized field of a script a blank stand-in (of an engine
        /// component, only the references a scene always sets, marked [SerializeField]).</summary>
        public static void FillBlanks(Component c)
        {
            Type type = c.GetType();
            bool engine = !IsGameScript(type);
            _filling ??= new Stack<Type>();
            if (_filling.Contains(type)) return;
            _filling.Push(type);
            try
            {
                foreach (var f in SerializedFields(type))
                    if (f.GetValue(c) == null && (!engine || f.IsDefined(typeof(SerializeField)))) f.SetValue(c, Blank(f.FieldType, f.Name, c.gameObject));
            }
            finally { _filling.Pop(); }
        }

        /// <summary>A blank value of a serialized type; scene objects become children of owner.</summary>
        public static object Blank(Type type, string name, GameObject owner)
        {
            if (type == typeof(string)) return "";
            // An unset GameObject or component reference gets a new child object named after the
            // field, with that component added. Unity leaves an unassigned inspector reference
            // null. Abstract types, and types already being filled further up the stack, get null
            // here.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || (_filling != null && _filling.Contains(type))) return null;
                var go = new GameObject(name, owner._isAsset) { _blank = true };
                go.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return go;
                return Engine.AddComponent(go, type, true);
            }
            // Other unset engine object references, such as a ScriptableObject field, get a new
            // instance when the type has a parameterless constructor. Unity leaves such a
            // reference null.
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(UnityEventBase).IsAssignableFrom(type) || (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null))
                return Activator.CreateInstance(type);
            return null;
        }

        // ------------------------------------------------------------ Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, (Component)pair.Value, map);

            Engine.Suspend();
            foreach (GameObject g in map.Values.OfType<GameObject>()) g._isAsset = false;
            if (parent != null) root.transform.SetParent(parent, worldStays);
            else Engine.AddRoot(root);
            if (at != null)
            {
                root.transform.position = at.Item1;
                root.transform.rotation = at.Item2;
            }
            Engine.ResumeFor(root);
            return original is GameObject ? (Object)root : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, _activeSelf = src._activeSelf, _blank = src._blank };
            map[src] = go;
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta; dt.pivot = st.pivot;
            map[st] = dt;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                go._components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st._children.ToList())
            {
                if (child._destroyed) continue;
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform._parent = dt;
                dt._children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            IEnumerable<FieldInfo> fields = IsGameScript(from.GetType())
                ? SerializedFields(from.GetType())
                : AllFields(from.GetType());
            foreach (var f in fields) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        // Engine components (Image, Text, Button...) keep all their state in fields of their own.
        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Engine.AnyInstance | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                // Each UnityEvent in the copy starts with no listeners. Unity's Instantiate copies
                // the persistent listeners set in the inspector.
                case UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
                // A field holding a serializable plain class keeps the same instance in the
                // original and the copy. Unity's Instantiate copies such a class by value, so the
                // two objects get separate instances.
                default: return value;
            }
        }
    }
}
