// Stand-in for Unity's Component, Behaviour, MonoBehaviour and ScriptableObject (no engine here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
        }

        public Transform transform
        {
            get { return (object)gameObjectRef == null ? null : gameObjectRef.transformRef; }
        }

        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        internal override string GetName()
        {
            return (object)gameObjectRef == null ? base.GetName() : gameObjectRef.name;
        }

        internal override void SetName(string value)
        {
            if ((object)gameObjectRef == null)
            {
                base.SetName(value);
            }
            else
            {
                gameObjectRef.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return gameObjectRef.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObjectRef.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectRef.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectRef.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour behaviour)
                {
                    PlayerLoop.Refresh(behaviour);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake has run. live: OnEnable has run and OnDisable not since. started: Start has run.
        // doomed: passed to Destroy with no delay, so it gets no more messages before it goes.
        internal bool awoken;
        internal bool live;
        internal bool started;
        internal bool doomed;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            // Unity's CreateInstance also sends Awake and OnEnable to the new ScriptableObject,
            // but this stub only creates it and fills its serialized defaults, so neither message
            // runs.
            Serialization.FillDefaults(instance);
            return instance;
        }
    }

    // The messages of each MonoBehaviour type, found by name (public or not, on the type or its
    // bases) once and kept.
    internal sealed class MessageSet
    {
        public MethodInfo Awake;
        public MethodInfo OnEnable;
        public MethodInfo Start;
        public MethodInfo FixedUpdate;
        public MethodInfo Update;
        public MethodInfo LateUpdate;
        public MethodInfo OnDisable;
        public MethodInfo OnDestroy;
    }

    internal static class Messages
    {
        private static readonly Dictionary<Type, MessageSet> sets = new Dictionary<Type, MessageSet>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MessageSet For(Type type)
        {
            MessageSet set;
            if (!sets.TryGetValue(type, out set))
            {
                set = new MessageSet
                {
                    Awake = Find(type, "Awake", 0),
                    OnEnable = Find(type, "OnEnable", 0),
                    Start = Find(type, "Start", 0),
                    FixedUpdate = Find(type, "FixedUpdate", 0),
                    Update = Find(type, "Update", 0),
                    LateUpdate = Find(type, "LateUpdate", 0),
                    OnDisable = Find(type, "OnDisable", 0),
                    OnDestroy = Find(type, "OnDestroy", 0)
                };
                sets[type] = set;
            }
            return set;
        }

        internal static MethodInfo Find(Type type, string name, int argumentCount)
        {
            var key = (type, name, argumentCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters
                        && m.GetParameters().Length == argumentCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }
    }
}
