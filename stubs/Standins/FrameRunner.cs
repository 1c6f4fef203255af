// Stands in for the packages' own update loops: a hidden runner giving the stand-ins per-frame work and next-frame answers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Standins
{
    internal class FrameRunner : MonoBehaviour
    {
        static FrameRunner runner;
        static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        internal static event Action Tick;

        static FrameRunner()
        {
            EngineHost.Resetting += () => { later.Clear(); runner = null; };
        }

        internal static void Ensure()
        {
            if (runner) return;
            runner = new GameObject("[Stand-in runner]").AddComponent<FrameRunner>();
            DontDestroyOnLoad(runner);
        }

        // Runs the action in the runner's Update of a later frame than this one.
        internal static void Later(Action action)
        {
            Ensure();
            later.Add(new KeyValuePair<int, Action>(EngineHost.frame, action));
        }

        void Update()
        {
            var due = later.FindAll(p => p.Key < EngineHost.frame);
            later.RemoveAll(p => p.Key < EngineHost.frame);
            foreach (var p in due) p.Value();
            Tick?.Invoke();
        }
    }
}
