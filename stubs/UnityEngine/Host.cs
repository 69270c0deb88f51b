// Stand-in for Unity's player loop (no engine here): the host registers scenes, feeds input and steps frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        // Build index = registration order; registering a known name again replaces its build.
        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static void Frame()
        {
            PlayerLoop.Frame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.Frame();
            }
        }

        // The set of held keys from now on.
        public static void HoldKeys(params KeyCode[] keys)
        {
            Input.hostKeys.Clear();
            foreach (KeyCode key in keys)
            {
                Input.hostKeys.Add(key);
            }
        }

        // A touch seen by the next frame only.
        public static void AddTouch(int fingerId, TouchPhase phase, Vector2 position)
        {
            Input.pendingTouches.Add(new Touch { fingerId = fingerId, phase = phase, position = position });
        }

        // Input.acceleration.x from now on.
        public static void SetTilt(float x)
        {
            Input.hostTilt = x;
        }

        public static void HoldMouseButton(int button, bool held)
        {
            if (held)
            {
                Input.hostMouseButtons.Add(button);
            }
            else
            {
                Input.hostMouseButtons.Remove(button);
            }
        }

        // Destroys every object at once (no messages), forgets scenes, pending loads and destroys,
        // time, input and physics state. PlayerPrefs stay.
        public static void Reset()
        {
            PlayerLoop.Reset();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Application.targetFrameRate = -1;
            QualitySettings.vSyncCount = 1;
        }
    }

    internal static class PlayerLoop
    {
        private struct PendingDestroy
        {
            public Object target;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        private static readonly object[] noArguments = new object[0];

        // True while a scene's build action runs: nothing wakes until it returns.
        internal static bool building;

        private static double fixedAccumulator;
        private static bool dirty;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void RegisterBehaviour(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        internal static void Frame()
        {
            Time.inFixedStep = false;
            // The frame delta comes from Time.FrameStep scaled by timeScale rather than from
            // elapsed real time as in Unity, so a frame's length never depends on how long the
            // host took between calls.
            Time.frameDeltaTime = Time.FrameStep * Time.timeScale;
            Time.frameTime += Time.frameDeltaTime;
            Input.BeginFrame();

            RunStarts();

            // The frame delta fed to the fixed-step accumulator is capped at a fixed one third of
            // a second; Unity caps it with Time.maximumDeltaTime, which can be set and defaults to
            // about that value. With fixedDeltaTime 0.02 and a 0.5 s frame, only 0.333 s is added,
            // so 16 fixed steps run (0.32 s) and about 0.013 s carries over.
            fixedAccumulator += Math.Min(Time.frameDeltaTime, 1.0 / 3.0);
            float step = Time.fixedDeltaTime;
            while (step > 0f && fixedAccumulator >= step - 1e-7)
            {
                fixedAccumulator -= step;
                Time.fixedTime += step;
                Time.inFixedStep = true;
                try
                {
                    RunPass(set => set.FixedUpdate);
                    Physics.Step(step);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }

            RunPass(set => set.Update);
            RunPass(set => set.LateUpdate);
            Render();
            RunDestroys();
            LoadPendingScene();
            Compact();
        }

        // Start for enabled behaviours on active objects that have not started; those woken by a
        // Start get theirs in the same pass.
        private static void RunStarts()
        {
            for (int round = 0; round < 16; round++)
            {
                bool any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.destroyed || b.started || !b.live || b.doomed)
                    {
                        continue;
                    }
                    b.started = true;
                    any = true;
                    CallIf(b, Messages.For(b.GetType()).Start);
                }
                if (!any)
                {
                    break;
                }
            }
        }

        private static void RunPass(Func<MessageSet, MethodInfo> pick)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.live || !b.started || b.doomed)
                {
                    continue;
                }
                CallIf(b, pick(Messages.For(b.GetType())));
            }
        }

        // OnWillRenderObject for objects with an enabled renderer, then OnRenderImage on the main camera.
        private static void Render()
        {
            var seen = new HashSet<GameObject>();
            foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
            {
                // OnWillRenderObject goes out once per frame to each object with at least one
                // enabled renderer, whatever the cameras; Unity sends it once for each camera that
                // renders the object, and not at all to an object no camera sees.
                if (!renderer.destroyed && renderer.enabled && seen.Add(renderer.gameObject))
                {
                    SendToLive(renderer.gameObject, "OnWillRenderObject", noArguments);
                }
            }
            Camera camera = Camera.main;
            if (camera != null)
            {
                // OnRenderImage gets null for both its source and destination textures, unlike
                // Unity, which passes the camera's render textures; a script that blits between
                // them receives nulls here.
                SendToLive(camera.gameObject, "OnRenderImage", new object[] { null, null });
            }
        }

        private static void SendToLive(GameObject go, string method, object[] args)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour b && !b.destroyed && b.live && b.started && !b.doomed)
                {
                    MethodInfo m = Messages.Find(b.GetType(), method, args.Length);
                    if (m != null)
                    {
                        Call(b, m, args);
                    }
                }
            }
        }

        internal static void CallIf(MonoBehaviour b, MethodInfo m)
        {
            if (m != null)
            {
                Call(b, m, noArguments);
            }
        }

        // A script's exception is logged and the loop goes on, as in Unity.
        internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogScriptException(e);
            }
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's activity and its
        // enabled flag. Does nothing while a scene builds.
        internal static void Refresh(MonoBehaviour b)
        {
            if (building || b.destroyed || b.destroying)
            {
                return;
            }
            GameObject go = b.gameObjectRef;
            if ((object)go == null || go.destroyed || go.destroying)
            {
                return;
            }
            MessageSet set = Messages.For(b.GetType());
            if (!go.activeInHierarchy)
            {
                if (b.live)
                {
                    b.live = false;
                    CallIf(b, set.OnDisable);
                }
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                CallIf(b, set.Awake);
                if (b.destroyed || b.destroying || !go.activeInHierarchy)
                {
                    return;
                }
            }
            bool shouldBeLive = b.enabled && go.activeInHierarchy;
            if (shouldBeLive && !b.live)
            {
                b.live = true;
                CallIf(b, set.OnEnable);
            }
            else if (!shouldBeLive && b.live)
            {
                b.live = false;
                CallIf(b, set.OnDisable);
            }
        }

        internal static void RefreshTree(GameObject root)
        {
            if (building)
            {
                return;
            }
            var tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour b)
                    {
                        Refresh(b);
                    }
                }
            }
        }

        private static void WakeAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour b)
                    {
                        Refresh(b);
                    }
                }
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transformRef.children.ToArray())
            {
                if (!child.destroyed)
                {
                    CollectTree(child.gameObjectRef, list);
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float t)
        {
            if ((object)target == null || target.destroyed)
            {
                return;
            }
            double due = t > 0f ? Time.time + (double)t : double.NegativeInfinity;
            if (t <= 0f && target is MonoBehaviour b)
            {
                b.doomed = true;
            }
            pendingDestroys.Add(new PendingDestroy { target = target, due = due });
        }

        private static void RunDestroys()
        {
            for (int round = 0; round < 16 && pendingDestroys.Count > 0; round++)
            {
                var due = new List<Object>();
                double now = Time.frameTime + 1e-6;
                pendingDestroys.RemoveAll(p =>
                {
                    if (p.due <= now)
                    {
                        due.Add(p.target);
                        return true;
                    }
                    return false;
                });
                if (due.Count == 0)
                {
                    break;
                }
                foreach (Object target in due)
                {
                    DestroyNow(target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if ((object)target == null || target.destroyed || target.destroying)
            {
                return;
            }
            if (target is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            }
            else if (target is Component component)
            {
                DestroyComponent(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        // OnDisable then OnDestroy for the object and everything under it; then all of it is gone.
        private static void DestroyGameObject(GameObject root)
        {
            var tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                go.destroying = true;
            }
            foreach (GameObject go in tree)
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour b && !b.destroyed)
                    {
                        b.destroying = true;
                        if (b.live)
                        {
                            b.live = false;
                            CallIf(b, Messages.For(b.GetType()).OnDisable);
                        }
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour b && !b.destroyed && b.awoken)
                    {
                        CallIf(b, Messages.For(b.GetType()).OnDestroy);
                    }
                }
            }
            Transform rootTransform = root.transformRef;
            if ((object)rootTransform.parentRef != null)
            {
                rootTransform.parentRef.children.Remove(rootTransform);
                rootTransform.parentRef = null;
            }
            foreach (GameObject go in tree)
            {
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                }
                go.destroyed = true;
            }
            dirty = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour b)
            {
                b.destroying = true;
                MessageSet set = Messages.For(b.GetType());
                if (b.live)
                {
                    b.live = false;
                    CallIf(b, set.OnDisable);
                }
                if (b.awoken)
                {
                    CallIf(b, set.OnDestroy);
                }
            }
            if ((object)component.gameObjectRef != null)
            {
                component.gameObjectRef.components.Remove(component);
            }
            component.destroyed = true;
            dirty = true;
        }

        // Scene unload (with OnDisable/OnDestroy) or Host.Reset (without): every object goes.
        private static void DestroyAll(bool messages)
        {
            for (int round = 0; round < 8; round++)
            {
                var roots = new List<GameObject>();
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && (object)go.transformRef.parentRef == null)
                    {
                        roots.Add(go);
                    }
                }
                if (roots.Count == 0)
                {
                    break;
                }
                foreach (GameObject root in roots)
                {
                    if (messages)
                    {
                        DestroyNow(root);
                    }
                    else
                    {
                        var tree = new List<GameObject>();
                        CollectTree(root, tree);
                        foreach (GameObject go in tree)
                        {
                            foreach (Component component in go.components)
                            {
                                component.destroyed = true;
                            }
                            go.destroyed = true;
                        }
                    }
                }
            }
            foreach (GameObject go in objects)
            {
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                }
                go.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            dirty = false;
        }

        private static void LoadPendingScene()
        {
            int index = SceneManager.TakePending();
            if (index < 0)
            {
                return;
            }
            DestroyAll(true);
            Physics.Reset();
            SceneManager.activeIndex = index;
            building = true;
            try
            {
                SceneManager.BuildOf(index)();
            }
            finally
            {
                building = false;
            }
            WakeAll();
        }

        private static void Compact()
        {
            if (!dirty)
            {
                return;
            }
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            dirty = false;
        }

        internal static void Reset()
        {
            building = false;
            DestroyAll(false);
            fixedAccumulator = 0;
        }
    }
}
