// Stand-in for Unity's base Object: names, fake null, Destroy, Instantiate and FindObjectsOfType (no engine here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";

        // Set once the object is really gone (end of frame, DestroyImmediate, scene unload).
        internal bool destroyed;

        // Set while OnDisable/OnDestroy run, so nothing wakes or destroys it twice.
        internal bool destroying;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null;
            bool yNull = (object)y == null;
            if (xNull && yNull)
            {
                return true;
            }
            if (yNull)
            {
                return x.destroyed;
            }
            if (xNull)
            {
                return y.destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            PlayerLoop.ScheduleDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            PlayerLoop.DestroyNow(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, true, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        // Components (or GameObjects) on objects active in the hierarchy, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in PlayerLoop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T self)
                {
                    result.Add(self);
                }
                foreach (Component component in go.components)
                {
                    if (!component.destroyed && component is T match)
                    {
                        result.Add(match);
                    }
                }
            }
            return result.ToArray();
        }
    }

    // Instantiate: copies a GameObject hierarchy with its components. Each component is copied
    // shallowly; then fields pointing into the copied hierarchy are pointed at the copies, and
    // arrays, lists, sets, dictionaries and [Serializable] class instances get copies of their own.
    internal static class Cloner
    {
        private const int MaxDepth = 8;

        private static readonly MethodInfo memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                return CloneHierarchy(go, placed, position, rotation, null);
            }
            if (original is Component component)
            {
                Object copy = null;
                CloneHierarchy(component.gameObject, placed, position, rotation, map =>
                {
                    map.TryGetValue(component, out copy);
                });
                return copy;
            }
            var map0 = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            // Objects that are neither GameObjects nor components get a reflection copy of their
            // fields in this stub, while Unity builds the copy through its serializer.
            Object clone = original.ShallowCopy();
            clone.destroyed = false;
            clone.destroying = false;
            CopyFields(clone, clone.GetType(), map0, 0);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static GameObject CloneHierarchy(GameObject root, bool placed, Vector3 position, Quaternion rotation,
            Action<Dictionary<Object, Object>> seeMap)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var originals = new List<GameObject>();
            Collect(root, originals);

            var copies = new List<GameObject>();
            foreach (GameObject original in originals)
            {
                var copy = new GameObject(original.name, true);
                copy.tag = original.tag;
                copy.layer = original.layer;
                copy.isStatic = original.isStatic;
                copy.activeSelfFlag = original.activeSelfFlag;
                map[original] = copy;
                copies.Add(copy);
                foreach (Component component in original.components)
                {
                    if (component.destroyed)
                    {
                        continue;
                    }
                    // Each component copy starts with every instance field of the original,
                    // private and non-serialized ones included, unlike Unity, which copies only
                    // serialized fields and leaves the rest as a freshly created instance would
                    // have them.
                    Component c = (Component)component.ShallowCopy();
                    c.destroyed = false;
                    c.destroying = false;
                    c.gameObjectRef = copy;
                    if (c is MonoBehaviour mb)
                    {
                        mb.awoken = false;
                        mb.started = false;
                        mb.live = false;
                        mb.doomed = false;
                    }
                    if (c is Transform t)
                    {
                        t.parentRef = null;
                        t.children = new List<Transform>();
                        copy.transformRef = t;
                    }
                    copy.components.Add(c);
                    map[component] = c;
                }
            }

            // Rebuild the parent/child links among the copies.
            foreach (GameObject original in originals)
            {
                Transform ot = original.transformRef;
                Transform ct = (Transform)map[ot];
                foreach (Transform child in ot.children)
                {
                    if (child.destroyed || !map.ContainsKey(child))
                    {
                        continue;
                    }
                    Transform cc = (Transform)map[child];
                    cc.parentRef = ct;
                    ct.children.Add(cc);
                }
            }

            foreach (GameObject copy in copies)
            {
                foreach (Component c in copy.components)
                {
                    CopyFields(c, c.GetType(), map, 0);
                }
            }

            var rootCopy = (GameObject)map[root];
            rootCopy.name = root.name + "(Clone)";
            Transform rt = rootCopy.transformRef;
            if (placed)
            {
                rt.localPositionValue = position;
                rt.localRotationValue = Transform.Normalize(rotation);
            }
            else
            {
                rt.localPositionValue = root.transformRef.position;
                rt.localRotationValue = root.transformRef.rotation;
            }

            foreach (GameObject copy in copies)
            {
                PlayerLoop.Register(copy);
                foreach (Component c in copy.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        PlayerLoop.RegisterBehaviour(mb);
                    }
                }
            }
            seeMap?.Invoke(map);
            PlayerLoop.RefreshTree(rootCopy);
            return rootCopy;
        }

        private static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transformRef.children)
            {
                if (!child.destroyed)
                {
                    Collect(child.gameObject, list);
                }
            }
        }

        // Core bookkeeping fields (Object, Component, Behaviour, MonoBehaviour, Transform) are handled
        // above; every other instance field of the type chain is copied by CopyValue.
        private static void CopyFields(object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in FieldsOf(type))
            {
                object value = field.GetValue(target);
                if (value == null)
                {
                    continue;
                }
                object copy = CopyValue(value, map, depth);
                if (!ReferenceEquals(copy, value))
                {
                    field.SetValue(target, copy);
                }
            }
        }

        private static FieldInfo[] FieldsOf(Type type)
        {
            lock (fieldCache)
            {
                FieldInfo[] fields;
                if (fieldCache.TryGetValue(type, out fields))
                {
                    return fields;
                }
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                        || t == typeof(MonoBehaviour) || t == typeof(Transform))
                    {
                        continue;
                    }
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                        | BindingFlags.DeclaredOnly))
                    {
                        // Primitive, enum and string fields are left out of the list because the
                        // shallow copy already holds their values and CopyValue would hand them
                        // back unchanged.
                        if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                fieldCache[type] = fields;
                return fields;
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object obj)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return value;
            }
            if (value is Array array)
            {
                if (type.GetArrayRank() != 1)
                {
                    return array.Clone();
                }
                Type element = type.GetElementType();
                if (element.IsValueType || element == typeof(string))
                {
                    return array.Clone();
                }
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                Type[] args = type.GetGenericArguments();
                if (definition == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in (IList)value)
                    {
                        list.Add(CopyValue(item, map, depth + 1));
                    }
                    return list;
                }
                if (definition == typeof(Dictionary<,>))
                {
                    // Dictionaries and sets get a new container holding the same keys and items,
                    // not copies of them, in this stub, while Unity's serializer does not copy
                    // dictionaries or sets at all and leaves them as a new instance would have
                    // them.
                    ConstructorInfo ctor = type.GetConstructor(new[] { typeof(IDictionary<,>).MakeGenericType(args) });
                    return ctor != null ? ctor.Invoke(new[] { value }) : value;
                }
                if (definition == typeof(HashSet<>))
                {
                    ConstructorInfo ctor = type.GetConstructor(new[] { typeof(IEnumerable<>).MakeGenericType(args) });
                    return ctor != null ? ctor.Invoke(new[] { value }) : value;
                }
                return value;
            }
            if (Serialization.IsSerializableClass(type))
            {
                object copy = memberwiseClone.Invoke(value, null);
                CopyFields(copy, type, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
