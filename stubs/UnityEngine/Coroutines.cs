// Stand-in for the Unity engine's coroutines and yield instructions: a coroutine runs to its
// first yield when started, then resumes each frame once what it yielded is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        readonly IEnumerator _first;
        object _waitFor;
        float _resumeAt;
        internal readonly MonoBehaviour Owner;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _first = routine;
            _stack.Push(routine);
        }

        internal bool Starts(IEnumerator routine) => ReferenceEquals(_first, routine);

        internal bool Ready(bool endOfFrame)
        {
            switch (_waitFor)
            {
                case null: return !endOfFrame;
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return Time.time >= _resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= _resumeAt;
                case Coroutine co: return co.Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return !endOfFrame;
            }
        }

        internal void Step()
        {
            while (_stack.Count > 0 && !Done)
            {
                IEnumerator top = _stack.Peek();
                bool more = false;
                Engine.Guard(() => more = top.MoveNext());
                if (Done) return;
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitFor = current;
                if (current is WaitForSeconds w) _resumeAt = Time.time + w.Seconds;
                if (current is WaitForSecondsRealtime r) _resumeAt = Time.realtimeSinceStartup + r.Seconds;
                if (current is Coroutine co && co.Done) continue;
                return;
            }
            Done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float Seconds;
        readonly float _until;
        public WaitForSecondsRealtime(float time) { Seconds = time; _until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> _completed;
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress jumps from 0 straight to 1 at Complete, unlike Unity, which reports fractional
        /// progress while an operation runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else _completed += value; }
            remove { _completed -= value; }
        }
        internal void Complete()
        {
            isDone = true;
            var handler = _completed;
            _completed = null;
            if (handler != null) Engine.Guard(() => handler(this));
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static int frameCount { get; private set; }
        // Game time, unscaled: frames are fixed, so a frame is always 1/30 s whatever the real clock says.
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Reset() { timeScale = 1; time = 0; unscaledTime = 0; deltaTime = 0; frameCount = 0; }
        internal static void BeginFrame()
        {
            frameCount++;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += Engine.FrameTime;
        }
    }
}
