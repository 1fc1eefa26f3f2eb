// Stand-in for UnityEngine.Bounds (Unity engine): an axis-aligned box given by centre and size.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size
        {
            get => extents * 2f;
            set => extents = value * 0.5f;
        }

        public override string ToString() => "Center: " + center + ", Extents: " + extents;
    }
}
