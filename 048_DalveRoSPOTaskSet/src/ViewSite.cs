using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Autofac;
using DalveRo.Kit.Events;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.TaskSet
{
    /// <summary>
    /// The task-manager pane the editor hosts: a WinForms control holding the WPF shell view. The
    /// host passes AsConnectable() to Runner.Connect, which hands over a child scope of the
    /// add-in's container; the shell comes from that scope, and the scope ends with the pane.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B470B589-4529-4771-A72B-8579FBB385AD")]
    public class ViewSite : UserControl, IViewSite, IConnectable
    {
        private ILifetimeScope fScope;
        private IPubSub fPubSub;
        private ShellViewModel fShell;
        private System.ComponentModel.IContainer components;

        public ViewSite() => InitializeComponent();

        public IConnectable AsConnectable() => this;

        public void Connect(object feed, object env)
        {
            fScope = (ILifetimeScope)feed;
            fPubSub = fScope.Resolve<IPubSub>();
            fPubSub.Subscribe<Shutdown>(_Handle);
            fShell = fScope.Resolve<ShellViewModel>();
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = new ShellView { DataContext = fShell } });
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            _Shutdown();
            base.OnHandleDestroyed(e);
        }

        private void _Handle(Shutdown e) => _Shutdown();

        /// <summary>
        /// Both the Shutdown message and the handle's end lead here; the second call does nothing.
        /// </summary>
        private void _Shutdown()
        {
            fPubSub?.Purge();
            fPubSub = null;
            fShell?.Purge();
            fShell = null;
            fScope?.Dispose();
            fScope = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
