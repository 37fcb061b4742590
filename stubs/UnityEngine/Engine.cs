// A plain stand-in for the Unity engine (not the engine): the lifecycle, Instantiate/Destroy and the host driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.AI;

namespace UnityEngine
{
    /// <summary>The host's handle on the stand-in: scenes, frames, prefabs, contacts, reset.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static bool inScene;
        static int suspended;

        /// <summary>The baked navmesh: the box (x and z) NavMeshAgents walk in; null, everywhere.</summary>
        public static Bounds? WalkableArea;

        /// <summary>Exceptions thrown inside callbacks (also logged); they are not propagated.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        #region Host driver

        /// <summary>Objects and components created until EndScene are not Awoken yet.</summary>
        public static void BeginScene() => inScene = true;

        /// <summary>Awake then OnEnable per component, in creation order, for every active object (scene load).</summary>
        public static void EndScene()
        {
            inScene = false;
            foreach (var c in components.ToArray()) Wake(c);
        }

        /// <summary>An asset: never live (never Awake/Update, not found by tag); Instantiate clones it live.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name) { asset = true };

        /// <summary>One frame: Starts, fixed steps (FixedUpdate + bodies), Update, agents, LateUpdate, clip events, Destroys.</summary>
        public static void Step(float dt = 0.02f, int fixedSteps = 1)
        {
            Time.frameCount++;
            RunStarts();
            // The number of fixed steps per frame is whatever the caller passes, whatever dt is;
            // Unity works out how many fixed steps to run from the elapsed time.
            for (int i = 0; i < fixedSteps; i++)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                var solids = Physics.Solids();
                foreach (var c in components.ToArray())
                    if (c is Rigidbody rb && Live(rb)) rb.Move(Time.fixedDeltaTime, solids);
            }
            Time.deltaTime = dt;
            RunStarts();
            Broadcast("Update");
            foreach (var c in components.ToArray())
                if (c is NavMeshAgent a && Live(a) && a.enabled) a.Move(dt);
            Broadcast("LateUpdate");
            // Clip events go out here, after LateUpdate; in Unity, animation events fire during
            // the animation update, which comes before LateUpdate.
            foreach (var c in components.ToArray())
                if (c is Animator an && Live(an)) an.SendDue();
            FlushDestroys();
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run) and clears every engine static; a relaunch keeps
        /// what a phone keeps between launches: PlayerPrefs and the remote values already received.</summary>
        public static void Reset(bool relaunch = false)
        {
            inScene = false;
            suspended = 0;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            if (!relaunch) PlayerPrefs.DeleteAll();
            RemoteSettings.Clear(relaunch);
            Physics.Clear();
            WalkableArea = null;
            CnControls.CnInputManager.Clear();
            Debug.Logs.Clear();
            Time.Clear();
            Random.Clear();
            Exceptions.Clear();
            Advertisements.Advertisement.Clear();
            UnityEngine.Analytics.Analytics.Clear();
            Application.isEditor = false;
            Input.mousePosition = Vector3.zero;
            Screen.width = 1920;
            Screen.height = 1080;
        }

        #endregion

        #region Contacts (the host delivers them)

        /// <summary>OnTriggerEnter(other collider) to both sides.</summary>
        public static void SendTrigger(GameObject a, GameObject b)
        {
            var ca = a.GetComponent<Collider>();
            var cb = b.GetComponent<Collider>();
            Physical(() => { a.SendMessage("OnTriggerEnter", cb); b.SendMessage("OnTriggerEnter", ca); });
        }
        public static void SendCollisionEnter(GameObject a, GameObject b) => SendCollision(a, b, "OnCollisionEnter");
        public static void SendCollisionStay(GameObject a, GameObject b) => SendCollision(a, b, "OnCollisionStay");
        static void SendCollision(GameObject a, GameObject b, string message)
        {
            var ca = a.GetComponent<Collider>();
            var cb = b.GetComponent<Collider>();
            if (Physics.GetIgnoreCollision(ca, cb)) return;
            Physical(() => { a.SendMessage(message, new Collision(cb)); b.SendMessage(message, new Collision(ca)); });
        }
        /// <summary>ps's scripts get OnParticleCollision(hit); hit's scripts get OnParticleCollision(ps.gameObject).</summary>
        public static void SendParticleHit(ParticleSystem ps, GameObject hit)
            => Physical(() => { ps.gameObject.SendMessage("OnParticleCollision", hit); hit.SendMessage("OnParticleCollision", ps.gameObject); });

        /// <summary>Physics messages see Time.deltaTime == fixedDeltaTime.</summary>
        static void Physical(Action send)
        {
            float dt = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            send();
            Time.deltaTime = dt;
        }

        #endregion

        #region Lifecycle

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.comps.Add(c);
            components.Add(c);
        }

        static bool Live(Component c) => !c.destroyed && c.go.activeInHierarchy;
        static bool Ready(Component c) => Live(c) && (!(c is Behaviour b) || b.enabled);

        /// <summary>Awake once (at first activation), then OnEnable if enabled and not yet enabled.</summary>
        static void Wake(Component c)
        {
            if (!Live(c)) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.enabledCalled && Live(c)) { c.enabledCalled = true; Call(c, "OnEnable"); }
        }

        static void Hierarchy(GameObject g, List<Component> into)
        {
            into.AddRange(g.comps);
            foreach (var t in g.transform.children) Hierarchy(t.gameObject, into);
        }

        internal static void Activate(GameObject g)
        {
            if (inScene || suspended > 0) return;
            var list = new List<Component>();
            Hierarchy(g, list);
            foreach (var c in list) Wake(c);
        }

        static void Deactivate(GameObject g)
        {
            var list = new List<Component>();
            Hierarchy(g, list);
            foreach (var c in list)
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
        }

        /// <summary>Runs the callbacks of a real activeInHierarchy transition.</summary>
        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (was == now) return;
            if (now) Activate(g); else Deactivate(g);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || !b.go.activeInHierarchy) return;
            if (b.enabled && !b.enabledCalled) { b.enabledCalled = true; Call(b, "OnEnable"); }
            else if (!b.enabled && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
        }

        /// <summary>Start once, for awake, enabled, active components not started yet (repeated while new ones appear).</summary>
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour && c.awoken && !c.started && Ready(c)) { c.started = true; any = true; Call(c, "Start"); }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && c.started && Ready(c)) Call(c, message);
        }

        /// <summary>Finds the method by name from the most derived script class up (private ones too) and calls it.</summary>
        internal static void Call(Component c, string message, object arg = null)
        {
            var m = FindMethod(c.GetType(), message);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Exceptions.Add(inner);
                Debug.LogException(inner);
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t.Assembly != engineAssembly && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(Declared))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            return methods[(type, name)] = found;
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object o)
        {
            if (o != null && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        /// <summary>OnDisable (if enabled), OnDestroy (if awoken), detach, then == null.</summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                Deactivate(g);
                var list = new List<Component>();
                Hierarchy(g, list);
                foreach (var c in list) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                g.transform.SetParentRaw(null);
                foreach (var c in list) { c.destroyed = true; c.go.destroyed = true; }
            }
            else if (o is Component c)
            {
                // Destroying a Transform does nothing in this stub, with no message; Unity refuses
                // it and logs an error.
                if (c is Transform) return;
                if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        #endregion

        #region Instantiate

        /// <summary>Deep clone of the hierarchy: serialized fields copied, references inside it remapped; Awake/OnEnable before returning.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Anything that is neither a GameObject nor a component gets a memberwise copy, so
                // its arrays and lists stay shared with the original; Unity copies such an object
                // through serialization, so those are duplicated.
                var copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            suspended++;
            try
            {
                root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component sc && !(sc is Transform))
                    {
                        CopyFields(sc, (Component)pair.Value, map);
                        FillSerialized((Component)pair.Value);
                    }
                var t = root.transform;
                if (parent != null) t.SetParentRaw(parent);
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
                else if (parent == null) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            }
            finally { suspended--; }
            if (root.activeInHierarchy) Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeFlag = src.activeFlag };
            map[src] = g;
            foreach (var sc in src.comps)
            {
                if (sc is Transform st)
                {
                    map[st] = g.transform;
                    g.transform.localPosition = st.localPosition;
                    g.transform.localRotation = st.localRotation;
                    g.transform.localScale = st.localScale;
                    continue;
                }
                var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                Attach(g, c);
                map[sc] = c;
            }
            foreach (var ch in src.transform.children) CloneTree(ch.gameObject, map).transform.SetParentRaw(g.transform);
            return g;
        }

        /// <summary>Engine components: every field but [NonSerialized]; scripts: serialized fields only.</summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    if (t.Assembly == engineAssembly ? f.IsDefined(typeof(NonSerializedAttribute), false) : !Serialized(f)) continue;
                    f.SetValue(dst, t.Assembly == engineAssembly ? Remap(f.GetValue(src), map) : CopyValue(f.GetValue(src), map, 0));
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
            => v is Object o && map.TryGetValue(o, out var m) ? m : v;

        /// <summary>Public or [SerializeField], not [NonSerialized], static or readonly, of a type Unity serializes.</summary>
        static bool Serialized(FieldInfo f)
            => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
               && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == engineAssembly) return t.IsValueType || t == typeof(AnimationCurve);
            return t.Assembly != typeof(object).Assembly && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
                   && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object) return Remap(v, map);
            if (v is Array a)
            {
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (v is IList l)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in l) r.Add(CopyValue(e, map, depth));
                return r;
            }
            if (v is AnimationCurve curve) return new AnimationCurve(curve.keys);
            var type = v.GetType();
            if (type.Assembly == engineAssembly || depth >= 7) return v;
            var copy = New(type);
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (Serialized(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }

        /// <summary>Unity never leaves serialized fields null: strings, arrays, lists, curves and [Serializable] classes start empty.</summary>
        internal static void FillSerialized(Component c)
        {
            if (c.GetType().Assembly != engineAssembly) Fill(c, c.GetType(), 0);
        }

        static void Fill(object target, Type type, int depth)
        {
            for (var t = type; t != null && t.Assembly != engineAssembly && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    if (!Serialized(f) || f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(target) != null) continue;
                    var ft = f.FieldType;
                    object v;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (depth >= 7) continue;
                    else
                    {
                        v = New(ft);
                        if (!(v is IList) && !(v is AnimationCurve)) Fill(v, ft, depth + 1);
                    }
                    f.SetValue(target, v);
                }
        }

        static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        #endregion
    }
}
