using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Autofac;
using DalveRo.Kit.Events;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.WorkSet.Browser;

namespace DalveRo.SPO.WorkSet
{
    /// <summary>
    /// The work-set pane the editor hosts: a WinForms control holding the WPF pane view. The host
    /// passes AsConnectable() to Runner.Connect, which hands over a child scope of the add-in's
    /// container; the pane model comes from that scope, and the scope ends with the pane.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C40FD08C-85C7-4F4B-8F18-E42DB44394AC")]
    public class ViewSite : UserControl, IViewSite, IConnectable
    {
        private ILifetimeScope fScope;
        private IPubSub fPubSub;
        private DocbasePaneModel fPane;
        private System.ComponentModel.IContainer components;

        public ViewSite() => InitializeComponent();

        public IConnectable AsConnectable() => this;

        public void Connect(object feed, object env)
        {
            fScope = (ILifetimeScope)feed;
            fPubSub = fScope.Resolve<IPubSub>();
            fPubSub.Subscribe<Shutdown>(_Handle);
            fPane = fScope.Resolve<DocbasePaneModel>();
            _Display();
        }

        /// <summary>
        /// "Configure" sets the fields of the docbase list from a field file (args.viewFieldsPath).
        /// Other actions do nothing; the reply is always empty.
        /// </summary>
        public string Execute(object args)
        {
            var action = (string)((dynamic)args).action;
            switch (action)
            {
                case "Configure":
                    fPane?.Configure((string)((dynamic)args).viewFieldsPath);
                    break;
            }
            return string.Empty;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            _Shutdown();
            base.OnHandleDestroyed(e);
        }

        private void _Handle(Shutdown e) => _Shutdown();

        private void _Display()
        {
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = new DocbasePane { DataContext = fPane } });
        }

        /// <summary>
        /// Both the Shutdown message and the handle's end lead here; the second call does nothing.
        /// </summary>
        private void _Shutdown()
        {
            fPubSub?.Purge();
            fPubSub = null;
            fPane?.Purge();
            fPane = null;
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
