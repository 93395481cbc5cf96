/*
 * A Windows Forms user control, exposed to COM through the dual interface IViewSite, that hosts a
 * WPF Launcher inside an ElementHost. The COM client calls Initialize to create the Launcher and a
 * host that fills the control. DetailSite hands back that Launcher, and ShutDown drops it and
 * tears the host down. fLauncher is null before Initialize and after ShutDown or handle
 * destruction.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows;

using SourceGit.DalveRo.Details;

namespace DalveRo.Git.Taskman
{
    /// <summary>
    /// The fixed Guid gives COM clients a stable class id, and ClassInterfaceType.None exposes only
    /// IViewSite's members.
    /// </summary>
    [Guid("57114007-0738-43E5-902A-E663051E3258")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ViewSite : UserControl, IViewSite
    {
        /// <summary>
        /// While this is null, DetailSite returns null.
        /// </summary>
        private Launcher fLauncher = null;

        //  WM_CONTEXTMENU
        private const int WM_CONTEXTMENU = 0x0000007B;

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ViewSite()
        {
            InitializeComponent();
        }

        /// <summary>
        /// env is not read here.
        /// </summary>
        public void Initialize(object env)
        {
            fLauncher = new Launcher();

            ElementHost host = new ElementHost()
            {
                Dock = DockStyle.Fill,
                Child = fLauncher
            };

            this.Controls.Add(host);
        }

        public void ShutDown()
        {
            fLauncher = null;
            _ShutDown();
        }

        /// <summary>
        /// Returns the Launcher as a plain object, so COM callers receive it late-bound.
        /// </summary>
        public object DetailSite()
        {
            return this.fLauncher;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            fLauncher = null;
            base.OnHandleDestroyed(e);
        }

        protected override void WndProc(ref Message m)
        {
            // Setting a zero result and returning without calling base suppresses the context
            // menu.
            if (m.Msg == WM_CONTEXTMENU)
            {
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }

        #region TAKE   清除宿主环境
        private void _ShutDown()
        {
            // The host is captured before Controls.Clear so it can still be detached and disposed
            // after removal.
            ElementHost clearHost = _ElementHost;
            this.Controls.Clear();
            _Destroy(clearHost);
        }

        private void _Destroy(ElementHost host)
        {
            if (host == null)
            {
                return;
            }

            if (host.Child is FrameworkElement childFrameworkElement)
            {
                // Builds a handler bound to the host's method of that name, so the same handler
                // can be removed from the child's SizeChanged event before Child is cleared.
                SizeChangedEventHandler sizeChanged = (SizeChangedEventHandler)
                    Delegate.CreateDelegate(typeof(SizeChangedEventHandler), host, "childFrameworkElement_SizeChanged");
                childFrameworkElement.SizeChanged -= sizeChanged;
            }
            host.Child = null;
            host.Dispose();
            host.Parent = null;
        }

        /// <summary>
        /// Returns the first ElementHost among the child controls, or null if there is none.
        /// </summary>
        private ElementHost _ElementHost  
        {
            get
            {
                foreach (var control in this.Controls)
                {
                    if(control is ElementHost)
                    {
                        return (ElementHost)control;
                    }
                }
                return null;
            }
        }
        #endregion

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 
        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }

    [Guid("FBA383BE-4FA8-4A80-83D6-3CB1C0CFE97D")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IViewSite
    {
        /// <summary>
        /// The fixed DispIds keep late-bound dispatch numbers stable for callers.
        /// </summary>
        [System.Runtime.InteropServices.DispId(0)]
        void Initialize(object env);

        [System.Runtime.InteropServices.DispId(1)]
        void ShutDown();

        [System.Runtime.InteropServices.DispId(2)]
        object DetailSite();
    }
}
