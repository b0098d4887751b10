// Stands in for the Unity engine: MonoBehaviour (coroutines, Invoke by name) and the yield instructions. Messages
// (Awake, Start, Update...) are found by name and sent by UnityEngine.Internal.Runtime.
using System.Collections;
using UnityEngine.Internal;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool notifiedEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Runtime.CallMessage(this, methodName, value, true) as IEnumerator;
            return routine == null ? null : Runtime.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutines(this, c => c.routine == routine); }

        public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(this, c => c == routine); }

        /// <summary>Stops the coroutines started by this name (as in Unity, only those started with the string form).</summary>
        public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, c => c.byName == methodName); }

        public void StopAllCoroutines() { Runtime.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Runtime.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Runtime.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Runtime.CancelInvoke(this, methodName); }
    }

    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; `yield return` it to wait until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string byName;
        internal bool done;
        internal Coroutine child;
        internal int yieldFrame;
        internal float until = -1f;
        internal bool realtime;
        internal bool endOfFrame;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
