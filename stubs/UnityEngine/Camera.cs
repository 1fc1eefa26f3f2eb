// Stand-in for UnityEngine.Camera (Unity engine): an orthographic camera looking along +z; Camera.main is the
// enabled camera on an active object tagged "MainCamera"; the screen size comes from EngineHost.SetScreenSize.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.LiveSnapshot())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabledField) return c;
                }
                return null;
            }
        }

        public float aspect => (float)EngineHost.screenWidth / EngineHost.screenHeight;

        /// <summary>
        /// Always uses orthographic mapping, even when orthographic is false, and assumes an
        /// unrotated camera covering the whole screen; Unity uses the camera's projection, rotation
        /// and viewport rect.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (position.x / EngineHost.screenWidth * 2f - 1f) * w,
                c.y + (position.y / EngineHost.screenHeight * 2f - 1f) * h, c.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3((position.x - c.x) / (2f * w) + 0.5f, (position.y - c.y) / (2f * h) + 0.5f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f));
            return new Ray(p, Vector3.forward);
        }
    }
}
