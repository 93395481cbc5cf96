/*
 * Drives an embedded Gecko browser that typesets MathML. Host calls become JavaScript render(id,
 * mathml) calls, and comma-separated messages posted back on the call_host channel drive
 * everything else. Until the page reports ready, only the latest preview is held and render
 * requests collect in a queue; the ready message then flushes whichever mode was last requested.
 * Render items run one at a time: each rendered reply snapshots the page to a PNG, hands its path
 * to the host's onRendered, then starts the next. A save message asks the user for a path and
 * writes a DPI-scaled capture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Gecko;
using DalveRo.Kit.Extensions;
using DalveRo.Log;

namespace DalveRo.MathML
{
    ////////

    internal sealed class Renderer
    {

        ////////

        private enum Mode
        {
            None,
            Preview,
            Render,
        }

        ////////

        private object fExternal;
        private GeckoWebBrowser fGecko;
        private SeriLogger fLogger;
        /// <summary>
        /// Pending render items; only one is sent to the page at a time, and the rest wait for its
        /// rendered reply.
        /// </summary>
        private Queue<MathItem> fRenderItems = new Queue<MathItem>();
        private string fSnapshotDir;
        private IntPtr fXWin;
        /// <summary>
        /// Last requested mode; it decides what the ready message flushes and whether rendered
        /// replies are acted on.
        /// </summary>
        private Mode fMode;
        /// <summary>
        /// Set by the page's ready message; until then no script is evaluated.
        /// </summary>
        private bool fWebReady;
        /// <summary>
        /// True while a sent item awaits its rendered reply, so Render only enqueues.
        /// </summary>
        private bool fRendering;
        /// <summary>
        /// Screen scaling ratio, used to enlarge images written by the save command.
        /// </summary>
        private double fScale = 1.0;
        /// <summary>
        /// Latest preview requested before the page was ready; later requests overwrite it.
        /// </summary>
        private MathItem fPreviewItem;

        ////////

        public Renderer(object external, GeckoWebBrowser gecko, SeriLogger logger, string snapshotDir, IntPtr xwin)
        {
            fExternal = external;
            fGecko = gecko;
            fLogger = logger;
            fSnapshotDir = snapshotDir;
            fXWin = xwin;

            _Initialize();
        }

        //Do not use [STAThread] with GeckFx and Winform.
        private void _Initialize()
        {
            GeckoPreferences.User["devtools.chrome.enabled"] = true;
            GeckoPreferences.User["devtools.debugger.remote-enabled"] = true;

            // The Renderer is built before Site navigates, so this handler is attached in time for
            // the first page load.
            fGecko.Navigated += _Gecko_Navigated;

            var primary_screen_width = Screen.PrimaryScreen.Bounds.Width;
            // Ratio of the two primary-screen widths, truncated to two decimals: 1920 and 1280
            // give (int)150 / 100 = 1.5; equal widths give 1.0, which makes saves skip resizing.
            fScale = (int)(100 * primary_screen_width / System.Windows.SystemParameters.PrimaryScreenWidth) / 100d;


            // With no configured directory, snapshots go to a DalveRo_MathML folder under the temp
            // path; CreateDirectory does nothing if it already exists.
            if (string.IsNullOrEmpty(fSnapshotDir))
            {
                var path = Path.GetTempPath();
                fSnapshotDir = Path.Combine(path, "DalveRo_MathML");
                Directory.CreateDirectory(fSnapshotDir);
            }
        }

        //////// Public

        public void ShutDown()
        {
            // Resetting the mode first means any rendered reply still arriving is ignored by
            // _OnRendered.
            fMode = Mode.None;
            _ClearPreviewWork();
            _ClearRenderWork();

            fExternal = null;

            //Event handlers MUST be removed! Otherwise DalveRo crashes.
            fGecko?.RemoveMessageEventListener("call_host");

            fGecko?.Dispose();
            fLogger?.Dispose();

            fExternal = null;
            fGecko = null;
            fLogger = null;
        }

        public void Preview(string id, string mathml)
        {
            // The mode is set before the readiness check so that the ready message knows to flush
            // the held preview.
            fMode = Mode.Preview;

            if (!fWebReady)
            {
                fLogger.Info($"Preview: pending {id}, web not ready");

                // Overwrites any earlier pending preview, so only the latest is shown once the
                // page is ready.
                fPreviewItem = new MathItem { Id = id, MathML = mathml };
                return;
            }

            //Log
            fLogger.Info($"Preview: {id}");

            ////

            _ClearRenderWork();

            // The render queue was just discarded and fRendering cleared, so a preview cancels a
            // batch in progress; id and MathML are escaped to sit inside backtick template
            // literals.
            var js = $"render(`{_EscapeJs(id)}`, `{_EscapeJs(mathml)}`);";
            _CallWeb(js);
        }

        public void Render(string id, string mathml)
        {
            // Render mode makes later rendered replies produce snapshots and lets the ready
            // message start the queue.
            fMode = Mode.Render;

            //Preview does not work once render begins.
            _ClearPreviewWork();

            //Log
            fLogger.Info($"Enqueue: {id}");

            ////

            fRenderItems.Enqueue(new MathItem { Id = id, MathML = mathml });

            // Before ready, items only accumulate; _OnReady starts them in order.
            if (!fWebReady)
            {
                return;
            }

            // While one item awaits its rendered reply, the new one waits; _OnRendered pulls it.
            if (fRendering)
            {
                return;
            }

            _Render();
        }

        private void _Render()
        {
            // An empty queue ends the batch: the mode returns to None and later rendered replies
            // are ignored.
            if (fRenderItems.Count == 0)
            {
                fMode = Mode.None;
                fRendering = false;

                return;
            }

            fRendering = true;

            ////

            var work = fRenderItems.Dequeue();

            //Log
            fLogger.Info($"Render: {work.Id}");

            ////

            _RenderCore(work);
        }

        private void _RenderCore(MathItem item)
        {
            // The batch advances only when a rendered message for this item comes back through
            // _HandleWeb.
            var js = $"render(`{_EscapeJs(item.Id)}`, `{_EscapeJs(item.MathML)}`);";
            _CallWeb(js);
        }

        //////// private

        private static string _EscapeJs(string text)
        {
            // Null and empty text both become an empty literal.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Backslashes are doubled first so the escapes added for backtick and dollar are not
            // doubled again; a`b$c becomes a\`b\$c, which can neither close the template literal
            // nor open a ${} interpolation.
            return text.Replace("\\", "\\\\").Replace("`", "\\`").Replace("$", "\\$");
        }

        private void _ClearPreviewWork()
        {
            fPreviewItem = null;
        }

        private void _ClearRenderWork()
        {
            fRenderItems.Clear();
            // Clearing the flag lets the next Render call send at once instead of waiting for a
            // reply that _OnRendered would drop.
            fRendering = false;
        }

        private string _CallWeb(string js)
        {
            var ret = string.Empty;
            // Before the ready message nothing is evaluated and an empty string is returned.
            if (!fWebReady)
            {
                return ret;
            }

            //Execute script in current context
            using (var ctx = new AutoJSContext(fGecko.Window))
            {
                // The script's result text lands in ret; both callers here ignore it.
                ctx.EvaluateScript(js, out ret);
            }

            return ret;
        }

        //////// Event

        //Document UI Hander

        private void _Gecko_Navigated(object sender, GeckoNavigatedEventArgs e)
        {
            // Runs on each navigation, so each loaded page gets a call_host listener whose
            // messages go to _HandleWeb.
            fGecko.AddMessageEventListener("call_host", _HandleWeb);
        }

        private void _FlushPreview()
        {
            // The pending item is cleared before calling Preview, which, with the page now ready,
            // sends it at once.
            var item = fPreviewItem;
            if (item == null)
            {
                return;
            }

            fPreviewItem = null;

            Preview(item.Id, item.MathML);
        }

        //JS Handler

        private void _HandleWeb(string msg)
        {
            // A message is a command and then its arguments: rendered,eq1,120.5,40 gives id eq1,
            // width 120.5 and height 40. Arguments that contain commas change the count, and the
            // length checks below then drop the message.
            var args = msg.Split(',');
            var len = args.Length;
            var cmd = args[0];

            switch (cmd)
            {
                case "ready":
                    {
                        _OnReady();
                    }
                    break;

                case "rendered":
                    {
                        if (len != 4)
                        {
                            return;
                        }

                        ////

                        var id = args[1];
                        // Invariant culture keeps the dot as the decimal separator whatever the
                        // system locale.
                        var w = double.Parse(args[2], CultureInfo.InvariantCulture);
                        var h = double.Parse(args[3], CultureInfo.InvariantCulture);

                        ////

                        _OnRendered(id, w, h);
                    }
                    break;

                case "save":
                    {
                        if (len != 3)
                        {
                            return;
                        }

                        ////

                        var w = double.Parse(args[1], CultureInfo.InvariantCulture);
                        var h = double.Parse(args[2], CultureInfo.InvariantCulture);

                        ////

                        _OnSave(w, h);
                    }
                    break;

                case "error":
                    {
                        if (len != 3)
                        {
                            return;
                        }

                        var id = args[1];
                        var err = args[2];
                        _OnWebError(id, err);
                    }
                    break;

                default: break;
            }
        }

        private void _OnReady()
        {
            // The mode chooses what was waiting: the held preview or the render queue; with None
            // nothing runs.
            fWebReady = true;

            switch (fMode)
            {
                case Mode.Preview:
                    _FlushPreview();
                    break;

                case Mode.Render:
                    _Render();
                    break;

                default:
                    break;
            }
        }

        private void _OnRendered(string id, double w, double h)
        {
            // Replies outside Render mode, including those after a preview or shutdown, are
            // dropped.
            if (fMode != Mode.Render)
            {
                return;
            }

            // A failed capture gives a null path, which is still passed to the host, and the batch
            // moves on.
            var snapshot = _Snapshot(id, w, h);

            //Log
            fLogger.Info($"Rendered: {id} - {snapshot} - {w} - {h}");

            ////

            dynamic xml = fExternal;
            // The host object is reached late-bound and must expose onRendered(id, path); the next
            // queued item starts afterwards.
            xml.onRendered(id, snapshot);

            ////

            _Render();
        }

        private void _OnSave(double w, double h)
        {
            try
            {
                var sfd = new SaveFileDialog
                {
                    Title = "Save MathML as Image",
                    Filter = "PNG files (*.png)|",
                    DefaultExt = "png",
                    OverwritePrompt = true,
                };

                var xwin = NativeWindow.FromHandle(fXWin);

                // Cancelling ends the save without writing anything.
                if (sfd.ShowDialog(xwin) != DialogResult.OK)
                {
                    return;
                }

                //Output
                var path = sfd.FileName;

                // The capture covers w by h pixels of the page from its top-left corner.
                using (var image = _PrintWindow(w, h))
                {
                    // At scale 1.0 the capture is written as is; otherwise it is resized, so 200
                    // by 100 at 1.5 becomes 300 by 150, with fractions truncated.
                    if (fScale == 1.0)
                    {
                        image.Save(path, ImageFormat.Png);
                    }
                    else
                    {
                        //Apply high DPI correction
                        var width = (int)(image.Width * fScale);
                        var height = (int)(image.Height * fScale);

                        using (var scaled = new Bitmap(image, new Size(width, height)))
                        {
                            scaled.Save(path, ImageFormat.Png);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the dialog, the capture or the write is only logged.
                fLogger.Error(ex, "");
            }
        }

        /// <summary>
        /// Page errors are logged at Info level, and nothing else happens.
        /// </summary>
        private void _OnWebError(string id, string err)
        {
            //Log
            fLogger.Info($"Web Error: {id} - {err}");
        }

        //////// Snapshot

        private string _Snapshot(string id, double w, double h)
        {
            // Capture or write failures are logged and turned into a null path.
            try
            {
                using (var image = _PrintWindow(w, h))
                {
                    return _Save(id, image);
                }
            }
            catch (Exception ex)
            {
                fLogger.Error(ex, "");
            }

            return null;
        }

        //CanvasWindowsPrintWindow fails or renders nil image sometimes.
        //CanvasPrintWindow works better. It draws visible elements only.
        private Bitmap _PrintWindow(double w, double h)
        {
            var creator = new ImageCreator(fGecko);
            // Width and height are truncated to whole pixels, so 120.7 becomes 120.
            var data = creator.CanvasGetPngImage(0, 0, (uint)w, (uint)h);

            // The stream stays open because a bitmap from Image.FromStream needs its stream for
            // its lifetime.
            var stream = new MemoryStream(data);
            return Image.FromStream(stream) as Bitmap;
        }

        private string _Save(string id, Bitmap image)
        {
            // The file is named after the id plus .png, passed through EnsureValidFSName, in the
            // snapshot directory; the full path is what the host receives.
            var safe_id = (id + ".png").EnsureValidFSName();
            var path = Path.Combine(fSnapshotDir, safe_id);
            image.Save(path, ImageFormat.Png);
            return path;
        }
    }
}
