// Stand-in for UnityEngine.Input (Unity engine): the mouse the host sets with EngineHost.SetMouse; button 0 only,
// Down/Up true for the one frame the state changed.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition => EngineHost.mousePosition;

        public static bool GetMouseButton(int button) => button == 0 && EngineHost.mouseHeld;

        public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost.mouseHeld && !EngineHost.mousePrevHeld;

        public static bool GetMouseButtonUp(int button) => button == 0 && !EngineHost.mouseHeld && EngineHost.mousePrevHeld;
    }
}
