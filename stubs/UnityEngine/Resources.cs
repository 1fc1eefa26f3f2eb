// Stand-in for UnityEngine.Resources (Unity engine): Load<T> returns the asset the host registered under the path
// (a prefab GameObject, or component T on that prefab); null when none.
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Object asset = EngineHost.FindResource(path);
            if (asset is T t) return t;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            return null;
        }
    }
}
