/*
 * Tests how ShellViewModel picks between a web player and a WPF player. Both are TestPlayer
 * instances that record each call as text. Each test builds a view model with avi and wma as
 * legacy formats, sets its source, then hands SetPlayList a JSON playlist, after which one item is
 * loaded. Local paths point at real files written into a per-test folder. An item's path comes
 * either straight from the playlist or from the resolve function on the actions object given to
 * SetSource, whose JSON reply carries a path or an error.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using DalveRo.Media;
using Newtonsoft.Json;
using Xunit;

namespace Media.Tests
{
    public class ShellViewModelTests : IDisposable
    {
        /// <summary>
        /// Created in the field initializer, so each test instance (xUnit makes one per test) has
        /// its own folder for Dispose to remove.
        /// </summary>
        private readonly string fDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly TestPlayer fWeb = new TestPlayer();
        private readonly TestPlayer fWpf = new TestPlayer();

        public void Dispose() => Directory.Delete(fDir, true);

        /// <summary>
        /// http goes to the web player even when it is broken; a local file goes there only when
        /// it works and the format is not legacy.
        /// </summary>
        [Theory]
        [InlineData("http://media.test/clip.mp4", true, "web")]
        [InlineData("clip.mp4", false, "web")]
        [InlineData("clip.mp4", true, "wpf")]
        [InlineData("clip.avi", false, "wpf")]
        public void The_current_item_loads_in_the_player_its_path_calls_for(string file, bool webBroken, string expected)
        {
            fWeb.Broken = webBroken;
            // Web addresses are used as given; local names become real files in the test folder.
            var path = file.StartsWith("http") ? file : _File(file);
            var vm = _ViewModel();
            // No actions object is passed here, so the path in the playlist item is the one
            // loaded.
            vm.SetSource("doc1", null, null, null);

            // A single-item album; with no item flagged current, that item is the one loaded.
            vm.SetPlayList(JsonConvert.SerializeObject(new { album = new[] { new { id = "m1", path } } }));

            // Chooses which recorder should show the load and which must stay idle. For example,
            // clip.avi with a working web player expects wpf, because avi is listed as legacy.
            var (chosen, other) = expected == "web" ? (fWeb, fWpf) : (fWpf, fWeb);
            // Hide calls are filtered out, so they may appear anywhere; the remaining calls must
            // be Reset, Show and Load in that order.
            Assert.Equal(new[] { "Reset", "Show", "Load " + path }, chosen.Calls.FindAll(c => c != "Hide").ToArray());
            // The other player may be reset or hidden but must never be shown or loaded.
            Assert.DoesNotContain(other.Calls, c => c.StartsWith("Load") || c == "Show");
            Assert.Equal(path, vm.Status);
        }

        /// <summary>
        /// The item flagged current is the one loaded; its path comes from the host's resolver,
        /// called with the source context, and the tracks reach the web player.
        /// </summary>
        [Fact]
        public void The_playlist_resolves_the_current_item_through_the_host()
        {
            var resolved = _File("chapter2.mp4");
            var asked = new List<string>();
            dynamic actions = new ExpandoObject();
            // The resolver takes id, key scope, document, keyref and href and replies with JSON.
            // Each call is logged without the document, which is null here.
            actions.resolve = new Func<string, object, object, string, string, string>((id, ks, doc, keyref, href) =>
            {
                asked.Add(id + "|" + ks + "|" + keyref + "|" + href);
                return JsonConvert.SerializeObject(new { path = resolved });
            });
            var vm = _ViewModel();
            // The key scope "keys" reaches the resolver as its second argument, as the logged call
            // shows.
            vm.SetSource("doc1", "keys", null, (object)actions);

            vm.SetPlayList(JsonConvert.SerializeObject(new
            {
                album = new object[]
                {
                    new { id = "m1", keyref = "intro", href = "intro.mp4" },
                    new { id = "m2", keyref = "chapter", href = "chapter%202.mp4", current = true },
                },
                tracks = new[] { new { id = "t1", src = "http://media.test/en.vtt", kind = "captions", srclang = "en" } },
            }));

            // Only the current item, m2, is resolved, and its href is passed still
            // percent-encoded.
            Assert.Equal(new[] { "doc1|keys|chapter|chapter%202.mp4" }, asked);
            // The selected item's name equals its keyref.
            Assert.Equal("chapter", vm.SelectedItem.Name);
            Assert.Equal(resolved, vm.SelectedItem.Path);
            Assert.Contains("Load " + resolved, fWeb.Calls);
            // The single caption track reaches the web player, with srclang showing up as Lang.
            Assert.Equal("en", Assert.Single(fWeb.Tracks).Lang);
        }

        /// <summary>
        /// A resolver error is shown as the status and nothing is loaded.
        /// </summary>
        [Fact]
        public void A_resolver_error_shows_as_status_and_loads_nothing()
        {
            dynamic actions = new ExpandoObject();
            // The reply carries an error field instead of a path.
            actions.resolve = new Func<string, object, object, string, string, string>((id, ks, doc, keyref, href) =>
                JsonConvert.SerializeObject(new { error = "no such key" }));
            var vm = _ViewModel();
            vm.SetSource("doc1", null, null, (object)actions);

            vm.SetPlayList(JsonConvert.SerializeObject(new { album = new[] { new { id = "m1", keyref = "lost" } } }));

            // The error text becomes the status, and neither player gets a Load.
            Assert.Equal("no such key", vm.Status);
            Assert.DoesNotContain(fWeb.Calls, c => c.StartsWith("Load"));
            Assert.DoesNotContain(fWpf.Calls, c => c.StartsWith("Load"));
        }

        private ShellViewModel _ViewModel()
        {
            var settings = new Settings
            {
                LegacyVideos = new List<string> { "avi" },
                LegacyAudios = new List<string> { "wma" },
            };
            // The web player is passed first, the WPF player second.
            return new ShellViewModel(settings, fWeb, fWpf);
        }

        private string _File(string name)
        {
            var path = Path.Combine(fDir, name);
            File.WriteAllText(path, name);
            return path;
        }

        /// <summary>
        /// Records each player call as its name, plus the path for Load and Play, so tests compare
        /// call sequences as strings. SetTracks only keeps the list it was given.
        /// </summary>
        private sealed class TestPlayer : IPlayer
        {
            public List<string> Calls { get; } = new List<string>();
            public IList<TrackItem> Tracks { get; private set; }
            public bool Broken { get; set; }
            public void Purge() => Calls.Add("Purge");
            public void Reset() => Calls.Add("Reset");
            public void Hide() => Calls.Add("Hide");
            public void Show() => Calls.Add("Show");
            public void Load(string path) => Calls.Add("Load " + path);
            public void Play(string path) => Calls.Add("Play " + path);
            public void SetTracks(IList<TrackItem> tracks) => Tracks = tracks;
        }
    }
}
