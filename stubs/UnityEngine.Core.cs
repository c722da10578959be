// Stand-in for the core of Unity's engine (UnityEngine: Object, GameObject, Component, Transform,
// MonoBehaviour, Time, Input, Debug, coroutines) and for the engine's own frame loop, which the host
// (the example program or a test) runs through Engine. Plain: no picture, no real sound, no PhysX.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = Clone(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Log("Instantiate " + copy.name);
            foreach (Component c in copy.GetComponentsInChildren()) Engine.Call(c, "Awake");
            return (Object)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component made = c is Transform ? copy.transform : copy.Attach(c.GetType());
                map[c] = made;
            }
            copy.transform.localScale = source.transform.localScale;
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = Clone(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
            }
            return copy;
        }

        // User scripts copy their public fields, as Unity serializes them; the engine's own
        // components copy all their state but what is marked NonSerialized.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Transform) return;
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!engineType && !f.IsPublic)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value == null) return null;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object o in (IList)value) list.Add(Remap(o, map));
                return list;
            }
            return value;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when a tag that
        /// is not defined in the project is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        // Set by the host on a prefab's root: assets are not in the scene, run nothing and are
        // neither found nor hit.
        public bool isAsset { get { return asset; } set { asset = value; Engine.version++; } }
        bool asset;
        internal readonly List<Component> components = new List<Component>();
        readonly Transform ownTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            ownTransform = (Transform)Attach(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool inScene { get { return !destroyed && !transform.root.gameObject.isAsset; } }

        internal Component Attach(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t);
            c.owner = this;
            c.order = Engine.nextOrder++;
            components.Add(c);
            Engine.components.Add(c);
            Engine.version++;
            return c;
        }

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            }
            Component c = Attach(t);
            if (inScene) Engine.Call(c, "Awake");
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type t)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c.GetType().Name == type) return c;
            }
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        internal List<Component> GetComponentsInChildren()
        {
            List<Component> all = new List<Component>(components);
            foreach (Transform child in transform) all.AddRange(child.gameObject.GetComponentsInChildren());
            return all;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
            {
                // Only whole names are compared here, so a name containing '/' is not walked as a
                // path through the hierarchy, as Unity's GameObject.Find does.
                if (go.name == name && go.inScene) return go;
            }
            return null;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A message that no component answers is passed over silently in this stub, while
                // Unity's SendMessage, with its default option, logs an error when there is no
                // receiver.
                if (m == null || !(c is MonoBehaviour)) continue;
                object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
                Engine.Invoke(c, m, args);
            }
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal int order;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        /// <summary>
        /// This is only a getter in this stub, while Unity's Component.tag can also be set.
        /// </summary>
        public string tag { get { return owner.tag; } }
        public Component GetComponent(Type t) { return owner.GetComponent(t); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }
        public Collider collider { get { return owner.collider; } }
        public Renderer renderer { get { return owner.renderer; } }
        public Light light { get { return owner.light; } }
        public Camera camera { get { return owner.camera; } }
        public Animation animation { get { return owner.animation; } }
        public ParticleSystem particleSystem { get { return owner.particleSystem; } }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in this stub, so changing it calls neither OnEnable nor OnDisable,
        /// as changing Unity's Behaviour.enabled does.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeTime;
        internal int resumeFrame;
        internal string invokeName;
        internal float repeatRate;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.coroutines.Add(new Coroutine { owner = this, invokeName = methodName, repeatRate = repeatRate, resumeTime = Engine.time + time, resumeFrame = Engine.frameCount + 1 });
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        internal void SetParent(Transform value, bool keepWorld)
        {
            if (value == parentTransform) return;
            Engine.version++;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
            if (!keepWorld) return;
            position = p;
            rotation = r;
            Vector3 ps = value != null ? value.lossyScale : Vector3.one;
            localScl = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public Vector3 lossyScale { get { Vector3 p, s; Quaternion r; World(out p, out r, out s); return s; } }

        // The world pose, walking up the parents once.
        void World(out Vector3 pos, out Quaternion rot, out Vector3 scale)
        {
            if (parentTransform == null) { pos = localPos; rot = localRot; scale = localScl; return; }
            Vector3 pp, ps;
            Quaternion pr;
            parentTransform.World(out pp, out pr, out ps);
            pos = pp + pr * Vector3.Scale(ps, localPos);
            rot = pr * localRot;
            scale = Vector3.Scale(ps, localScl);
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { Vector3 p, s; Quaternion r; World(out p, out r, out s); return p; }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { Vector3 p, s; Quaternion r; World(out p, out r, out s); return r; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value.x, value.y, value.z); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 wp, ws;
            Quaternion wr;
            World(out wp, out wr, out ws);
            return wp + wr * Vector3.Scale(ws, p);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 wp, s;
            Quaternion wr;
            World(out wp, out wr, out s);
            Vector3 l = Quaternion.Inverse(wr) * (p - wp);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }

        public void Translate(Vector3 translation) { position = position + rotation * translation; }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position = position + (relativeTo != null ? relativeTo.rotation * translation : translation);
        }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform Find(string path)
        {
            Transform at = this;
            foreach (string part in path.Split('/'))
            {
                at = at.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (at == null) return null;
            }
            return at;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public static class Time
    {
        /// <summary>
        /// This is always frameLength times timeScale, as Engine.Frame sets it, unlike Unity, where
        /// it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is the same as deltaTime here, while Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get { return (float)Engine.time; } }
        public static float timeScale = 1;
    }

    public static class Application
    {
        /// <summary>
        /// This is a fixed string in this stub, while Unity reports the version of the engine that
        /// is running.
        /// </summary>
        public static string unityVersion { get { return "4.6.9f1"; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        /// <summary>
        /// Both drawing calls have empty bodies and show nothing, while Unity draws the line or ray
        /// in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), lastHeld = new HashSet<string>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; internal set; }

        public static float GetAxisRaw(string axisName)
        {
            float v;
            if (axes.TryGetValue(axisName, out v)) return v;
            // An axis or button name that was never set or pressed gives 0 or false here, while
            // Unity throws an ArgumentException for a name that is not set up in its Input
            // Manager.
            return held.Contains(axisName) ? 1 : 0;
        }
        /// <summary>
        /// This returns the raw value, while Unity's GetAxis smooths keyboard and joystick input by
        /// the axis' sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return held.Contains(buttonName) && !lastHeld.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !held.Contains(buttonName) && lastHeld.Contains(buttonName); }
        /// <summary>
        /// Key names and button names share one set in this stub, while Unity's string key
        /// functions take key names such as "space" and throw on an unknown one.
        /// </summary>
        public static bool GetKeyDown(string name) { return GetButtonDown(name); }
        public static bool GetKeyUp(string name) { return GetButtonUp(name); }
    }

    /// <summary>
    /// The host's side of the stand-in: it holds the world, runs frames, feeds input and keeps the
    /// log of what a player would see or hear.
    /// </summary>
    public static class Engine
    {
        public const float frameLength = 0.02f;
        public static readonly List<string> log = new List<string>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static int nextOrder;
        internal static int frameCount;
        internal static double time, realTime;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Clears the whole world, so the next scene starts from nothing.</summary>
        public static void Reset()
        {
            version++;
            objects.Clear(); components.Clear(); coroutines.Clear(); pendingDestroys.Clear(); log.Clear();
            Input.held.Clear(); Input.lastHeld.Clear(); Input.axes.Clear(); Input.mousePosition = Vector3.zero;
            Physics.ignored.Clear();
            GUI.drawn.Clear(); GUI.lastFrame.Clear(); GUI.color = Color.white; GUI.click = null;
            time = realTime = 0; frameCount = 0; Time.timeScale = 1; Time.deltaTime = 0; Random.seed = 1;
        }

        public static void Press(string name) { Input.held.Add(name); }
        public static void Release(string name) { Input.held.Remove(name); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        /// <summary>One frame with a mouse click at a GUI point (top-left origin).</summary>
        public static void Click(float x, float y)
        {
            GUI.click = new Vector2(x, y);
            Input.mousePosition = new Vector3(x, Screen.height - y, 0);
            Frame();
            GUI.click = null;
        }
        /// <summary>The GUI elements drawn in the last frame.</summary>
        public static List<GUI.Element> gui { get { return GUI.lastFrame; } }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frameLength); i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = frameLength * Time.timeScale;
            time += Time.deltaTime;
            for (int pass = 0; pass < 8; pass++)
            {
                List<MonoBehaviour> fresh = Behaviours().Where(b => !b.started && b.enabled).ToList();
                if (fresh.Count == 0) break;
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    object r = Call(b, "Start");
                    if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
                }
            }
            Physics.Simulate(Time.deltaTime);
            CallAll("Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || c.owner.gameObject.destroyed) { coroutines.Remove(c); continue; }
                if (frameCount < c.resumeFrame || time < c.resumeTime - 1e-6) continue;
                if (c.invokeName == null) { Step(c); continue; }
                Call(c.owner, c.invokeName);
                c.resumeTime += c.repeatRate;
                c.resumeFrame = frameCount + 1;
            }
            foreach (Component a in InScene().Where(x => x is Animation).ToList()) ((Animation)a).Advance(Time.deltaTime);
            CallAll("LateUpdate");
            GUI.drawn.Clear();
            GUI.color = Color.white;
            CallAll("OnGUI");
            GUI.lastFrame = new List<GUI.Element>(GUI.drawn);
            foreach (KeyValuePair<Object, double> d in pendingDestroys.ToList())
            {
                if (d.Value > time + 1e-6) continue;
                pendingDestroys.Remove(d);
                Remove(d.Key, true);
            }
            Input.lastHeld = new HashSet<string>(Input.held);
            realTime += frameLength;
        }

        // Runs a message on every started, enabled behaviour still there, in creation order.
        static void CallAll(string method)
        {
            foreach (MonoBehaviour b in Behaviours()) { if (b.started && b.enabled && !b.destroyed) Call(b, method); }
        }

        static void Remove(Object o, bool logIt)
        {
            if (o.destroyed) return;
            version++;
            Component comp = o as Component;
            if (comp != null)
            {
                // Destroying a Transform is ignored silently here, while Unity refuses it and logs
                // an error.
                if (comp is Transform) return;
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                components.Remove(comp);
                return;
            }
            GameObject go = (GameObject)o;
            if (logIt && go.inScene) Log("Destroy " + go.name);
            foreach (Transform child in go.transform) Remove(child.gameObject, false);
            go.transform.SetParent(null, false);
            foreach (Component c in go.components) { c.destroyed = true; components.Remove(c); }
            go.destroyed = true;
            objects.Remove(go);
        }

        // The scene's components, kept until the world changes.
        internal static int version;
        static int cachedVersion = -1;
        static List<Component> scene;
        internal static List<Component> InScene()
        {
            if (cachedVersion != version) scene = components.Where(c => !c.destroyed && c.gameObject.inScene).ToList();
            cachedVersion = version;
            return scene;
        }
        static List<MonoBehaviour> Behaviours() { return InScene().OfType<MonoBehaviour>().ToList(); }

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(c.owner, "coroutine", e); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            WaitForSeconds w = c.routine.Current as WaitForSeconds;
            c.resumeFrame = frameCount + 1;
            c.resumeTime = time + (w != null ? w.seconds : 0);
        }

        internal static object Call(Component c, string method)
        {
            string key = c.GetType().FullName + "." + method;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            return m == null ? null : Invoke(c, m, new object[0]);
        }

        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(c, m.Name, e.InnerException); return null; }
        }

        // Like the engine, a script's exception is logged and the frame goes on.
        static void Report(Component c, string where, Exception e)
        {
            Log("Exception in " + c.GetType().Name + "." + where + ": " + e.GetType().Name + ": " + e.Message);
        }

        internal static void Log(string line)
        {
            log.Add(string.Format(CultureInfo.InvariantCulture, "{0,7:F2}s {1}", time, line));
        }
    }
}
