// Stand-in for the Unity engine's object model: Object, GameObject, Component, MonoBehaviour and
// the transform hierarchy. Only what the game's scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A small scene model in which objects hold components and transforms form a parent tree.
    /// World position and rotation are worked out from that chain, and behaviours are registered
    /// with Host when attached or copied.
    /// </summary>
    public class Object
    {
        public string name;
        public HideFlags hideFlags;
        internal bool destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Host.pendingDestroys.Add(obj);

        /// <summary>
        /// Only a GameObject can be copied here, so passing a component throws
        /// InvalidCastException. Unity instead copies that component's GameObject and returns the
        /// copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Clone((GameObject)(Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject copy = Clone((GameObject)(Object)original);
            copy.transform.SetParent(parent, false);
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = Clone((GameObject)(Object)original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        // Copies the object with its children and components; references that point inside the
        // original are pointed at their copies.
        static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(original, null, map);
            foreach (Object copy in map.Values)
            {
                if (!(copy is Component)) continue;
                for (Type t = copy.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(copy);
                        if (value is Object o && map.TryGetValue(o, out Object mapped))
                        {
                            field.SetValue(copy, mapped);
                        }
                        else if (value is Object[] array)
                        {
                            var remapped = (Object[])array.Clone();
                            for (int i = 0; i < remapped.Length; i++)
                            {
                                if (remapped[i] is Object item && map.TryGetValue(item, out Object m)) remapped[i] = m;
                            }
                            field.SetValue(copy, remapped);
                        }
                    }
                }
            }
            return root;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original name, while Unity appends "(Clone)" to it.
            var go = new GameObject { name = original.name, tag = original.tag, active = original.active };
            map[original] = go;
            foreach (Component c in original.components)
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                    Host.behaviours.Add(behaviour);
                }
            }
            go.transform = (Transform)map[original.transform];
            go.transform.children = new List<Transform>();
            go.transform.parent = null;
            go.transform.SetParent(parent, false);
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, go.transform, map);
            }
            return go;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true;
        internal List<Component> components = new List<Component>();
        public Transform transform { get; internal set; }

        internal GameObject() { }

        // A UI object is made with typeof(RectTransform) among the components.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (Type t in components.Where(t => t != typeof(RectTransform)))
            {
                Attach((Component)Activator.CreateInstance(t));
            }
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour behaviour) Host.behaviours.Add(behaviour);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// Only the flag changes here, and no OnEnable or OnDisable is called, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // Calls the named method, private ones too, on each behaviour of this object.
        public void SendMessage(string methodName, object value)
        {
            // A behaviour without the method is silently skipped here, while Unity's default
            // RequireReceiver option logs an error when nothing receives the message.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        // Moves along the object's own axes.
        public void Translate(float x, float y, float z) => position = position + rotation * new Vector3(x, y, z);

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        /// <summary>
        /// Only a direct child whose name matches exactly is found here, while Unity also follows
        /// slash-separated paths.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
