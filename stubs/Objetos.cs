// Stands in for the Unity engine: scene objects, components and transforms, only as far as the game's scripts use them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Done at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null) Player.doomed.Add(obj);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy(original, null);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            // The copy keeps the original's name, unlike Unity, which adds (Clone) to it.
            var copy = new GameObject(original.name);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (var component in original.components.Skip(1))
            {
                // A shallow copy: reference fields still point at the original's objects, unlike
                // Unity, which remaps references inside the copied hierarchy to the copies.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform) Copy(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        // A new GameObject is in the scene, as in Unity; Player.Asset takes it out.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Player.scene.Add(this);
        }

        /// <summary>
        /// Only sets the flag, unlike Unity, which also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next Player.Frame, unlike Unity, which calls it during
            // AddComponent on an active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (coroutine.Step()) Player.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float until;

        // Runs to the next yield; false once the routine has ended.
        internal bool Step()
        {
            if (!routine.MoveNext()) return false;
            until = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // Position and rotation relative to the parent; a child follows its parent.
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Quaternion rotation => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;

        // Turns a root object, the only kind the scripts turn.
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            localRotation = turn * localRotation;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Animator : Behaviour
    {
        // Plays nothing: keeps the name of the last trigger.
        public string trigger;
        public void SetTrigger(string name) => trigger = name;
    }

    public class SerializeField : System.Attribute { }
    public class HideInInspector : System.Attribute { }

    public static class Resources
    {
        // The assets that the host registers under their names.
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static T Load<T>(string path) where T : Object => assets.GetValueOrDefault(path) as T;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
