/*
 * Routes each command published on the pub/sub bus to the saga that carries it out. The
 * constructor subscribes one _Handle overload per command type. Each handler opens a named child
 * of the injected lifetime scope, resolves the matching saga there, calls StartWith, disposes the
 * scope and then calls Memory.Collect. Setup stores the UI configuration that the Checkout handler
 * reads, so it has to be called before any Checkout command arrives. Create is the only handler
 * that publishes a follow-up command of its own.
 */
using System;

using Autofac;

using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;

using DalveRo.DS.Checkout;
using DalveRo.DS.CancelCheckout;
using DalveRo.DS.Checkin;
using DalveRo.DS.Connect;
using DalveRo.DS.Create;
using DalveRo.DS.Delete;
using DalveRo.DS.Explore;
using DalveRo.DS.Export;
using DalveRo.DS.Fetch;
using DalveRo.DS.Import;
using DalveRo.DS.MyFiles;
using DalveRo.DS.Organize;
using DalveRo.DS.Property;
using DalveRo.DS.Select;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using Cmd = DalveRo.DS.Common.Commands;
using UI = DalveRo.DS.Common.Models.UIConfig;

namespace DalveRo.DS
{
	internal sealed class Router : IDisposable
	{
		private ILifetimeScope fScope;
		private IPubSub fPubSub;
		/// <summary>
		/// Set only by Setup and stays null until then; only the Checkout handler reads it.
		/// </summary>
		private UI fUIConfig;

		public Router(ILifetimeScope scope, IPubSub pubsub)
		{
			fScope = scope;
			fPubSub = pubsub;
			_Subscribe();
		}

		public void Dispose()
		{
			fScope = null;
			// The bus is purged before it is dropped, and all fields are nulled, so the router is
			// not meant to serve commands after Dispose.
			fPubSub?.Purge();
			fPubSub = null;
			fUIConfig = null;
		}

		private void _Handle(Cmd.Connect cmd)
		{
			// The scope is disposed at the end of the using block, so the saga and anything
			// resolved for it live only for this one command.
			using (var scope = fScope.NewScope("ConnectDocbase"))
			{
				scope.Resolve<ConnectSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(Cmd.Create cmd)
		{
			Cmd.Properties post = null;

			using (var scope = fScope.NewScope("Create"))
			{
				var saga = scope.Resolve<CreateSaga>();
				saga.StartWith(cmd);
				// PostAction is read while the scope is still open; it may be null, in which case
				// nothing follows the creation.
				post = saga.PostAction;
			}

			// Published only after the Create scope has been disposed, so the follow-up Properties
			// command is handled by _Handle(Cmd.Properties) in a scope of its own.
			if (post != null)
			{
				fPubSub.Publish(post);
			}

			Memory.Collect();
		}

		private void _Handle(Cmd.Import cmd)
		{
			using (var scope = fScope.NewScope("Import"))
			{
				scope.Resolve<ImportSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(Cmd.Delete cmd)
		{
			using (var scope = fScope.NewScope("Delete"))
			{
				scope.Resolve<DeleteSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(Cmd.Checkout cmd)
		{
			using (var scope = fScope.NewScope("Checkout"))
			{
				// Besides the command, the saga gets the checkout section of the configuration
				// stored by Setup, which must have run by now.
				scope.Resolve<CheckoutSaga>()
					.StartWith(cmd, fUIConfig.CheckoutConfig);
			}
			Memory.Collect();
		}

		private void _Handle(Cmd.Checkin cmd)
		{
			using (var scope = fScope.NewScope("Checkin"))
			{
				scope.Resolve<CheckinSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(Cmd.CancelCheckout cmd)
		{
			using (var scope = fScope.NewScope("CancelCheckout"))
			{
				scope.Resolve<CancelCheckoutSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(SelectDocument cmd)
		{
			using (var scope = fScope.NewScope("SelectDocument"))
			{
				// SelectDocument and SelectFolder both go to SelectSaga; the command's type
				// chooses the StartWith overload.
				scope.Resolve<SelectSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(SelectFolder cmd)
		{
			using (var scope = fScope.NewScope("SelectFolder"))
			{
				scope.Resolve<SelectSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(Cmd.Fetch cmd)
		{
			using (var scope = fScope.NewScope("Fetch"))
			{
				scope.Resolve<FetchSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(Cmd.Properties cmd)
		{
			using (var scope = fScope.NewScope("Properties"))
			{
				scope.Resolve<PropertySaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(ShowMyFiles cmd)
		{
			using (var scope = fScope.NewScope("Import"))
			{
				scope.Resolve<MyFilesSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(AddToClipboard cmd)
		{
			using (var scope = fScope.NewScope("Organize"))
			{
				// The four clipboard commands share OrganizeSaga, each through its own StartWith
				// overload, and each gets a fresh scope, so no saga instance carries over between
				// them.
				scope.Resolve<OrganizeSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(ViewClipboard cmd)
		{
			using (var scope = fScope.NewScope("Organize"))
			{
				scope.Resolve<OrganizeSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(CopyHere cmd)
		{
			using (var scope = fScope.NewScope("Organize"))
			{
				scope.Resolve<OrganizeSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(MoveHere cmd)
		{
			using (var scope = fScope.NewScope("Organize"))
			{
				scope.Resolve<OrganizeSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(Cmd.Explore cmd)
		{
			using (var scope = fScope.NewScope("Explore"))
			{
				scope.Resolve<ExploreSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		private void _Handle(Cmd.Export cmd)
		{
			using (var scope = fScope.NewScope("Exports"))
			{
				scope.Resolve<ExportSaga>()
					.StartWith(cmd);
			}
			Memory.Collect();
		}

		public void Setup(UI cfg)
		{
			fUIConfig = cfg;
		}

		private void _Subscribe()
		{
			// Each Subscribe call returns an object that takes the next one, and the type argument
			// picks which _Handle overload each delegate binds to. This runs from the constructor,
			// so routing starts as soon as the router exists.
			fPubSub.Subscribe<Cmd.Connect>(_Handle)
				.Subscribe<Cmd.Create>(_Handle)
				.Subscribe<Cmd.Import>(_Handle)
				.Subscribe<Cmd.Delete>(_Handle)
				.Subscribe<Cmd.Checkout>(_Handle)
				.Subscribe<Cmd.Checkin>(_Handle)
				.Subscribe<Cmd.CancelCheckout>(_Handle)
				.Subscribe<Cmd.Fetch>(_Handle)
				.Subscribe<SelectDocument>(_Handle)
				.Subscribe<SelectFolder>(_Handle)
				.Subscribe<Cmd.Properties>(_Handle)
				.Subscribe<ShowMyFiles>(_Handle)
				.Subscribe<AddToClipboard>(_Handle)
				.Subscribe<ViewClipboard>(_Handle)
				.Subscribe<CopyHere>(_Handle)
				.Subscribe<MoveHere>(_Handle)
				.Subscribe<Cmd.Explore>(_Handle)
				.Subscribe<Cmd.Export>(_Handle);
		}
	}
}
