// Stand-in for the Unity engine's player loop (life-cycle messages, coroutines, invokes, scenes, prefabs), driven by the host: plain work so the game's scripts run outside Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static TextWriter Output { get; set; } = Console.Out;
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static List<GUIItem> Drawn { get; private set; } = new List<GUIItem>();

        internal class Invocation { public MonoBehaviour target; public string method; public double due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> doomedList = new List<Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Component> held = new List<Component>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int? pendingScene;
        static bool loading;
        static int serial;
        internal static int tick;

        const double Epsilon = 1e-5;

        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        public static GameObject Prefab(string name, Transform parent = null)
        {
            var go = new GameObject(name, true);
            if (parent != null)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            return go;
        }

        public static bool IsPrefab(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parentT)
                if (t.gameObject.template) return true;
            return false;
        }

        /// <summary>
        /// Each call is one pass with no FixedUpdate. Unity also sends FixedUpdate on its own fixed
        /// timestep.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            tick++;
            Input.BeginFrame();
            Time.Advance(deltaTime);

            foreach (Component c in components.ToArray())
                if (Running(c) && !c.started) { c.started = true; Call(c, "Start"); }
            Each("Update");

            foreach (Coroutine co in coroutines.ToArray())
                if (co.Ready()) Step(co);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (Time.now + Epsilon < inv.due) continue;
                invokes.Remove(inv);
                if (!Gone(inv.target)) Call(inv.target, inv.method);
            }
            Each("LateUpdate");

            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, for the
            // Layout and Repaint events, and again for each input event, so GUI.Button code sees
            // fewer passes in this stub.
            Each("OnGUI");
            Drawn = GUI.items;
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.wait == Coroutine.Wait.EndOfFrame) Step(co);
            coroutines.RemoveAll(co => co.done);

            DestroyDoomed();
            if (pendingScene.HasValue) LoadScene(pendingScene.Value);
            Time.frameCount++;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomedList.Clear();
            held.Clear();
            scenes.Clear();
            pendingScene = null;
            loading = false;
            Time.Reset();
            Input.Reset();
            GUI.BeginFrame();
            Drawn = new List<GUIItem>();
            Screen.Reset();
            QualitySettings.Reset();
            RenderSettings.skybox = null;
        }

        static void Each(string message)
        {
            foreach (Component c in components.ToArray())
                if (Running(c) && c.started) Call(c, message);
        }

        static bool Running(Component c) { return c.onEnabled && !c.destroyed; }

        static bool Gone(Component c) { return c.destroyed || c.owner == null || c.owner.destroyed; }

        internal static void Register(GameObject go)
        {
            go.serial = ++serial;
            objects.Add(go);
        }

        // ---- life cycle ----

        // Awake, then OnEnable, once the component can come to life.
        internal static void Wake(Component c)
        {
            if (c.awoken || Gone(c) || !c.owner.activeInHierarchy || IsPrefab(c.owner)) return;
            if (loading)
            {
                if (!held.Contains(c)) held.Add(c);
                return;
            }
            c.awoken = true;
            Call(c, "Awake");
            Refresh(c);
        }

        // Sends OnEnable or OnDisable when the component's live state changed.
        internal static void Refresh(Component c)
        {
            bool want = c.awoken && !Gone(c) && c.owner.activeInHierarchy && (!(c is Behaviour b) || b.enabledFlag);
            if (want == c.onEnabled) return;
            c.onEnabled = want;
            Call(c, want ? "OnEnable" : "OnDisable");
        }

        internal static void ChangeActivity(GameObject root, Action change)
        {
            List<GameObject> tree = Tree(root);
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy == before[i]) continue;
                foreach (Component c in tree[i].components.ToArray())
                {
                    if (c.awoken) Refresh(c);
                    else Wake(c);
                }
            }
        }

        static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
            return list;
        }

        internal static void Doom(Object obj)
        {
            if (Object.IsNull(obj) || obj.doomed) return;
            obj.doomed = true;
            doomedList.Add(obj);
        }

        static void DestroyDoomed()
        {
            while (doomedList.Count > 0)
            {
                Object[] batch = doomedList.ToArray();
                doomedList.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = Tree(go);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                        c.destroyed = true;
                        components.Remove(c);
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here, whereas Unity logs an error.
                if (c is Transform) return;
                if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.owner?.components.Remove(c);
                components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- scenes ----

        internal static bool RequestScene(int index)
        {
            if (!scenes.ContainsKey(index)) return false;
            pendingScene = index;
            return true;
        }

        static void LoadScene(int index)
        {
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null && !go.keep && !IsPrefab(go)) DestroyNow(go);
            DestroyDoomed();

            loading = true;
            try { scenes[index](); }
            catch (Exception e) { Report(e); }
            finally { loading = false; }

            List<Component> born = held.OrderBy(c => c.owner.serial).ThenBy(c => c.owner.components.IndexOf(c)).ToList();
            held.Clear();
            foreach (Component c in born) Wake(c);
        }

        // ---- coroutines ----

        internal static void Step(Coroutine co)
        {
            co.tick = tick;
            while (true)
            {
                if (Gone(co.owner)) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine other)
                {
                    if (other.done) continue;
                    co.wait = Coroutine.Wait.Other;
                    co.other = other;
                }
                else if (y is WaitForSeconds ws)
                {
                    co.wait = Coroutine.Wait.Seconds;
                    co.resumeAt = Time.now + ws.seconds;
                }
                else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
                else co.wait = Coroutine.Wait.NextFrame;
                return;
            }
        }

        internal static bool CoroutineReady(Coroutine co)
        {
            if (co.done) return false;
            if (Gone(co.owner)) { co.done = true; return false; }
            switch (co.wait)
            {
                case Coroutine.Wait.NextFrame: return co.tick != tick;
                case Coroutine.Wait.Seconds: return co.tick != tick && Time.now + Epsilon >= co.resumeAt;
                case Coroutine.Wait.Other: return co.other.done;
                default: return false;
            }
        }

        // ---- messages by reflection ----

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition) { found = m; break; }
            methods[key] = found;
            return found;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Calls a parameterless message; an IEnumerator result runs as a coroutine of that component.
        internal static void Call(Component target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null) return;
            object result;
            try { result = Invoke(m, target, null); }
            catch (Exception e) { Report(e); return; }
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        internal static void Report(Exception e)
        {
            Output.WriteLine(e.GetType().Name + ": " + e.Message);
            if (e.StackTrace != null) Output.WriteLine(e.StackTrace);
        }
    }
}
