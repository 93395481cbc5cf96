/*
 * Drives the MathML Site control through its message channel. The test posts messages to the
 * embedded Gecko page as the page script would, then checks the scripts the Site sends back, the
 * snapshots it reports to External, and the log. Each test gets a fresh temp folder with snapshot
 * and log folders, plus a new Site initialized with JSON settings pointing there. A static
 * AssemblyResolve handler supplies a minimal PresentationFramework when that assembly cannot be
 * found.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using DalveRo.MathML;
using Gecko;
using Newtonsoft.Json;
using Xunit;

// The Site is a WinForms control: under Mono it needs an X display (run under xvfb-run).
public class SiteTests : IDisposable
{
    public class External
    {
        /// <summary>
        /// Records each onRendered call from the Site, in order, as id and snapshot path.
        /// </summary>
        public List<(string Id, string Path)> Rendered { get; } = new List<(string, string)>();

        public void onRendered(string id, string path) => Rendered.Add((id, path));
    }

    static SiteTests()
    {
        // A static constructor runs before the first instance, so the resolver is registered
        // before any Site is made.
        AppDomain.CurrentDomain.AssemblyResolve += _WpfForMono;
    }

    // Renderer reads System.Windows.SystemParameters.PrimaryScreenWidth (WPF) for its DPI scale.
    // PresentationFramework does not exist under Mono, so there it is given that one member, the
    // screen width in logical pixels at 100% scale.
    private static Assembly _WpfForMono(object sender, ResolveEventArgs e)
    {
        // Returning null leaves every other assembly to normal resolution.
        if (!e.Name.StartsWith("PresentationFramework,"))
            return null;
        // Builds an in-memory assembly holding one abstract sealed type, the form a C# static
        // class takes. Its single static getter returns the primary screen width, fixed as a
        // constant when the assembly is built.
        var asm = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
        var type = asm.DefineDynamicModule("PresentationFramework").DefineType("System.Windows.SystemParameters", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
        var get = type.DefineMethod("get_PrimaryScreenWidth", MethodAttributes.Public | MethodAttributes.Static, typeof(double), Type.EmptyTypes);
        var il = get.GetILGenerator();
        il.Emit(OpCodes.Ldc_R8, (double)Screen.PrimaryScreen.Bounds.Width);
        il.Emit(OpCodes.Ret);
        type.CreateType();
        return asm;
    }

    private readonly string fDir = Path.Combine(Path.GetTempPath(), "MathML.Tests." + Guid.NewGuid().ToString("N"));
    private readonly External fExternal = new External();
    /// <summary>
    /// xUnit makes a new instance per test, so each test starts with its own Site and empty queues.
    /// </summary>
    private readonly Site fSite = new Site();
    private readonly GeckoWebBrowser fPage;

    public SiteTests()
    {
        Directory.CreateDirectory(Path.Combine(fDir, "ss"));
        var settings = JsonConvert.SerializeObject(new
        {
            url = new Uri(Path.Combine(fDir, "mathml.html")).AbsoluteUri,
            ff_path = Path.Combine(fDir, "firefox"),
            ss_path = Path.Combine(fDir, "ss"),
            log_path = Path.Combine(fDir, "log", "mathml.log"),
            debug = true,
        });
        fSite.Initialize(settings, fExternal, IntPtr.Zero);
        // The browser is looked up by control name so that the test can post page messages and
        // read the scripts sent to it.
        fPage = (GeckoWebBrowser)fSite.Controls["gecko"];
    }

    public void Dispose()
    {
        fSite.ShutDown();
        fSite.Dispose();
        Directory.Delete(fDir, true);
    }

    [Fact]
    public void QueuedRendersReachThePageOneByOneAndEachSnapshotIsReported()
    {
        fSite.Render("m1", "<math><mi>x</mi></math>");
        fSite.Render("m2", "<math><mi>$</mi></math>");
        // Nothing is sent before the page posts ready, so both renders stay queued.
        Assert.Empty(fPage.Scripts);

        fPage.PostMessage("call_host", "ready");
        // After ready only the first queued render goes out; m2 waits until m1 is reported
        // rendered.
        Assert.Equal(new[] { "render(`m1`, `<math><mi>x</mi></math>`);" }, fPage.Scripts);

        // Fields are kind, id, width and height. Width 20.5 ends up as a 20-pixel-wide snapshot,
        // as the size check below shows.
        fPage.PostMessage("call_host", "rendered,m1,20.5,10");
        var png = Path.Combine(fDir, "ss", "m1.png");
        Assert.Equal(new[] { ("m1", png) }, fExternal.Rendered);
        using (var image = Image.FromFile(png))
            Assert.Equal(new Size(20, 10), image.Size);
        // The $ in m2's markup is escaped with a backslash inside the backtick-quoted text.
        Assert.Equal("render(`m2`, `<math><mi>\\$</mi></math>`);", fPage.Scripts.Last());

        // The error is expected in the log as "Web Error: id - text".
        fPage.PostMessage("call_host", "error,m2,not well-formed");
        fSite.ShutDown();
        // Concatenates every file in the log folder, so the check holds whatever file name the
        // logger writes.
        var log = string.Concat(Directory.GetFiles(Path.Combine(fDir, "log")).Select(File.ReadAllText));
        Assert.Contains("Web Error: m2 - not well-formed", log);
    }

    [Fact]
    public void PreviewKeepsOnlyTheLatestUntilReadyAndTakesNoSnapshot()
    {
        // Previews sent before ready replace each other, so only p2 goes out once the page is
        // ready.
        fSite.Preview("p1", "<math/>");
        fSite.Preview("p2", "<math><mn>2</mn></math>");

        fPage.PostMessage("call_host", "ready");
        Assert.Equal(new[] { "render(`p2`, `<math><mn>2</mn></math>`);" }, fPage.Scripts);

        // A rendered preview is neither reported to External nor saved as a snapshot.
        fPage.PostMessage("call_host", "rendered,p2,20,10");
        Assert.Empty(fExternal.Rendered);
        Assert.Empty(Directory.GetFiles(Path.Combine(fDir, "ss")));
    }
}
