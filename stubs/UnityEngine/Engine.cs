// Stand-in for Unity's player loop: life cycle, frames, coroutines, Invoke, Destroy, Instantiate and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly List<Task> requests = new List<Task>();
        internal static int suspend;
        static bool endOfFrame;

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> Objects() { return objects.Where(g => !g.destroyed && !g.inPrefab).ToList(); }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.Where(c => !c.destroyed)).ToList();
        }

        static List<Behaviour> LiveBehaviours()
        {
            return Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.onEnabled && !b.destroyed).ToList();
        }

        internal static GameObject FindPath(string path, bool includeInactive)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject g in Objects().Where(g => g.name == parts[0] && (includeInactive || g.activeInHierarchy)).OrderBy(g => g.transform.parentValue == null ? 0 : 1))
            {
                if (parts.Length == 1) return g;
                Transform t = g.transform.Find(parts[1]);
                if (t != null && (includeInactive || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            return null;
        }

        // Brings every behaviour under go to the state its activity asks for: Awake once, then OnEnable/OnDisable.
        internal static void Sync(GameObject go)
        {
            if (suspend > 0 || go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.destroyed) continue;
                if (active && go.activeInHierarchy)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake", null, out _);
                    }
                    if (b.enabled && !b.onEnabled && !b.destroyed && go.activeInHierarchy)
                    {
                        b.onEnabled = true;
                        Call(b, "OnEnable", null, out _);
                    }
                    else if (!b.enabled && b.onEnabled)
                    {
                        b.onEnabled = false;
                        Call(b, "OnDisable", null, out _);
                    }
                }
                else
                {
                    if (b.onEnabled)
                    {
                        b.onEnabled = false;
                        Call(b, "OnDisable", null, out _);
                    }
                    if (b is MonoBehaviour) StopAll((MonoBehaviour)b);
                }
            }
            foreach (Transform child in go.transform.children.ToList()) Sync(child.gameObject);
        }

        internal static void SyncAll()
        {
            foreach (GameObject g in Objects().Where(g => g.transform.parentValue == null)) Sync(g);
        }

        // Runs a scene builder: Unity wires a scene before it wakes it.
        internal static void Build(Action builder)
        {
            suspend++;
            try { builder(); }
            finally { suspend--; }
            SyncAll();
        }

        internal static void Unload()
        {
            foreach (GameObject g in objects.Where(g => !g.destroyed && g.transform.parentValue == null && !g.keep && !g.prefab).ToList())
                DestroyNow(g);
        }

        internal static void Clear()
        {
            foreach (GameObject g in objects.Where(g => !g.destroyed && g.transform.parentValue == null).ToList()) DestroyNow(g);
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            invokes.Clear();
            requests.Clear();
        }

        // ---- messages
        internal static object Call(object target, string name, object arg, out bool found)
        {
            found = false;
            MethodInfo m = Method(target.GetType(), name, arg);
            if (m == null) return null;
            found = true;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            if (type.IsEnum) return Enum.Parse(type, arg.ToString());
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        static MethodInfo Method(Type type, string name, object arg)
        {
            string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().Name);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && best == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && best == null) best = m;
                    if (n == 1 && arg != null) { best = m; break; }
                    if (n == 1 && (m.GetParameters()[0].IsOptional || !m.GetParameters()[0].ParameterType.IsValueType) && best == null) best = m;
                }
            }
            methods[key] = best;
            return best;
        }

        // SendMessage: every behaviour of the object; a handler that returns IEnumerator runs as a coroutine.
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool received = false;
            if (!go.activeInHierarchy) return false;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.destroyed) continue;
                object r = Call(b, name, arg, out bool found);
                received |= found;
                if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, null);
            }
            return received;
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = name };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void StopAll(MonoBehaviour b)
        {
            foreach (Coroutine c in b.coroutines) c.stopped = true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.stopped)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.stopped = true;
                    break;
                }
                if (c.stopped) break;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) break;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                c.waitInEnd = endOfFrame;
                if (y is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
            Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.stopped = true;
            c.owner.coroutines.Remove(c);
            routines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame && (Time.frameCount > c.waitFrame || !c.waitInEnd);
            if (endOfFrame || Time.frameCount <= c.waitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.waitUntil - 1e-4f;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in routines.ToList())
            {
                if (c.stopped) { Finish(c); continue; }
                if (c.owner.destroyed) { Finish(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        // ---- Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.at - 1e-4f) continue;
                invokes.Remove(i);
                Call(i.owner, i.method, null, out _);
            }
        }

        // ---- Destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var d in doomed.ToList())
            {
                if (Time.time < d.Value - 1e-4f) continue;
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
        }

        /// <summary>
        /// Destroying a Transform destroys its whole object here, where Unity refuses and logs an
        /// error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                DestroyTree(go);
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
            }
            else if (obj is Transform) DestroyNow(((Transform)obj).gameObject);
            else if (obj is Component)
            {
                Component c = (Component)obj;
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && !b.destroyed)
            {
                if (b.onEnabled)
                {
                    b.onEnabled = false;
                    Call(b, "OnDisable", null, out _);
                }
                if (b.awoken) Call(b, "OnDestroy", null, out _);
                if (b is MonoBehaviour) StopAll((MonoBehaviour)b);
            }
            c.destroyed = true;
        }

        // ---- Instantiate: copies the object, its children and components; references inside point at the copies.
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject copy = (GameObject)Clone(c.gameObject, parent, position, rotation);
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            if (!(original is GameObject))
            {
                Object o = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, o, new Dictionary<object, object>());
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject src = (GameObject)original;
            var map = new Dictionary<object, object>();
            suspend++;
            GameObject root;
            try
            {
                root = CloneTree(src, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                root.name = src.name + "(Clone)";
                root.prefab = false;
                root.keep = false;
                if (parent != null) root.transform.SetParent(parent, false);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally { suspend--; }
            Sync(root);
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(src.name);
            map[src] = copy;
            map[src.transform] = copy.transform;
            copy.activeSelfValue = src.activeSelfValue;
            copy.tag = src.tag;
            Transform t = copy.transform, s = src.transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (s is RectTransform)
            {
                ((RectTransform)t).sizeDelta = ((RectTransform)s).sizeDelta;
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.attach(copy);
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in s.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentValue = t;
                t.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            bool engineType = src.GetType().Assembly == typeof(Engine).Assembly;
            for (Type type = src.GetType(); type != null && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (type == typeof(Behaviour) && f.Name.Contains("_enabled")) serialized = true;
                    else if (type == typeof(Behaviour) || type == typeof(MonoBehaviour)) continue;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) { if (!engineType || f.IsInitOnly) continue; }
                    if (!serialized && !engineType) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is Array)
            {
                Array a = (Array)v, copy = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) list.Add(Remap(o, map));
                return list;
            }
            // Serializable classes are copied field by field. This includes Dictionary, which
            // Unity does not serialize and so does not copy.
            if (!t.IsValueType && t.IsSerializable && !(v is Delegate))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(v), map));
                return copy;
            }
            // Instances of other classes stay shared with the original, where Unity leaves such
            // fields at the copy's own initial value.
            return v;
        }

        // ---- the frame
        internal static void Step()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.frame;
            WaitForRequests();
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.started || !b.onEnabled || b.destroyed) continue;
                b.started = true;
                object r = Call(b, "Start", null, out _);
                if (r is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)r, null);
            }
            foreach (Behaviour b in LiveBehaviours()) if (b.started && b.onEnabled && !b.destroyed) Call(b, "Update", null, out _);
            RunInvokes();
            RunCoroutines();
            foreach (Behaviour b in LiveBehaviours()) if (b.started && b.onEnabled && !b.destroyed) Call(b, "LateUpdate", null, out _);
            SceneManager.Process();
            endOfFrame = true;
            try { RunCoroutines(); }
            finally { endOfFrame = false; }
            RunDestroys();
        }

        // Frames keep pace with the clock while a web request is in flight, as on a device.
        static void WaitForRequests()
        {
            requests.RemoveAll(t => t.IsCompleted);
            if (requests.Count > 0) Task.WaitAny(requests.ToArray(), (int)(Time.frame * 1000));
        }
    }
}
