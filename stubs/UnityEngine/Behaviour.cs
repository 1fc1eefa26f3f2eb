// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled or disabled
// (OnEnable/OnDisable on change; a disabled behaviour gets no Update).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken;
        internal bool live;
        internal bool started;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                EngineHost.Sync(this);
            }
        }
    }
}
