// Stand-in for the Unity engine's object model: Object (fake null after Destroy, Instantiate,
// DontDestroyOnLoad), GameObject, Component, Transform, RectTransform, Behaviour and MonoBehaviour
// (Awake, Start, Update, coroutines, Invoke, SendMessage), and Runtime (the frame loop and scene
// loading). No rendering; plain C#.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) { return IsNull(a) && IsNull(b); }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return this == o as Object; }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        // Clones a GameObject with its children and components; the clone of a component is that
        // component on the cloned GameObject.
        public static Object Instantiate(Object original)
        {
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Runtime.Clone(source, map);
            clone.name = source.name + "(Clone)";
            if (clone.activeInHierarchy) { Runtime.AwakeHierarchy(clone); }
            return comp != null ? (Object)map[comp] : clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) { if (obj) { Runtime.destroyQueue.Add(obj); } }

        // Keeps the whole GameObject of a component (or the GameObject itself) across scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            Component comp = target as Component;
            GameObject go = comp != null ? comp.gameObject : (GameObject)target;
            // This marks the topmost ancestor, so a child keeps its whole hierarchy, unlike Unity,
            // which honors this only for root GameObjects or components on them.
            go.transform.root.gameObject.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Runtime.objects.ToArray()) {
                if (go.activeInHierarchy) {
                    // Only components are collected, so asking for GameObject gives an empty
                    // array, unlike Unity, which returns the active GameObjects.
                    foreach (Component c in go.components) { if (c is T t) { found.Add(t); } }
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            Attach(Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            Runtime.objects.Add(this);
            foreach (Type t in componentTypes) {
                if (t != typeof(RectTransform) && t != typeof(Transform)) { AddComponent(t); }
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) { return; }
            active = value;
            // Only Awake runs here, unlike Unity, which also calls OnEnable and OnDisable when
            // activity changes.
            if (activeInHierarchy) { Runtime.AwakeHierarchy(this); }
        }

        internal Component Attach(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type t)
        {
            Component c = Attach(t);
            if (activeInHierarchy) { Runtime.Awake(c); }
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>()
        {
            foreach (Component c in components) { if (c is T t && !c.destroyed) { return t; } }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Runtime.objects) {
                // The whole name is compared, so a name containing '/' finds nothing, unlike
                // Unity, which treats it as a path through the hierarchy.
                if (go.name == name && go.activeInHierarchy) { return go; }
            }
            return null;
        }

        // Calls the named method, public or not, on every component that has it.
        public void SendMessage(string methodName, object value)
        {
            // A method that no component has is silently skipped, unlike Unity, whose default
            // options log an error when nothing receives the message.
            foreach (Component c in components.ToArray()) {
                MethodInfo m = Runtime.FindMethod(c.GetType(), methodName, value != null);
                if (m != null) { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
            }
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Only the GameObject's activity counts, because this Behaviour has no enabled flag,
        /// unlike Unity, which also requires the component to be enabled.
        /// </summary>
        public bool isActiveAndEnabled { get { return gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Runtime.coroutines.Add(co);
            Runtime.Step(co);
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            Runtime.messages.Add(new Runtime.Message { target = this, method = methodName, at = Time.time + time });
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public int childCount { get { return children.Count; } }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (local - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (parentTransform != null) { parentTransform.children.Remove(this); }
            parentTransform = newParent;
            if (newParent != null) { newParent.children.Add(this); }
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
        }

        public Transform FindChild(string name)
        {
            foreach (Transform child in children) { if (child.name == name) { return child; } }
            return null;
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null) {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        // Moves in local space.
        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        /// <summary>
        /// The size comes straight from sizeDelta, unlike Unity, where sizeDelta matches the rect
        /// only when the anchors meet at one point.
        /// </summary>
        public Rect rect { get { return new Rect(sizeDelta.x, sizeDelta.y); } }
    }

    /// <summary>
    /// The stand-in's engine loop, driven by the example (or a test): one call of Frame is one
    /// frame. It also loads scenes through the builder the example registers.
    /// </summary>
    public static class Runtime
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Message> messages = new List<Message>();
        internal static string sceneToLoad;
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Builds the named scene's objects; set by the example.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Told of every AudioSource that starts playing.</summary>
        public static Action<AudioSource> SoundStarted;
        public static bool QuitRequested { get; internal set; }

        internal class Message
        {
            public Component target;
            public string method;
            public bool broadcast;
            public float at;
        }

        /// <summary>True while a coroutine, an Invoke, an animation event or a tween waits to run.</summary>
        public static bool Pending
        {
            get { return coroutines.Count > 0 || messages.Count > 0 || global::iTween.Running; }
        }

        /// <summary>Destroys everything, kept objects too, and forgets all that waits.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) { DestroyNow(go); }
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            messages.Clear();
            global::iTween.running.Clear();
            sceneToLoad = null;
            QuitRequested = false;
            Application.loadedLevelName = null;
        }

        /// <summary>Unloads the current scene and builds the named one at once.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray()) {
                if (go.transform.parent == null && !go.keep) { DestroyNow(go); }
            }
            coroutines.RemoveAll(c => c.owner.destroyed);
            messages.RemoveAll(m => m.target.destroyed);
            Application.loadedLevelName = name;
            if (SceneBuilder != null) { SceneBuilder(name); }
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in Behaviours()) {
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Behaviours()) {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) { Call(mb, "Update"); }
            }
            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.owner.destroyed || !co.owner.isActiveAndEnabled) {
                    coroutines.Remove(co);
                } else if (Time.time >= co.resumeAt - 1e-4f) {
                    Step(co);
                }
            }
            foreach (Message m in messages.ToArray()) {
                if (m.target.destroyed) {
                    messages.Remove(m);
                } else if (Time.time >= m.at - 1e-4f) {
                    messages.Remove(m);
                    if (m.target.gameObject.activeInHierarchy) {
                        if (m.broadcast) { m.target.gameObject.SendMessage(m.method); } else { Call((MonoBehaviour)m.target, m.method); }
                    }
                }
            }
            foreach (Object obj in destroyQueue.ToArray()) { DestroyNow(obj); }
            destroyQueue.Clear();
            Input.EndFrame();
            if (sceneToLoad != null) {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray()) {
                foreach (Component c in go.components) { if (c is MonoBehaviour mb) { list.Add(mb); } }
            }
            return list;
        }

        internal static void Step(Coroutine co)
        {
            if (co.routine.MoveNext()) {
                // Any yielded value other than WaitForSeconds resumes on the next frame, a nested
                // coroutine or IEnumerator too, unlike Unity, which waits for a yielded coroutine
                // to finish.
                WaitForSeconds wait = co.routine.Current as WaitForSeconds;
                co.resumeAt = Time.time + (wait != null ? wait.seconds : 0f);
            } else {
                coroutines.Remove(co);
            }
        }

        internal static void Awake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.awoken) {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            if (!go.activeInHierarchy) { return; }
            foreach (Component c in go.components.ToArray()) { Awake(c); }
            foreach (Transform child in go.transform.children.ToArray()) { AwakeHierarchy(child.gameObject); }
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, false);
            // An IEnumerator Start is invoked, but its enumerator is dropped, so none of its body
            // runs, unlike Unity, which runs it as a coroutine.
            if (m != null && m.GetParameters().Length == 0) { m.Invoke(mb, null); }
        }

        // The most derived method of that name, of any access; one with a parameter is preferred
        // when an argument is given.
        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name + (withArgument ? "/1" : "/0"));
            if (methodCache.TryGetValue(key, out MethodInfo cached)) { return cached; }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && n <= 1 && (found == null || n == (withArgument ? 1 : 0))) { found = m; }
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) { return; }
            GameObject go = obj as GameObject;
            if (go == null) {
                Component c = (Component)obj;
                // No OnDestroy is called on destroyed components or objects, unlike Unity.
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) { c.destroyed = true; }
            foreach (Transform child in go.transform.children) { MarkDestroyed(child.gameObject); }
        }

        internal static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = CloneObjects(source, map);
            foreach (KeyValuePair<object, object> pair in map) {
                if (pair.Key is Component from && !(from is Transform)) { CopyFields(from, (Component)pair.Value, map); }
            }
            clone.transform.position = source.transform.position;
            clone.transform.rotation = source.transform.rotation;
            return clone;
        }

        static GameObject CloneObjects(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.SetActive(source.activeSelf);
            map[source] = clone;
            Transform from = source.transform, to = clone.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rectFrom) {
                ((RectTransform)to).sizeDelta = rectFrom.sizeDelta;
                ((RectTransform)to).anchoredPosition = rectFrom.anchoredPosition;
            }
            foreach (Component c in source.components) {
                if (!(c is Transform)) { map[c] = clone.Attach(c.GetType()); }
            }
            foreach (Transform child in from.children) {
                GameObject childClone = CloneObjects(child.gameObject, map);
                childClone.transform.parentTransform = to;
                to.children.Add(childClone.transform);
            }
            return clone;
        }

        // Copies what Unity serializes: public fields and [SerializeField] ones, not
        // [NonSerialized], readonly or static; references into the cloned hierarchy are remapped.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) { continue; }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value != null && map.TryGetValue(value, out object mapped)) { return mapped; }
            if (value is Array array) {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) { copy.SetValue(Remap(copy.GetValue(i), map), i); }
                return copy;
            }
            // Any other reference, such as a List or an object of a serializable class, is shared
            // with the original, unlike Unity, which gives the clone its own copy.
            return value;
        }
    }
}
