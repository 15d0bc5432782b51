// A stand-in for Unity's MonoBehaviour and player loop (not Unity's code). PlayerLoop is the host side: example/ and
// the tests call it in Unity's place to start a scene and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>Runs the named IEnumerator method of this script at once, up to its first yield.</summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, PlayerLoop.Members);
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            PlayerLoop.Step(new PlayerLoop.Routine(this, methodName, (IEnumerator)method.Invoke(this, arguments)));
        }

        public void StopCoroutine(string methodName)
        {
            PlayerLoop.Stop(r => r.script == this && r.name == methodName);
        }

        internal void Send(string message)
        {
            GetType().GetMethod(message, PlayerLoop.Members, null, Type.EmptyTypes, null)?.Invoke(this, null);
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            return copy;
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

    public sealed class WaitForEndOfFrame
    {
    }

    public static class PlayerLoop
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;

        internal sealed class Routine
        {
            internal readonly MonoBehaviour script;
            internal readonly string name;
            internal readonly IEnumerator body;
            internal int frame;
            internal float due;
            internal bool atEndOfFrame, stopped;

            internal Routine(MonoBehaviour script, string name, IEnumerator body)
            {
                this.script = script;
                this.name = name;
                this.body = body;
            }
        }

        /// <summary>Host side: forgets the scene that was there, as loading a new one does, and starts time at 0.</summary>
        public static void NewScene()
        {
            objects.Clear();
            scripts.Clear();
            Stop(r => true);
            frameCount = 0;
            Time.time = 0;
            Input.EndFrame();
        }

        /// <summary>
        /// Host side: one frame of 1/60 s. Start for scripts not yet started, then the coroutines due, then those
        /// waiting for the end of the frame; button presses and releases count in this frame only.
        /// </summary>
        public static void RunFrame()
        {
            frameCount++;
            Time.time = frameCount / 60f;
            foreach (MonoBehaviour script in scripts.Where(s => !s.started && s.gameObject.activeInHierarchy).ToList())
            {
                script.started = true;
                script.Send("Start");
            }
            foreach (Routine routine in routines.Where(r => !r.atEndOfFrame && r.frame < frameCount && r.due <= Time.time).ToList())
                Step(routine);
            foreach (Routine routine in routines.Where(r => r.atEndOfFrame).ToList())
                Step(routine);
            Input.EndFrame();
        }

        internal static void Awaken(MonoBehaviour script)
        {
            script.awoken = true;
            scripts.Add(script);
            script.Send("Awake");
        }

        internal static void Disable(MonoBehaviour script)
        {
            script.Send("OnDisable");
            Stop(r => r.script == script);
        }

        internal static void Stop(Func<Routine, bool> which)
        {
            foreach (Routine routine in routines.Where(which).ToList())
            {
                routine.stopped = true;
                routines.Remove(routine);
            }
        }

        /// <summary>Runs a coroutine, unless stopped since, to its next yield and notes when it is due again.</summary>
        internal static void Step(Routine routine)
        {
            if (routine.stopped)
                return;
            if (!routines.Contains(routine))
                routines.Add(routine);
            if (!routine.body.MoveNext() || routine.stopped)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frameCount;
            routine.atEndOfFrame = routine.body.Current is WaitForEndOfFrame;
            routine.due = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }
}
