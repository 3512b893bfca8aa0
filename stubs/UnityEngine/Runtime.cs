// Stand-in for Unity's coroutine, time, log and math types: only the members that the project
// calls. Not the engine.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        private readonly IEnumerator routine;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        /// <summary>
        /// Runs the routine to its next yield unless a WaitWhile still holds it; false once it
        /// has ended.
        /// </summary>
        internal bool MoveNext()
        {
            if (routine.Current is WaitWhile wait && wait.keepWaiting)
            {
                return true;
            }
            return routine.MoveNext();
        }
    }

    /// <summary>
    /// Holds a coroutine while the predicate is true.
    /// </summary>
    public sealed class WaitWhile
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        internal bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Seconds since the first frame; FrameDriver advances it.
        /// </summary>
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }
}
