// Stand-in for the Unity engine (not rebuilt): the player loop that the host and the tests drive.
// It sends the script messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy,
// OnApplicationPause, OnApplicationQuit), steps coroutines, runs deferred destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int creatingAssets, loading, frame, errors;
        internal static bool escape, quit;
        static bool atEndOfFrame;
        internal static Func<string, bool> sceneBuilder;
        static AsyncOperation pendingLoad;
        static string pendingScene;
        internal static string sceneName;

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go, false);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            PlayerPrefs.prefs.Clear();
            Time.time = 0;
            frame = errors = 0;
            escape = quit = false;
            pendingLoad = null;
            AudioListener.volume = 1;
        }

        internal static void LogError(string message)
        {
            errors++;
            Console.Error.WriteLine("error: " + message);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent_ == null && !o.destroyed).ToList())
                foreach (GameObject go in Tree(root)) yield return go;
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject go in Tree(child.gameObject)) yield return go;
        }

        // Awake on first activation, OnEnable/OnDisable on every change of activeInHierarchy.
        internal static void Refresh(GameObject go)
        {
            if (loading > 0 || go.asset || go.destroyed) return;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            if (!go.activeInHierarchy) Stop(c => c.owner.go == go);
            foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (loading > 0 || mb.go.asset || mb.destroyed) return;
            if (!mb.awoken && mb.go.activeInHierarchy)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool live = mb.go.activeInHierarchy && mb.enabled && !mb.destroyed;
            if (live == mb.live) return;
            mb.live = live;
            Send(mb, live ? "OnEnable" : "OnDisable");
        }

        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = Find(mb.GetType(), message, args.Length);
            if (method == null) return null;
            try
            {
                object result = method.Invoke(mb, args);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                LogError(e.InnerException + " (in " + mb.GetType().Name + "." + message + ")");
                return null;
            }
        }

        static MethodInfo Find(Type type, string name, int parameters)
        {
            if (!messages.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                messages[(type, name)] = found;
            }
            return found;
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.live) Send(mb, message, args);
        }

        internal static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.live && mb.started) Send(mb, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.yieldFrame < frame && (c.waitingFor == null || c.waitingFor is WaitForSeconds && Time.time >= c.resumeAt))
                    Step(c);
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.live && mb.started) Send(mb, "LateUpdate");
            atEndOfFrame = true;
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.waitingFor is WaitForEndOfFrame && (c.yieldFrame < frame || !c.yieldedAtEnd))
                    Step(c);
            atEndOfFrame = false;
            foreach (Object o in toDestroy.ToList()) DestroyNow(o, true);
            toDestroy.Clear();
            escape = false;
            AdvanceLoad();
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogError(e + " (in a coroutine of " + c.owner.GetType().Name + ")");
                more = false;
            }
            if (c.done) return;
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            c.yieldFrame = frame;
            c.yieldedAtEnd = atEndOfFrame;
            c.waitingFor = y is Coroutine inner && inner.done ? null : y is YieldInstruction ? y : null;
            if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (Coroutine waiter in coroutines.ToList())
                if (!waiter.done && waiter.waitingFor == c) Step(waiter);
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.Where(c => which(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj, bool messages)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (messages && go.active)
                {
                    go.active = false;
                    Refresh(go);
                }
                foreach (GameObject g in Tree(go).ToList())
                {
                    foreach (Component c in g.components.ToList())
                    {
                        if (messages && c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParentRaw(null);
                Stop(c => c.owner.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour mb)
                {
                    mb.enabled = false;
                    if (mb.awoken) Send(mb, "OnDestroy");
                    Stop(c => c.owner == mb);
                    behaviours.Remove(mb);
                }
                component.destroyed = true;
                component.go.components.Remove(component);
            }
            else obj.destroyed = true;
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            pendingScene = name;
            return pendingLoad = new AsyncOperation();
        }

        // Loads that scene now: the old scene's objects go, then every Awake and OnEnable of the
        // new one runs before any Start.
        internal static void LoadScene(string name)
        {
            // Unlike Unity's SceneManager.LoadScene, which finishes the switch on the next frame,
            // this stub destroys the old roots and builds the new scene inside this call, so the
            // new scene's objects exist as soon as it returns.
            foreach (GameObject go in objects.Where(o => o.transform.parent_ == null).ToList()) DestroyNow(go, true);
            loading++;
            try
            {
                if (!sceneBuilder(name)) LogError("Scene '" + name + "' couldn't be loaded");
            }
            finally
            {
                loading--;
            }
            sceneName = name;
            foreach (GameObject go in objects.Where(o => o.transform.parent_ == null).ToList()) Refresh(go);
        }

        static void AdvanceLoad()
        {
            if (pendingLoad == null) return;
            // Unity's progress follows the real load; here it rises by a fixed 0.3 per Frame call
            // and is capped at 0.9, and the first Frame that finds it at 0.9 loads the scene and
            // marks the operation done.
            if (pendingLoad.progress < 0.9f)
            {
                pendingLoad.progress = Math.Min(0.9f, pendingLoad.progress + 0.3f);
                return;
            }
            AsyncOperation op = pendingLoad;
            pendingLoad = null;
            LoadScene(pendingScene);
            op.progress = 1;
            op.isDone = true;
        }
    }
}
