// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject; forwards lookups to its GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public override string name
        {
            get => go?.name;
            set
            {
                if (go != null) go.name = value;
            }
        }

        public string tag
        {
            get => go?.tag;
            set => go.tag = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public bool CompareTag(string tag) => go.tag == tag;
    }
}
