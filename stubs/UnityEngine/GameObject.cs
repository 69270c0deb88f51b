// Stand-in for Unity's GameObject: components, activity, tag and layer (no engine here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfFlag = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.gameObjectRef = this;
            transformRef = t;
            components.Add(t);
            PlayerLoop.Register(this);
        }

        // A bare object for Instantiate, which adds the copied components and registers it itself.
        internal GameObject(string name, bool bare)
        {
            this.name = name;
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfFlag)
                {
                    return false;
                }
                Transform parent = transformRef.parentRef;
                return (object)parent == null || parent.gameObjectRef.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            if (before != activeInHierarchy)
            {
                PlayerLoop.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }

            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each RequireComponent is added here, while Unity also
                // adds the second and third types the attribute names.
                if (!require.m_Type0.IsAbstract && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }

            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(transformRef))
                {
                    return transformRef;
                }
                var replacement = (Transform)Activator.CreateInstance(componentType, true);
                Serialization.FillDefaults(replacement);
                SwapTransform(replacement);
                return replacement;
            }

            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObjectRef = this;
            Serialization.FillDefaults(component);
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.RegisterBehaviour(behaviour);
                PlayerLoop.Refresh(behaviour);
            }
            return component;
        }

        // AddComponent<RectTransform>: the new transform takes the old one's place, parent, children and pose.
        private void SwapTransform(Transform replacement)
        {
            Transform old = transformRef;
            replacement.gameObjectRef = this;
            replacement.localPositionValue = old.localPositionValue;
            replacement.localRotationValue = old.localRotationValue;
            replacement.localScaleValue = old.localScaleValue;
            replacement.parentRef = old.parentRef;
            if ((object)old.parentRef != null)
            {
                List<Transform> siblings = old.parentRef.children;
                siblings[siblings.IndexOf(old)] = replacement;
            }
            replacement.children = old.children;
            foreach (Transform child in replacement.children)
            {
                child.parentRef = replacement;
            }
            old.children = new List<Transform>();
            old.parentRef = null;
            old.destroyed = true;
            components[components.IndexOf(old)] = replacement;
            transformRef = replacement;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T match)
                {
                    return match;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T match)
                {
                    result.Add(match);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        // Depth first, this object first; inactive objects (and so their children) are skipped.
        public T[] GetComponentsInChildren<T>()
        {
            var result = new List<T>();
            if (activeInHierarchy)
            {
                CollectInChildren(this, result);
            }
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, List<T> result)
        {
            foreach (Component component in go.components)
            {
                if (!component.destroyed && component is T match)
                {
                    result.Add(match);
                }
            }
            foreach (Transform child in go.transformRef.children)
            {
                if (!child.destroyed && child.gameObjectRef.activeSelfFlag)
                {
                    CollectInChildren(child.gameObjectRef, result);
                }
            }
        }

        // Calls the named method (public or not, matching the argument count) on every MonoBehaviour
        // here, enabled or not, while the object is active and the behaviour not destroyed or doomed.
        internal void SendToBehaviours(string method, params object[] args)
        {
            if (args == null)
            {
                args = new object[] { null };
            }
            foreach (Component component in components.ToArray())
            {
                if (destroyed || !activeInHierarchy)
                {
                    return;
                }
                if (component is MonoBehaviour behaviour && !behaviour.destroyed && !behaviour.doomed)
                {
                    var m = Messages.Find(behaviour.GetType(), method, args.Length);
                    if (m != null)
                    {
                        PlayerLoop.Call(behaviour, m, args);
                    }
                }
            }
        }
    }
}
