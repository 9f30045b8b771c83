// Stand-in for the engine: a plain replacement, written from the game's scripts, that lets them
// run here. Objects, game objects, components, behaviours and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name;

        /// <summary>
        /// A destroyed object converts to false and compares equal to null.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            Engine.doomed.Add(o);
        }

        public static void DestroyImmediate(Object o)
        {
            Engine.DestroyNow(o);
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        /// <summary>
        /// The clone's components wake once it is whole and placed.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = null;
            Engine.Batch(() =>
            {
                clone = Engine.Clone(original, null, original.name + "(Clone)");
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            });
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // Only components are searched, so asking for GameObject finds nothing here, while
            // Unity can find game objects too.
            return Engine.objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault(c => c);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// The component wakes at once when the object is in the scene (while a scene is built or
        /// a clone made, once that is done).
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            Engine.Wake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            if (found == null && transform.parent != null)
            {
                found = transform.parent.gameObject.GetComponentInParent<T>();
            }
            return found;
        }

        public static GameObject Find(string name)
        {
            // The name is matched whole against every object; Unity reads a name containing
            // slashes as a path down the hierarchy, which this stub does not.
            return Engine.objects.FirstOrDefault(o => o.name == name);
        }

        /// <summary>
        /// Calls the method on each behaviour of the object that has it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        /// <summary>
        /// Called once the component is in the scene.
        /// </summary>
        internal virtual void Enter()
        {
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Runs the coroutine at once up to its first yield.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Returns nothing, where Unity returns a Coroutine, so here a single routine can't be
            // stopped on its own through a handle.
            Engine.StartRoutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Engine.Routine routine in Engine.routines.Where(r => ReferenceEquals(r.owner, this)))
            {
                routine.done = true;
            }
        }

        internal override void Enter()
        {
            Engine.Call(this, "Awake");
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// World position and rotation follow the parent's; there is no scale.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        /// <summary>
        /// Keeps the world position and rotation. A child of a prefab leaves the scene.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                if (value != null && !value.gameObject.inScene)
                {
                    Engine.Leave(gameObject);
                }
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z));
        }

        public void LookAt(Transform target)
        {
            forward = target.position - position;
        }
    }
}
