// Stand-in for the Unity engine: the player loop and the host's side of it. The host registers scene
// builders, makes prefabs, sets the input device and runs frames; the engine calls the scripts' Awake,
// Start, Update, coroutines, Invokes, physics callbacks, SyncVar hooks and OnDestroy as Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        internal static long frame;

        /// <summary>Set by the host before the first frame: the -nographics (batch mode) start.</summary>
        public static bool Nographics;
        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool QuitRequested;
        /// <summary>Every exception a script threw in a callback, as Unity's console would list them.</summary>
        public static readonly List<string> Errors = new List<string>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float repeat;
        }

        /// <summary>The objects of the loaded scenes (not prefabs), in the order they were made.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.m_Destroyed) yield return go;
            }
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Makes a scene object and its children an asset: out of the scene, copied by Instantiate.</summary>
        public static void MakePrefab(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go))
            {
                g.m_Asset = true;
                objects.Remove(g);
                foreach (Component c in g.m_Components) Forget(c);
            }
            go.transform.SetParent(null, true);
        }

        /// <summary>Forgets every object, scene, timer and network state: a fresh start of the program.</summary>
        public static void Reset()
        {
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            scenes.Clear(); Errors.Clear();
            pendingScene = null; frame = 0; QuitRequested = false; Nographics = false;
            Time.Reset(); Input.Reset(); LayerMask.Reset(); Physics2D.Reset(); AudioListener.volume = 1f;
            UnityEngine.Networking.NetworkManager.ResetNetwork();
            UnityEngine.SceneManagement.SceneManager.activeName = null;
        }

        /// <summary>The host's keyboard and mouse: Unity's key names ("w", "left shift", "mouse 0", ...).</summary>
        public static void SetKey(string key, bool down) => Input.Set(key, down);
        public static void Scroll(float amount) => Input.Scroll(amount);
        public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        /// <summary>The project's layer names, as Unity's tag manager holds them.</summary>
        public static void DefineLayer(int layer, string name) => LayerMask.Define(layer, name);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// A frame in this stub calls no FixedUpdate or LateUpdate, which Unity does call, and
        /// every frame advances time by exactly FrameTime, where Unity's frame time varies.
        /// </summary>
        public static void Frame()
        {
            if (pendingScene != null) LoadPendingScene();
            // Awake waits for the start of the next frame in this stub, while Unity calls it
            // inside Instantiate or the scene load, so a script reading a fresh object's Awake-set
            // fields right after Instantiate finds them unset here.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Awoken && Alive(mb))
                {
                    mb.m_Awoken = true;
                    Callback(mb, "Awake");
                }
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Started && mb.enabled && Alive(mb))
                {
                    mb.m_Started = true;
                    Callback(mb, "Start");
                }
            // Physics advances once per frame by 1/60 s here, while Unity steps it at
            // Time.fixedDeltaTime (0.02 s by default), zero or more times per frame.
            Physics2D.Step(FrameTime);
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Started && mb.enabled && Alive(mb))
                    Callback(mb, "Update");
            Animator.Step(components, FrameTime);
            RunCoroutines();
            RunInvokes();
            UnityEngine.Networking.NetworkBehaviour.RunHooks(components);
            DestroyPending();
            Input.EndFrame();
            frame++;
            Time.Advance(FrameTime);
        }

        static bool Alive(Component c) => !c.m_Destroyed && c.gameObject.activeInHierarchy;

        internal static void AddObject(GameObject go) => objects.Add(go);

        internal static void AddComponent(Component c)
        {
            components.Add(c);
            if (c is Collider2D col) Physics2D.all.Add(col);
            if (c is UnityEngine.Networking.NetworkBehaviour nb) nb.SeeSyncVars();
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.m_Children.ToArray())
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
        }

        // ---------------- calls into the scripts ----------------

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            methods[(type, name)] = found;
            return found;
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Report(Exception e, string where)
        {
            string text = e.GetType().Name + ": " + e.Message + " (" + where + ")\n" + e.StackTrace;
            Errors.Add(text);
            Console.WriteLine(text);
        }

        static void Callback(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                Call(m, mb, null);
            }
            catch (Exception e)
            {
                Report(e, mb.GetType().Name + "." + name);
            }
        }

        /// <summary>Calls the named method, public or not, on every script of the object, enabled or not.
        /// A message from the engine itself (physics, animation) reports what a script throws and goes
        /// on; SendMessage lets it reach its caller. Tells whether any script had the method.</summary>
        internal static bool Deliver(GameObject go, string name, object arg, bool fromEngine)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), name);
                if (m == null) continue;
                received = true;
                try
                {
                    Call(m, c, m.GetParameters().Length == 0 ? null : new[] { arg });
                }
                catch (Exception e) when (fromEngine)
                {
                    Report(e, c.GetType().Name + "." + name);
                }
            }
            return received;
        }

        // ---------------- coroutines and Invoke ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.m_Routine.MoveNext())
                {
                    c.m_Done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.m_Done = true;
                Report(e, c.m_Owner.GetType().Name + " coroutine");
                return;
            }
            c.m_ResumeFrame = frame + 1;
            // Only WaitForSeconds delays a coroutine in this stub; any other yielded value, a
            // nested IEnumerator or Coroutine included, resumes it next frame, where Unity waits
            // for the nested coroutine to finish.
            c.m_ResumeAt = c.m_Routine.Current is WaitForSeconds w ? Time.timeAsDouble + w.m_Seconds : 0;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines)
                if (c.m_Owner == (object)owner && c.m_Name == name) c.m_Done = true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (frame >= c.m_ResumeFrame && Time.timeAsDouble >= c.m_ResumeAt - 1e-9) Step(c);
            }
            coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat) =>
            invokes.Add(new Invocation { owner = owner, method = name, at = Time.timeAsDouble + time, repeat = repeat });

        internal static void CancelInvokes(MonoBehaviour owner, string name) =>
            invokes.RemoveAll(i => i.owner == (object)owner && i.method == name);

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.m_Destroyed) { invokes.Remove(i); continue; }
                if (Time.timeAsDouble < i.at - 1e-9) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                Callback(i.owner, i.method);
            }
        }

        // ---------------- destruction and scenes ----------------

        internal static void MarkDestroyed(Object obj)
        {
            if (obj is GameObject go) go.m_PendingDestroy = true;
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    if (obj.m_Destroyed) continue;
                    if (obj is GameObject go) DestroyNow(go);
                    else if (obj is Component c)
                    {
                        if (c is MonoBehaviour mb && mb.m_Awoken) Callback(mb, "OnDestroy");
                        c.m_Destroyed = true;
                        c.gameObject.m_Components.Remove(c);
                        Forget(c);
                    }
                }
            }
        }

        static void DestroyNow(GameObject root)
        {
            var all = new List<GameObject>(Hierarchy(root));
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Callback(mb, "OnDestroy");
            root.transform.m_Parent?.m_Children.Remove(root.transform);
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    Forget(c);
                }
                objects.Remove(g);
            }
        }

        static void Forget(Component c)
        {
            components.Remove(c);
            if (c is Collider2D col) Physics2D.all.Remove(col);
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_Keep) DestroyNow(go);
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Time.timeSinceLevelLoad = 0;
            UnityEngine.SceneManagement.SceneManager.activeName = name;
            build();
            UnityEngine.Networking.NetworkManager.SceneLoaded();
        }

        // ---------------- Instantiate ----------------

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.m_Name = src.m_Name + "(Clone)";
            // With a parent given, this stub ignores position and rotation and the copy keeps its
            // local placement under the parent, while Unity's Instantiate with position, rotation
            // and parent places it at that world pose.
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                copy.transform.localPosition = position ?? src.transform.position;
                copy.transform.localRotation = rotation ?? src.transform.rotation;
            }
            foreach (GameObject g in Hierarchy(copy))
            {
                AddObject(g);
                foreach (Component c in g.m_Components) AddComponent(c);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.m_Name, false) { tag = src.tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf };
            map[src] = copy;
            map[src.transform] = copy.transform;
            copy.transform.localPosition = src.transform.localPosition;
            copy.transform.localRotation = src.transform.localRotation;
            copy.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AddInternal(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        static bool EngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (EngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                // A script's other references (lists of its own, delegates, trees) are not serialized:
                // the copy keeps what its constructor made.
                object value = f.GetValue(from);
                // A field holding an instance of a [Serializable] class is skipped by this test,
                // while Unity's Instantiate copies it into the clone.
                if (value == null || value is string || value is Object || value is IList || f.FieldType.IsValueType || EngineType(f.DeclaringType))
                    f.SetValue(to, Remap(value, map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) n.Add(Remap(item, map));
                return n;
            }
            return value;
        }

        /// <summary>Unity never leaves a serialized string, array or list of a script null.</summary>
        internal static void SerializedDefaults(Component c)
        {
            if (EngineType(c.GetType())) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (EngineType(f.DeclaringType) || f.GetValue(c) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }
    }
}
