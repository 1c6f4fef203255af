using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using FenleZo.Abandoned.Model.Managers;
using FenleZo.Abandoned.UI;
using FenleZo.Abandoned.UI.Screens;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The start: does the engine's part for the mobile game's Loader scene and runs its frames in real time.
    /// Each line of standard input, one a frame, is a key name (as KeyCode spells it), pressed in the next frame,
    /// or else a button's name, the first such shown button clicked in the next frame.
    /// </summary>
    public static class Program
    {
        private const float FrameTime = 0.02f;
        private const double SecondsAfterInput = 5;
        private const string LocalPromoServer = "http://127.0.0.1:8000/";

        public static void Main()
        {
            var keys = new ConcurrentQueue<string>();
            var inputEnded = new ManualResetEventSlim();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    keys.Enqueue(line.Trim());
                }
                inputEnded.Set();
            }) { IsBackground = true }.Start();

            if (Environment.GetEnvironmentVariable("UNITY_URL_REWRITE") == null)
            {
                // The promo server's fixed host is reached on this machine unless the setting says otherwise.
                Environment.SetEnvironmentVariable("UNITY_URL_REWRITE", PromoUrl() + "=" + LocalPromoServer);
            }
            EngineHost.Reset();
            MenuController menu = LoaderScene.Build();
            var clock = Stopwatch.StartNew();
            double endAt = double.MaxValue;
            double gameTime = 0;
            string shown = null;
            while (!EngineHost.QuitRequested && clock.Elapsed.TotalSeconds < endAt)
            {
                if (keys.TryDequeue(out string name))
                {
                    if (Enum.TryParse(name, out KeyCode key))
                    {
                        EngineHost.PressKey(key);
                    }
                    else if (name.Length > 0 && !EngineHost.Click(name))
                    {
                        Console.WriteLine("No button shown: " + name);
                    }
                }
                if (inputEnded.IsSet && endAt == double.MaxValue)
                {
                    endAt = clock.Elapsed.TotalSeconds + SecondsAfterInput;
                }
                EngineHost.Frame(FrameTime);
                gameTime += FrameTime;
                string screen = ActiveScreen(menu);
                if (screen != shown)
                {
                    shown = screen;
                    if (screen != null)
                    {
                        Console.WriteLine("Screen: " + screen);
                    }
                }
                double wait = gameTime - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
            Console.WriteLine(EngineHost.QuitRequested ? "Quit" : "Input ended");
        }

        public static string PromoUrl()
        {
            return (string)typeof(PromoManager).GetField("PROMO_URL", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private static string ActiveScreen(MenuController menu)
        {
            BaseScreen[] screens = { menu.loaderScreen, menu.autoSavesScreen, menu.mainMenuScreen, menu.playScreen, menu.shopScreen,
                menu.settingsScreen, menu.languageScreen, menu.infoScreen, menu.walkthroughScreen, menu.helpScreen, menu.hintsScreen };
            // A chapter's Play loads its scene, which is not here: the menu is then gone.
            foreach (var screen in screens)
            {
                if (screen && LoaderScene.View(screen).activeSelf)
                {
                    return screen.name + " (" + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name)) + ")";
                }
            }
            return null;
        }
    }
}
