// Stand-in for Unity's Coroutine and yield instructions, written for this project: not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_YieldFrame;
        internal double m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal void Stop() => m_Done = true;
    }

    // Game time (frames are fixed steps).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // Treated as game time too: frames are fixed steps.
    public class WaitForSecondsRealtime
    {
        internal readonly float m_Seconds;

        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone => true;
    }
}
