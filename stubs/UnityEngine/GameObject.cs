// Stand-in for UnityEngine.GameObject (Unity engine): components, tag, layer, active state with Unity's messages,
// GetComponent (interfaces too), FindWithTag, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        internal bool listed;
        private Transform transformField;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, true)
        {
        }

        internal GameObject(string name, bool rect, bool register)
        {
            this.name = name;
            Attach(rect ? new RectTransform() : new Transform());
            if (register) EngineHost.AddTree(this, false);
        }

        public Transform transform => transformField;

        /// <summary>
        /// Any string is stored here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy => activeSelfField && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            EngineHost.SyncTree(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t)
            {
                if (transformField != null)
                {
                    t.CopyFrom(transformField);
                    components[0] = t;
                }
                else
                {
                    components.Add(t);
                }
                transformField = t;
                return;
            }
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transformField;
            if (typeof(Transform).IsAssignableFrom(componentType) && componentType.IsInstanceOfType(transformField)) return transformField;
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is Behaviour b) EngineHost.Sync(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// A tag that is not defined simply finds nothing and gives null in this stub, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.LiveSnapshot())
            {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        internal void SendMessage(string methodName, object value, bool hasValue)
        {
            if (destroyed || !activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed) EngineHost.Send(c, methodName, value, hasValue);
            }
        }
    }
}
