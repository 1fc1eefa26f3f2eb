// Stand-in for UnityEngine.Coroutine and WaitForSeconds (Unity engine): a running IEnumerator with nested
// IEnumerators; yields null (next frame), WaitForSeconds (scaled time), another Coroutine, or a WWW.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private float resumeAt = -1f;
        private Coroutine waitFor;
        private WWW www;
        private int lastFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
        }

        internal void Tick()
        {
            if (done || lastFrame == Time.frameCount) return;
            if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy)
            {
                Stop();
                return;
            }
            if (resumeAt >= 0f)
            {
                if (Time.time < resumeAt) return;
                resumeAt = -1f;
            }
            if (waitFor != null)
            {
                if (!waitFor.done) return;
                waitFor = null;
            }
            if (www != null)
            {
                // Blocks until the request finishes, and only once this coroutine is ticked again,
                // instead of waiting across frames as Unity does.
                www.WaitUntilDone();
                www = null;
            }
            Run();
        }

        internal void Run()
        {
            lastFrame = Time.frameCount;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    done = true;
                    owner.coroutines.Remove(this);
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    owner.coroutines.Remove(this);
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case WaitForSeconds w:
                        resumeAt = Time.time + w.seconds;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case Coroutine c:
                        if (c.done) continue;
                        waitFor = c;
                        return;
                    case WWW request:
                        if (request.isDone) continue;
                        www = request;
                        return;
                    default:
                        return;
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
