// Stand-in for the engine's player loop: the host's part, called only by the example and the
// tests. Not part of Unity's API.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Playables;

namespace UnityEngine
{
    public static class FrameDriver
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();

        internal static readonly List<GraphData> Graphs = new List<GraphData>();

        /// <summary>
        /// Runs one frame: time advances by deltaTime; Start once and Update on every enabled
        /// MonoBehaviour; then coroutines step; then every playing graph advances.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.time += deltaTime;

            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                if (!behaviour.isActiveAndEnabled) { continue; }
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                Send(behaviour, "Update");
            }

            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
            {
                behaviour.StepCoroutines();
            }

            foreach (GraphData graph in Graphs.ToArray())
            {
                graph.Advance(deltaTime);
            }
        }

        /// <summary>
        /// Calls a message method such as Awake or Update, private ones and those of base
        /// classes included, when the behaviour has one.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    ((Action)Delegate.CreateDelegate(typeof(Action), behaviour, method))();
                    return;
                }
            }
        }
    }
}
