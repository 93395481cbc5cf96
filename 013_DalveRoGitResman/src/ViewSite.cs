/*
 * Exposes a WinForms user control to COM through IViewSite, hosting a WPF Launcher inside an
 * ElementHost that fills the control. Initialize creates the launcher and host. Connect and
 * StartUp forward to the launcher, and StartUp needs Initialize to have run first. ShutDown drops
 * the launcher and tears the host down. Context-menu messages are swallowed.
 */
using SourceGit.DalveRo;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace DalveRo.Git.Resman {

    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("30329F89-ECE7-40AE-9ADC-0B47CD2CC379")]
    public class ViewSite : UserControl, IViewSite {
        public ViewSite() {
            this.InitializeComponent();
        }

        public void Initialize(object env) {
            fLauncher = new Launcher();
            ElementHost eh = new ElementHost { Dock = System.Windows.Forms.DockStyle.Fill, Child = fLauncher };
            this.Controls.Add(eh);
        }

        public void ShutDown() {
            fLauncher = null;
            _ShutDown();
        }

        public void Connect(object detailSite) {
            // Does nothing if Initialize has not run, or after ShutDown or handle destruction has
            // cleared the launcher.
            fLauncher?.Connect(detailSite);
        }

        public void StartUp() {
            // Has no null check, so calling this before Initialize or after ShutDown throws.
            fLauncher.StartUp();
        }

        protected override void OnHandleDestroyed(EventArgs e) {
            fLauncher = null; 
            base.OnHandleDestroyed(e);
        }

        protected override void WndProc(ref Message m) {
            // The message is absorbed with a zero result and never reaches base handling, so the
            // default context menu does not appear.
            if (m.Msg == WM_CONTEXTMENU) {
                m.Result = IntPtr.Zero;

                return;
            }

            base.WndProc(ref m);
        }

        private void _ShutDown() {
            // The host is captured before Controls.Clear, because _ElementHost finds it by
            // searching Controls.
            ElementHost host = _ElementHost;
            this.Controls.Clear();
            _Destroy(host);
        }

        private void _Destroy(ElementHost host) {
            if (host == null)
                return;

            System.Windows.FrameworkElement fe = host.Child as System.Windows.FrameworkElement;
            if (fe != null) {
                // Builds a delegate bound to the host's own method of that name, so the removal
                // matches any subscription with that same target and method.
                System.Windows.SizeChangedEventHandler eh = (System.Windows.SizeChangedEventHandler)Delegate.CreateDelegate(typeof(System.Windows.SizeChangedEventHandler), host, "childFrameworkElement_SizeChanged");
                fe.SizeChanged -= eh;
            }
            // The child is detached before the host is disposed.
            host.Child = null;
            host.Dispose();
            host.Parent = null;
        }

        private ElementHost _ElementHost {
            get {
                // Returns the first ElementHost among the child controls, or null if there is
                // none.
                foreach (Object obj in this.Controls) {
                    ElementHost host = obj as ElementHost;
                    if (host != null)
                        return host;
                }

                return null;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Set by Initialize, and cleared by ShutDown and OnHandleDestroyed.
        /// </summary>
        private SourceGit.DalveRo.Launcher fLauncher;

        private const int WM_CONTEXTMENU = 0x007B;

        private System.ComponentModel.IContainer components;
    }
}
