/*
 * Exposes one COM-visible object that builds and owns a WPF dialog layer for its caller.
 * Initialize runs once and in a fixed order: it wraps the caller's data, sets DPI awareness,
 * creates the WPF Application with its style dictionaries, builds an Autofac container from
 * several module bootstraps, and then resolves the core services. Connect, Run, Dump and Shutdown
 * all read the container, pub-sub and router fields that Initialize sets, so they need it to have
 * run first. Shutdown publishes a Shutdown message and then tears the parts down.
 */
using System;
using System.Runtime.InteropServices;

using System.Reflection;
using System.Windows.Interop;
using System.Windows;

using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.Kit.Wpf;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Query;
using Autofac;
using DalveRo.Kit.Wpf.Service;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS {
    /// <summary>
    /// The fixed Guid fixes the class identity that COM clients register against, and
    /// ClassInterfaceType.None exposes the class only through IApp.
    /// </summary>
    [ComVisible(true)]
    [Guid("B162D3B8-14B3-408C-8CA8-C09BD9B1DEDC")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class App : IApp {

        #region fields

        /// <summary>
        /// Built in _Wire and disposed and set to null in _ShutDown, so any member that resolves
        /// from it before Initialize or after Shutdown throws NullReferenceException.
        /// </summary>
        IContainer fContainer;
        /// <summary>
        /// Shutdown publishes on this field before any null check, so Shutdown needs Initialize to
        /// have run and a second Shutdown throws at Publish.
        /// </summary>
        IPubSub fPubSub;
        /// <summary>
        /// Set up again from the UIConfig of each ConnectorConfigured event, and disposed at
        /// shutdown.
        /// </summary>
        Router fRouter;

        #endregion fields

        #region public

        public void LoadAssembly(string asmPath) {
            // The returned Assembly is discarded; loading it into the current AppDomain only makes
            // its types available to later lookups.
            Assembly.LoadFrom(asmPath);
        }

        /// <summary>
        /// Order matters. DPI awareness is set before any WPF object exists. Style dictionaries are
        /// merged before views can be resolved. The container must be built before _Resolve.
        /// _Resolve subscribes as soon as it has fPubSub, before the other parts subscribe, so the
        /// logger is set up from ConnectorConfigured before they log. WPF allows one Application
        /// per AppDomain, so a second call throws in _StartWpfApp.
        /// </summary>
        public void Initialize(dynamic data) {
            // Wraps the caller's dynamic payload so that later steps read named properties such as
            // DpiAware, StylePaths, OwnerHwnd and LogPath.
            var d = new AppData(data);
            NativeMethods.ConfigDpi(d.DpiAware);
            _StartWpfApp(d);
            _Wire(d);
            _Resolve(d);
        }

        public void Connect(IConnectable target) {
            var services = fContainer.Resolve<IServices>();
            var events = fContainer.Resolve<IEventAggregator>();
            // The event aggregator is registered SingleInstance, so the target shares one event
            // bus with every component resolved from this container.
            target.Connect(services.Logger, events, services.Images, services.Nls);
        }

        public void Shutdown() {
            // Subscribers receive Shutdown while the container and router still exist; _ShutDown
            // disposes them afterwards.
            fPubSub.Publish(new Shutdown());
            _ShutDown();
        }

        //
        // START: Public APIs for debugging
        //

        public string Run(dynamic args) {
            // A non-string or unknown action becomes null or falls to default, publishes nothing,
            // and the method returns an empty string.
            switch (args.action as string) {
                case "reset_schema":
                    fPubSub.Publish(new ResetSchema());
                    break;
                case "show_my_files":
                    fPubSub.Publish(new ShowMyFiles());
                    break;
                default:
                    break;
            }
            return string.Empty;
        }

        public void GC() {
            Memory.Collect3();
        }

        public void Dump() {
            // The same prefix goes to Debug.Dump and into the Dump message, together with Debug's
            // DebugPath, so subscribers get the name and place that the dump used.
            var prefix = DateTime.Now.FileName();
            var dbg = fContainer.Resolve<Debug>();
            dbg.Dump(prefix);
            fPubSub.Publish(new Dump() {
                DebugPath = dbg.DebugPath,
                Prefix = prefix
            });
        }

        //
        // END: Public APIs for debugging
        //

        #endregion public

        #region internal

        void _Handle(ConnectorConfigured e) {
            // Runs for every ConnectorConfigured event, so logging flags and router setup follow
            // the latest configuration.
            var logger = fContainer.Resolve<IXLogger>();
            logger.IsEnabled = e.LoggingEnabled;
            logger.IsPerSession = e.PerSessionLogging;
            fRouter.Setup(e.UIConfig);
        }

        void _StartWpfApp(AppData data) {
            // OnExplicitShutdown keeps the Application alive when windows close; it ends only when
            // _ShutDown calls Application.Shutdown. Application.Current holds the instance, so no
            // field stores it.
            var app = new Application {
                ShutdownMode = ShutdownMode.OnExplicitShutdown
            };
            // Each path must be an absolute URI or the Uri constructor throws. In WPF, later
            // merged dictionaries win on duplicate keys, so list order decides which style
            // applies.
            foreach (var stylePath in data.StylePaths) {
                var dict = new ResourceDictionary {
                    Source = new Uri(stylePath, UriKind.Absolute)
                };
                app.Resources.MergedDictionaries.Add(dict);
            }
        }

        void _Wire(AppData data) {
            // All modules add to one builder before Build; Autofac resolves the last registration
            // of a service by default, so call order decides which module's registration wins.
            var builder = new ContainerBuilder();
            // The unqualified Bootstrap is this namespace's own class; the others are reached
            // through their namespace names.
            Bootstrap.Wire(builder, data);
            Common.Bootstrap.Wire(builder, data);
            Author.Bootstrap.Wire(builder, data);
            Host.Bootstrap.Wire(builder, data);
            Command.Bootstrap.Wire(builder, data);
            Query.Bootstrap.Wire(builder, data);
            Dfs.Bootstrap.Wire(builder, data);
            fContainer = builder.Build();
        }

        void _Resolve(AppData data) {
            var logger = fContainer.Resolve<IXLogger>();
            // The log path is set before subscribing and before the module Resolve calls, so their
            // logging uses this file.
            logger.FilePath = data.LogPath;
            fPubSub = fContainer.Resolve<IPubSub>();
            _Subscribe();
            fRouter = fContainer.Resolve<Router>();
            // The result is discarded; this call only creates the singleton ViewService with the
            // owner handle before the modules resolve.
            fContainer.Resolve<IViewService>();

            Author.Bootstrap.Resolve(fContainer);
            Host.Bootstrap.Resolve(fContainer);
            Query.Bootstrap.Resolve(fContainer);
            Dfs.Bootstrap.Resolve(fContainer);
        }

        void _Subscribe() {
            fPubSub.Subscribe<ConnectorConfigured>(_Handle);
        }

        /// <summary>
        /// Each step is null-guarded, so teardown also copes with a partly completed Initialize.
        /// The container is disposed last because the pub-sub and router were resolved from it.
        /// </summary>
        void _ShutDown() {
            var app = Application.Current;
            if (app != null) {
                app.Shutdown();
            }
            if (fPubSub != null) {
                fPubSub.Purge();
                fPubSub = null;
            }
            if (fRouter != null) {
                fRouter.Dispose();
                fRouter = null;
            }
            if (fContainer != null) {
                fContainer.Dispose();
                fContainer = null;
            }
        }

        #endregion internal

    }
}
