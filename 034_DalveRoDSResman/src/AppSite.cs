/*
 * A COM-visible Windows Forms control that hosts a WPF shell. Connect takes host services as plain
 * objects, registers them with Bootstrap's registrations in an Autofac container, resolves the
 * pub/sub and app, subscribes to Shutdown and Dump messages, and shows the resolved ShellView.
 * Teardown runs on a Shutdown message or when the handle is destroyed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using Autofac;
using Autofac.Extras.AggregateService;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.Kit.Wpf;
using System.Windows.Forms;
using DalveRo.DS.Resman.Shell;

namespace DalveRo.DS.Resman
{
	[ComVisible( true )]
	[ClassInterface( ClassInterfaceType.None )]
	[Guid( "27DA248A-26BE-45A8-8D3D-D1AE54C92B6E" )]
	public class AppSite : UserControl, IAppSite, IConnectable
	{
		Autofac.IContainer fContainer;
		IPubSub    fPubSub;
		IApp       fApp;
		System.ComponentModel.IContainer components;
		#region Constructors

		public AppSite()
			{
			InitializeComponent();
			}

		#endregion

		#region Implementation of IAppSite

		public IConnectable AsConnectable()
			{
			return this;
			}

		#endregion

		#region Implementation of IConnectable

		public void Connect( object logger, object eventBus, object images, object nls )
			{
			// Each argument is cast with "as", so an object of the wrong type becomes null instead
			// of throwing here.
			_Wire( logger as IXLogger, eventBus as IEventAggregator, images as IImages, nls as INls );
			// The order matters: _Initialize and _Display resolve from the container that _Wire
			// builds, and _Subscribe needs fPubSub from _Initialize.
			_Initialize();
			_Subscribe();
			_Display();
			}

		#endregion

		#region Overrides

		protected override void OnHandleDestroyed( EventArgs e )
			{
			_Shutdown();
			base.OnHandleDestroyed( e );
			}

		#endregion

		#region Handlers

		void _Handle( Shutdown e )
			{
			_Shutdown();
			}

		void _Handle( Dump e )
			{
			// Dump the logic. Really this is meant for debugging only.
			fContainer.Resolve<Debug>().Dump( e.DebugPath, e.Prefix );
			}

		#endregion

		#region Privates

		void _Wire( IXLogger logger, IEventAggregator eventBus, IImages images, INls nls )
			{
			// Scan, register, build
			var builder = new ContainerBuilder();
			builder.RegisterAggregateService<IServices>();
			// System services
			builder.RegisterInstance( logger )
				.As<IXLogger>()
				.ExternallyOwned();
			// ExternallyOwned keeps fContainer.Dispose from disposing the host's instances.
			builder.RegisterInstance( eventBus )
				.As<IEventAggregator>()
				.ExternallyOwned();
			builder.RegisterInstance( images )
				.As<IImages>()
				.ExternallyOwned();
			builder.RegisterInstance( nls )
				.As<INls>()
				.ExternallyOwned();
			// Services
			Bootstrap.Wire( builder );
			fContainer = builder.Build();
			Bootstrap.Resolve( fContainer );
			}

		void _Initialize()
			{
			fPubSub = fContainer.Resolve<IPubSub>();
			fApp = fContainer.Resolve<IApp>();
			}

		void _Subscribe()
			{
			// Subscribe returns the pub/sub, so calls chain, and the message type picks the
			// _Handle overload.
			fPubSub.Subscribe<Shutdown>( _Handle )
				.Subscribe<Dump>( _Handle );
			}

		void _Display()
			{
			var host = new ElementHost() { Dock = DockStyle.Fill };
			host.Child = fContainer.Resolve<ShellView>();
			Controls.Add( host );
			}

		/// <summary>
		/// Each field is nulled after use, so a second call does nothing. The app shuts down first,
		/// then subscriptions are purged, then the container is disposed.
		/// </summary>
		void _Shutdown()
			{
			if( null != fApp )
				{
				fApp.Shutdown();
				fApp = null;
				}
			if( null != fPubSub )
				{
				fPubSub.Purge();
				fPubSub = null;
				}
			if( null != fContainer )
				{
				fContainer.Dispose();
				fContainer = null;
				}
			}
		#endregion

		#region Dispose

		/// <summary>
		/// Only components is disposed here; the container is released in _Shutdown.
		/// </summary>
		protected override void Dispose( bool disposing )
			{
			if( disposing && ( components != null ) )
				{
				components.Dispose();
				}
			base.Dispose( disposing );
			}
		#endregion

		#region Control Creator generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		
		#endregion
	}
}
