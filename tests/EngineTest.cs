using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test runs on a fresh engine stand-in with its own data folder and settings.
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "abandoned-test-" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, string> savedSettings = new Dictionary<string, string>();

        protected EngineTest()
        {
            NewRun();
            Setting("UNITY_URL_REWRITE", Example.Program.PromoUrl() + "=http://127.0.0.1:1/");
            Setting("UNITY_DATA_PATH", DataDir);
        }

        // A new run of the game: SavesManager decides the first launch once per run.
        protected static void NewRun()
        {
            typeof(SavesManager).GetField("isFirstLaunch", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // Sets an engine setting (environment variable) for this test and resets the engine.
        protected void Setting(string name, string value)
        {
            if (!savedSettings.ContainsKey(name))
            {
                savedSettings[name] = Environment.GetEnvironmentVariable(name);
            }
            Environment.SetEnvironmentVariable(name, value);
            EngineHost.Reset();
        }

        public void Dispose()
        {
            foreach (var pair in savedSettings)
            {
                Environment.SetEnvironmentVariable(pair.Key, pair.Value);
            }
            EngineHost.Reset();
            if (Directory.Exists(DataDir))
            {
                Directory.Delete(DataDir, true);
            }
        }

        // A scene object holding a component, as a scene file would.
        protected static T Make<T>(string name, GameObject parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent.transform;
            }
            return go.AddComponent<T>();
        }

        protected static GameObject Child(GameObject parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.SetActive(active);
            return go;
        }

        protected static void Set(object target, string field, object value)
        {
            EngineHost.SetField(target, field, value);
        }
    }
}
