// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers; layer names are those the host
// registers with EngineHost.RegisterLayer (plus Unity's built-in ones).
namespace UnityEngine
{
    public struct LayerMask
    {
        private int mask;

        public static implicit operator int(LayerMask mask) => mask.mask;

        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        public static int NameToLayer(string layerName)
        {
            foreach (var pair in EngineHost.layers)
            {
                if (pair.Value == layerName) return pair.Key;
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }
}
