/*
 * Hosts the task manager UI inside a COM-visible WinForms control. Connect builds an Autofac
 * container from the caller's logger, event bus, images and text services plus the module's own
 * registrations. It then resolves the publish/subscribe hub, subscribes to the Shutdown command
 * and embeds the resolved WPF ShellView through an ElementHost. Teardown runs on a Shutdown
 * command or when the window handle is destroyed, and both paths share one routine that purges the
 * hub and disposes the container.
 */
using Autofac;
using Autofac.Extras.AggregateService;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.Kit.Events;

namespace DalveRo.DS.Taskman
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7C6DEC7D-0DC8-4574-9DC3-64D81867DF03")]
    [ComVisible(true)]
    public class AppSite : UserControl, IAppSite, IConnectable
    {
        private IContainer fContainer;
        private IPubSub fPubSub;
        private System.ComponentModel.IContainer components;

        public AppSite() => InitializeComponent();

        public IConnectable AsConnectable() => this;

        /// <summary>
        /// The four steps must run in this order, because each one uses state set by the one before
        /// it: first the container, then the hub.
        /// </summary>
        public void Connect(object logger, object eventBus, object images, object nls)
        {
            // The `as` casts give null for arguments of any other type, and that null is passed on
            // to _Wire.
            _Wire(logger as Log.IXLogger, eventBus as IEventAggregator, images as IImages, nls as INls);
            _Initialize();
            _Subscribe();
            _Display();
        }

        protected override void OnHandleDestroyed(System.EventArgs e)
        {
            _Shutdown();

            base.OnHandleDestroyed(e);
        }

        private void _Handle(Shutdown cmd) => _Shutdown();

        private void _Wire(Log.IXLogger logger, IEventAggregator eventBus, IImages images, INls nls)
        {
            var containerBuilder = new ContainerBuilder();

            containerBuilder.RegisterAggregateService<IServices>();

            // ExternallyOwned stops Autofac from disposing these caller-supplied objects when
            // fContainer is disposed in _Shutdown.
            containerBuilder.RegisterInstance(logger)
                .As<Log.IXLogger>()
                .ExternallyOwned();
            containerBuilder.RegisterInstance(eventBus)
                .As<IEventAggregator>()
                .ExternallyOwned();
            containerBuilder.RegisterInstance(images)
                .As<IImages>()
                .ExternallyOwned();
            containerBuilder.RegisterInstance(nls)
                .As<INls>()
                .ExternallyOwned();

            Bootstrap.Wire(containerBuilder);

            fContainer = containerBuilder.Build();

            Bootstrap.Resolve(fContainer);
        }

        private void _Initialize() => fPubSub = fContainer.Resolve<IPubSub>();

        private void _Subscribe() => fPubSub.Subscribe<Shutdown>(_Handle);

        private void _Display()
        {
            var eh = new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = fContainer.Resolve<ShellView>()
            };

            Controls.Add(eh);
        }

        private void _Shutdown()
        {
            // The null checks let _Shutdown run twice, once from a Shutdown command and again from
            // OnHandleDestroyed, with the second call doing nothing. The hub was resolved from the
            // container, so it is purged before the container is disposed.
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }

            if (fContainer != null)
            {
                fContainer.Dispose();
                fContainer = null;
            }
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
