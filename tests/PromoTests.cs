/*
 * Tests PromoManager end to end: a local HttpListener serves a YAML config and three generated
 * PNGs, and the engine's URL rewrite points the promo address at it. Each test boots the loader
 * scene and checks which promo images show and which store URLs clicks open. It also checks which
 * files were fetched from the server or cached on disk. Serve builds the server and its files,
 * Boot starts a fresh run and returns the menu, and the asserts read the engine log and the
 * server's request list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Abandoned.Controllers;
using Example;
using FenleZo.Abandoned.Model.Managers;
using FenleZo.Abandoned.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // PromoManager against a promo server on 127.0.0.1, reached through the engine's URL rewrite.
    public class PromoTests : EngineTest
    {
        // Serves its files (at most 100 requests) and records the paths asked for.
        sealed class Server : IDisposable
        {
            /// <summary>
            /// Keyed by URL path with its leading slash, such as "/f.png"; tests may replace
            /// entries between boots, and the listener loop looks them up on each request.
            /// </summary>
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            public readonly List<string> Requests = new List<string>();
            readonly HttpListener http = new HttpListener();
            public readonly string Url;

            public Server()
            {
                // Binding port 0 lets the OS pick a free loopback port; the probe is stopped so
                // HttpListener can take that port for its prefix.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                http.Prefixes.Add(Url);
                http.Start();
                Task.Run(async () =>
                {
                    // After 100 requests the loop and its task end, and later requests get no
                    // reply.
                    for (int i = 0; i < 100; i++)
                    {
                        var c = await http.GetContextAsync();
                        var path = c.Request.Url.AbsolutePath;
                        // Requests is locked because the loop runs on a pool thread while the test
                        // reads the list.
                        lock (Requests) Requests.Add(path);
                        // Unknown paths get a 404 but are still recorded, so a test can assert
                        // that a path was never asked for.
                        if (Files.TryGetValue(path, out var body)) c.Response.OutputStream.Write(body);
                        else c.Response.StatusCode = 404;
                        c.Response.Close();
                    }
                });
            }

            public void Dispose() => http.Close();
        }

        // A grey PNG of the given size (chunk CRCs left zero: the image reader skips them).
        static byte[] Png(int w, int h)
        {
            var pixels = new MemoryStream();
            // Each row is one extra byte plus w bytes, all zero, so Png(5, 3) compresses 18 zero
            // bytes; the ZLibStream is disposed before ToArray so its compressed data is flushed.
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest)) z.Write(new byte[(w + 1) * h]);
            // Width and height go into the low byte of four-byte fields, so w and h must stay
            // below 256.
            return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }.Concat(Chunk("IHDR", new byte[] { 0, 0, 0, (byte)w, 0, 0, 0, (byte)h, 8, 0, 0, 0, 0 }))
                .Concat(Chunk("IDAT", pixels.ToArray())).Concat(Chunk("IEND", new byte[0])).ToArray();
        }

        /// <summary>
        /// Layout is a four-byte length, the ASCII type, the data, then four zero bytes where the
        /// CRC goes; only the length's low byte is used, so data must be under 256 bytes.
        /// </summary>
        static byte[] Chunk(string type, byte[] data) => new byte[] { 0, 0, 0, (byte)data.Length }.Concat(Encoding.ASCII.GetBytes(type)).Concat(data).Concat(new byte[4]).ToArray();

        /// <summary>
        /// A null front writes the key with no value; otherwise the name is quoted. Each of start,
        /// promo and end gets an appstore and a googleplay URL ending in its own name, so
        /// Config("f.png") names f.png, p.png and e.png.
        /// </summary>
        static byte[] Config(string front) => Encoding.UTF8.GetBytes((front == null ? "image-frontscreen:\n" : "image-frontscreen: '" + front + "'\n")
            + "image-promo: p.png\nimage-endscreen: e.png\n" + string.Concat(new[] { "start", "promo", "end" }
            .Select(s => "url-" + s + "-appstore: https://apps.apple.com/" + s + "\nurl-" + s + "-googleplay: https://play.google.com/" + s + "\n")));

        Server Serve(string front)
        {
            var server = new Server();
            server.Files["/config.yaml"] = Config(front);
            server.Files["/f.png"] = Png(5, 3);
            server.Files["/p.png"] = Png(6, 4);
            server.Files["/e.png"] = Png(7, 5);
            // Maps Program.PromoUrl() onto the local server in from=to form, so the game's promo
            // requests land here; the caller disposes the returned server.
            Setting("UNITY_URL_REWRITE", Program.PromoUrl() + "=" + server.Url);
            return server;
        }

        // A new run of the game on this platform, past the auto-saves screen (the menu opened in a chapter scene).
        MenuController Boot(string platform, string scene = "Loader")
        {
            NewRun();
            Setting("UNITY_PLATFORM", platform);
            var menu = LoaderScene.Build();
            EngineHost.SceneName = scene;
            EngineHost.Frame();
            // In a chapter scene the main menu is opened explicitly before time advances.
            if (scene != "Loader")
            {
                menu.mainMenuScreen.OpenMenu();
            }
            // 2.2 seconds of engine time pass before the menu is returned, and the asserts that
            // follow rely on that much having run.
            EngineHost.Run(2.2f);
            return menu;
        }

        static bool Visible(Image image) => image.transform.parent.gameObject.activeSelf;

        /// <summary>
        /// Clicks are checked through the OpenURL line they log.
        /// </summary>
        static string LastLine => EngineHost.Log.Last();

        [Fact]
        public void Promo()
        {
            // Android boots use the googleplay URLs, and IPhonePlayer boots use the appstore ones.
            using var server = Serve("f.png");
            var menu = Boot("Android");
            var promo = PromoManager.Instance;
            // The front image comes from f.png, whose width of 5 tells it apart from p.png (6) and
            // e.png (7).
            Assert.True(Visible(promo.frontImage));
            Assert.Equal(5, promo.frontImage.overrideSprite.texture.width);
            Assert.False(Visible(promo.promoImage));
            // e.png is already stored under DataDir/promo on the first boot, before any end screen
            // exists.
            Assert.True(File.Exists(Path.Combine(DataDir, "promo", "e.png")));
            promo.FrontClick();
            Assert.Equal("OpenURL https://play.google.com/start", LastLine);
            // The end image is shown once an object named EndScreen carrying PromoEndActivator
            // exists.
            new GameObject("EndScreen").AddComponent<PromoEndActivator>();
            Assert.True(Visible(promo.endImage));
            promo.EndClick();
            Assert.Equal("OpenURL https://play.google.com/end", LastLine);
            Assert.False(Visible(promo.endImage));
            Assert.True(LoaderScene.View(menu.mainMenuScreen).activeSelf);
            menu.mainMenuScreen.OpenPlay();
            Assert.False(Visible(promo.frontImage));

            // With noAds set, and then in scene ta1, the promo image stays hidden. The third
            // IPhonePlayer boot is the first to show it, and once clicked it stays hidden on the
            // next boot.
            PlayerPrefs.SetInt("noAds", 1);
            Boot("IPhonePlayer");
            Assert.True(Visible(PromoManager.Instance.frontImage));
            Assert.False(Visible(PromoManager.Instance.promoImage));
            PlayerPrefs.DeleteKey("noAds");
            Boot("IPhonePlayer", "ta1");
            Assert.True(Visible(PromoManager.Instance.frontImage));
            Assert.False(Visible(PromoManager.Instance.promoImage));
            Boot("IPhonePlayer");
            promo = PromoManager.Instance;
            Assert.True(Visible(promo.promoImage));
            Assert.Equal(6, promo.promoImage.overrideSprite.texture.width);
            promo.PromoClick();
            Assert.Equal("OpenURL https://apps.apple.com/promo", LastLine);
            Assert.False(Visible(promo.promoImage));
            Boot("IPhonePlayer");
            Assert.False(Visible(PromoManager.Instance.promoImage));
            // Four requests across five boots: the config and each image were fetched once, and
            // later boots used what the first boot stored.
            Assert.Equal(new[] { "/config.yaml", "/f.png", "/p.png", "/e.png" }, server.Requests);
            Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Exception"));
        }

        [Fact]
        public void PromoImageNames()
        {
            using var server = Serve(null);
            // Null, parent-relative, rooted, drive-relative and backslash-climbing names are each
            // refused: the config still loads, but no front image is named, fetched or shown.
            foreach (var name in new[] { null, "../x.png", "/etc/x", "c:x", "a\\..\\..\\x.png" })
            {
                server.Files["/config.yaml"] = Config(name);
                // Deleted so each boot reads this pass's config.
                PlayerPrefs.DeleteKey("storagePromoConfig");
                Boot("Android");
                var promo = PromoManager.Instance;
                Assert.True(promo.IsLoaded);
                Assert.True(string.IsNullOrEmpty(promo.frontImageName));
                Assert.False(Visible(promo.frontImage));
            }
            // No path containing x and no bare "/" was requested, so neither a refused name nor an
            // empty one reached the server.
            Assert.DoesNotContain(server.Requests, r => r.Contains("x") || r == "/");
            // Only the promo and end images were cached.
            Assert.Equal(new[] { "e.png", "p.png" }, Directory.GetFiles(Path.Combine(DataDir, "promo")).Select(Path.GetFileName).OrderBy(f => f));
        }
    }
}
