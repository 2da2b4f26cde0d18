// A stand-in for the Unity engine: the scene's objects, their components and messages.
// Written from what the game's scripts, the example and the tests call; not Unity's own code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        internal bool destroyed;

        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var clone = source.CloneTree(null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            if (!clone.isAsset)
            {
                // Scripts wake even in an inactive clone, whereas Unity holds Awake until the
                // object becomes active.
                foreach (var behaviour in clone.GetComponentsInChildren<MonoBehaviour>())
                {
                    behaviour.Wake();
                }
            }
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Instantiate(original);
            var transform = clone is GameObject go ? go.transform : ((Component)(object)clone).transform;
            transform.position = position;
            transform.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// Copies the public fields, as Unity copies what it serializes; a reference inside the
        /// original hierarchy is pointed at its counterpart in the clone.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Private fields marked SerializeField are not copied in this stub, though Unity
            // serializes and copies them.
            foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(from);
                if (value is Object reference && map.TryGetValue(reference, out var inner))
                {
                    value = inner;
                }
                else if (value is Object[] references)
                {
                    var array = (Object[])references.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (array[i] != null && map.TryGetValue(array[i], out var element))
                        {
                            array[i] = element;
                        }
                    }
                    value = array;
                }
                field.SetValue(to, value);
            }
        }

        public static List<T> FindObjectsOfType<T>()
        {
            var found = new List<T>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.inScene)
                {
                    found.AddRange(go.components.FindAll(c => c is T).ConvertAll(c => (T)(object)c));
                }
            }
            return found;
        }

        public static void Destroy(Object obj)
        {
            // Marks only this object, at once; Unity destroys after the current Update loop and
            // takes a GameObject's components and children with it.
            obj.destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        /// <summary>
        /// Makes a prefab for the host to fill: an asset whose scripts wake only in its clones.
        /// </summary>
        public static GameObject Asset(string name)
        {
            return new GameObject(name) { isAsset = true };
        }

        internal GameObject root => transform.root.gameObject;

        /// <summary>
        /// Prefabs are assets: they stay out of the frame loop and only their clones join it.
        /// </summary>
        internal bool inScene => !root.isAsset && activeInHierarchy;

        public bool activeInHierarchy => activeSelf && !destroyed
            && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity also sends OnEnable or OnDisable to the scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && !root.isAsset)
            {
                behaviour.Wake();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// Returns a List and includes inactive children, where Unity returns an array and by
        /// default skips inactive objects.
        /// </summary>
        public List<T> GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            foreach (var component in components)
            {
                if (component is T item)
                {
                    found.Add(item);
                }
            }
            foreach (var child in transform.children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found;
        }

        /// <summary>
        /// Calls the method of that name, private ones included, on every script of this object,
        /// with no argument or with one.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.ToArray())
            {
                if (behaviour is MonoBehaviour && !behaviour.destroyed)
                {
                    MonoBehaviour.Call(behaviour, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            return all.Find(go => go.name == name && go.inScene);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            map[this] = clone;
            map[transform] = clone.transform;
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            foreach (var component in components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.CloneTree(clone.transform, map);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            // Local position and rotation are kept, so the world position moves; Unity's parent
            // setter keeps the world position instead.
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        public Transform root => _parent == null ? this : _parent.root;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 right => rotation * Vector3.right;
    }
}
