// Stand-in for the Unity engine (UnityEngine.dll), which can't be had here: its objects, components,
// MonoBehaviour messages, coroutines and the frame loop, run by Engine.Step instead of the player
// loop of a real build.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal static List<Object> s_live = new List<Object>();
        private string m_name = string.Empty;
        internal bool m_destroyed;

        public Object() { s_live.Add(this); }

        public virtual string name { get { return m_name; } set { m_name = value; } }

        // A destroyed object compares equal to null, as in Unity.
        private static bool IsNull(Object obj) { return (object)obj == null || obj.m_destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        // There is one scene and it is never unloaded: nothing to keep.
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// Clones the GameObject of original with its components' public field values, then wakes
        /// the clone; returns the clone of original.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Component part = original as Component;
            GameObject source = part != null ? part.gameObject : (GameObject)original;
            GameObject clone = new GameObject(source.name + "(Clone)");
            clone.SetActive(false);
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            // Only this object's components are copied; unlike in Unity, its children are not
            // cloned.
            foreach (Component component in source.m_components)
            {
                if (component is Transform) { continue; }
                Component copy = clone.AddComponent(component.GetType());
                // Unity copies serialized fields, including private ones marked SerializeField,
                // and points references to parts of the original at their clones; this stub copies
                // public instance fields only, and such references still point at the original's
                // objects.
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(copy, field.GetValue(component));
                }
            }
            // Unity leaves the clone of an inactive original inactive, but this stub always
            // activates it, so clones of the inactive tile prefab are woken.
            clone.SetActive(true);
            return part != null ? clone.m_components[source.m_components.IndexOf(part)] : clone;
        }

        internal virtual void DestroyNow()
        {
            m_destroyed = true;
            s_live.Remove(this);
        }
    }

    public sealed class GameObject : Object
    {
        private bool m_active = true;
        internal List<Component> m_components = new List<Component>();

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return m_active; } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_type) == null) { AddComponent(required.m_type); }
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.m_gameObject = this;
            m_components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (m_active && behaviour != null) { behaviour.Wake(); }
            return component;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        private Component GetComponent(Type type)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component)) { return component; }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            // Only this object changes. In Unity, deactivating a parent also disables its
            // children's behaviours, but here children keep getting Update.
            if (value == m_active) { return; }
            m_active = value;
            foreach (Component component in m_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour == null) { continue; }
                if (value) { behaviour.Wake(); } else { behaviour.Sleep(); }
            }
        }

        /// <summary>
        /// Behaviours get OnDisable through SetActive but never OnDestroy, which Unity sends.
        /// </summary>
        internal override void DestroyNow()
        {
            if (m_destroyed) { return; }
            SetActive(false);
            foreach (Transform child in transform.m_children.ToArray()) { child.gameObject.DestroyNow(); }
            transform.SetParent(null, false);
            foreach (Component component in m_components) { component.DestroyNow(); }
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;
        private Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        /// <summary>
        /// The parent's position plus localPosition: the board has no scaled or rotated parents.
        /// </summary>
        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Transform GetChild(int index) { return m_children[index]; }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (m_parent != null) { m_parent.m_children.Remove(this); }
            m_parent = parent;
            if (parent != null) { parent.m_children.Add(this); }
            if (worldPositionStays) { position = world; }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal float m_resumeAt;
        internal int m_frame;
    }

    public sealed class WaitForSeconds
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_type;
        public RequireComponent(Type requiredComponent) { m_type = requiredComponent; }
    }

    /// <summary>
    /// Awake, OnEnable, Start, Update and OnDisable are found by name, public or not, as Unity does.
    /// </summary>
    public class MonoBehaviour : Component
    {
        private static Dictionary<KeyValuePair<Type, string>, MethodInfo> s_messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private bool m_awake;
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.m_owner = this;
            coroutine.m_routine = routine;
            if (Engine.Advance(coroutine)) { Engine.s_coroutines.Add(coroutine); }
            return coroutine;
        }

        internal void Wake()
        {
            if (!m_awake)
            {
                m_awake = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        internal void Sleep()
        {
            if (m_awake) { Call("OnDisable"); }
            Engine.s_coroutines.RemoveAll(coroutine => coroutine.m_owner == this);
        }

        internal void Call(string message)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(GetType(), message);
            MethodInfo method;
            if (!s_messages.TryGetValue(key, out method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_messages[key] = method;
            }
            if (method == null) { return; }
            try { method.Invoke(this, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 1/30 s, whereas Unity's value follows the real frame time.
        /// </summary>
        public static float deltaTime { get { return Engine.c_step; } }
    }

    /// <summary>
    /// The frame loop, which a real build runs by itself: the player and the tests call Step.
    /// </summary>
    public static class Engine
    {
        public const float c_step = 1 / 30f;
        internal static List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        private static List<Action> s_answers = new List<Action>();
        private static int s_frame;

        /// <summary>
        /// Queues an SDK stand-in's answer for the next frame, as the real SDKs call back later.
        /// </summary>
        internal static void Answer(Action answer) { s_answers.Add(answer); }

        /// <summary>
        /// One frame: time, Start and Update, coroutines, due Destroys, the SDKs' answers. Returns
        /// whether any coroutine is left.
        /// </summary>
        public static bool Step()
        {
            s_frame++;
            Time.time += c_step;
            Input.NextFrame();
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (Object obj in Object.s_live.ToArray())
            {
                MonoBehaviour behaviour = obj as MonoBehaviour;
                if (behaviour != null && behaviour.gameObject.activeSelf) { behaviours.Add(behaviour); }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                // Only Start and Update are sent here; Unity also sends FixedUpdate and
                // LateUpdate.
                if (!behaviour.m_started && Live(behaviour)) { behaviour.m_started = true; behaviour.Call("Start"); }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Live(behaviour)) { behaviour.Call("Update"); }
            }
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (s_coroutines.Contains(coroutine) && coroutine.m_frame < s_frame && Time.time >= coroutine.m_resumeAt && !Advance(coroutine))
                {
                    s_coroutines.Remove(coroutine);
                }
            }
            foreach (KeyValuePair<Object, float> due in s_destroys.ToArray())
            {
                if (due.Value <= Time.time)
                {
                    s_destroys.Remove(due);
                    due.Key.DestroyNow();
                }
            }
            List<Action> answers = s_answers;
            s_answers = new List<Action>();
            foreach (Action answer in answers) { answer(); }
            return s_coroutines.Count > 0;
        }

        private static bool Live(MonoBehaviour behaviour) { return !behaviour.m_destroyed && behaviour.gameObject.activeSelf; }

        /// <summary>
        /// Runs a coroutine to its next yield; false once it has ended.
        /// </summary>
        internal static bool Advance(Coroutine coroutine)
        {
            if (!coroutine.m_routine.MoveNext()) { return false; }
            WaitForSeconds wait = coroutine.m_routine.Current as WaitForSeconds;
            coroutine.m_resumeAt = Time.time + (wait != null ? wait.m_seconds : 0);
            coroutine.m_frame = s_frame;
            return true;
        }
    }
}
