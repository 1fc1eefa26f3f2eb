// Stand-in for UnityEngine.Animator (Unity engine): bool and trigger parameters drive states described by an
// AnimatorController the host supplies; clips last length/speed seconds and send their animation events to the
// object's components. Advanced by EngineHost.Step after Updates, coroutines and Invokes, before LateUpdate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimatorController
    {
        public string entryState = "stand";
        public List<AnimatorClip> states = new List<AnimatorClip>();
    }

    [Serializable]
    public class AnimatorClip
    {
        public string name;
        public float length = 0.5f;
        public bool loop;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
        public bool hasIntParameter;
    }

    public class AnimatorControllerParameter
    {
        public string name { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            stateName = name;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        /// <summary>
        /// Matches only the exact short state name, whereas Unity also accepts the layer-qualified
        /// path.
        /// </summary>
        public bool IsName(string name) => stateName != null && stateName == name;
    }

    public class Animator : Behaviour
    {
        public AnimatorController controller;
        [NonSerialized] private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private Dictionary<int, float> weights = new Dictionary<int, float>();
        [NonSerialized] private List<string> triggers = new List<string>();
        [NonSerialized] private AnimatorClip state;
        [NonSerialized] private float clipTime;
        [NonSerialized] private int loops;
        [NonSerialized] private bool ended;
        [NonSerialized] private bool fresh;

        public float speed { get; set; } = 1f;

        /// <summary>
        /// Names come from the states (each state name and that name plus "bool") together with a
        /// fixed "run" and "deadbool", not from parameters declared on a controller as in Unity.
        /// </summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var names = new List<string>();
                if (controller?.states != null)
                {
                    foreach (AnimatorClip c in controller.states)
                    {
                        names.Add(c.name);
                        names.Add(c.name + "bool");
                    }
                }
                names.Add("run");
                names.Add("deadbool");
                var result = new List<AnimatorControllerParameter>();
                foreach (string n in names)
                {
                    if (!result.Exists(p => p.name == n)) result.Add(new AnimatorControllerParameter { name = n });
                }
                return result.ToArray();
            }
        }

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name)) triggers.Add(name);
        }

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        /// <summary>
        /// Layer weights are stored but never read; one state plays whatever layer is asked for.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) => weights[layerIndex] = weight;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (state == null && controller != null) Enter(controller.entryState);
            if (state == null) return default;
            return new AnimatorStateInfo(state.name, loops + clipTime / Math.Max(state.length, 1e-4f));
        }

        private void OnDisable()
        {
            bools.Clear();
            triggers.Clear();
            state = null;
        }

        private AnimatorClip Find(string name) => controller?.states?.Find(c => c.name == name);

        private bool Enter(string name)
        {
            AnimatorClip clip = Find(name) ?? (state == null && controller?.states?.Count > 0 ? controller.states[0] : null);
            if (clip == null) return false;
            state = clip;
            clipTime = 0f;
            loops = 0;
            ended = false;
            fresh = true;
            return true;
        }

        private bool Held(string name) =>
            GetBool(name + "bool") || (name == "dead" && GetBool("deadbool")) || (name == "run" && GetBool("run"));

        /// <summary>
        /// Transitions follow fixed naming rules rather than a transition graph. A set deadbool
        /// wins. A held &lt;state&gt;bool keeps the current state. A trigger named after a state
        /// enters that state. After that, any other set &lt;state&gt;bool enters its state, and
        /// finally run switches between the run state and the entry state.
        /// </summary>
        private void Transition()
        {
            if (GetBool("deadbool") && Find("dead") != null)
            {
                if (state.name != "dead") Enter("dead");
                return;
            }
            if (state.name != "run" && Held(state.name)) return;
            foreach (string t in triggers)
            {
                if (Find(t) == null) continue;
                triggers.Remove(t);
                Enter(t);
                return;
            }
            foreach (AnimatorClip c in controller.states)
            {
                if (c != state && GetBool(c.name + "bool"))
                {
                    Enter(c.name);
                    return;
                }
            }
            bool run = GetBool("run");
            if (state.name == "run" && !run) Enter(controller.entryState);
            else if (run && state.name == controller.entryState && Find("run") != null) Enter("run");
        }

        internal void Advance(float dt)
        {
            if (controller?.states == null) return;
            if (state == null && !Enter(controller.entryState)) return;
            Transition();
            float step = dt * speed;
            if (step <= 0f || ended) return;
            AnimatorClip clip = state;
            float length = Math.Max(clip.length, 1e-4f);
            float from = fresh ? -1f : clipTime, to = clipTime + step;
            fresh = false;
            for (int guard = 0; guard < 100; guard++)
            {
                if (!Fire(clip, from, Math.Min(to, length))) return;
                if (to < length)
                {
                    clipTime = to;
                    return;
                }
                if (!clip.loop)
                {
                    clipTime = length;
                    ended = true;
                    if (!Held(clip.name)) Enter(GetBool("run") && Find("run") != null ? "run" : controller.entryState);
                    return;
                }
                loops++;
                to -= length;
                from = -1f;
                clipTime = 0f;
            }
        }

        private bool Fire(AnimatorClip clip, float from, float to)
        {
            if (clip.events == null) return true;
            foreach (AnimationEvent e in clip.events.ToArray())
            {
                if (e.time <= from || e.time > to) continue;
                gameObject.SendMessage(e.functionName, e.intParameter, e.hasIntParameter);
                if (destroyed || !live || state != clip) return false;
            }
            return true;
        }
    }
}
