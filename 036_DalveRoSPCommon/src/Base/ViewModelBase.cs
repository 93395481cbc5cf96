/*
 * Connects a view model to Prism and application services and runs its lifecycle hooks.
 * Initialize, Reset and ShutDown delegate to virtual _Core methods. Setting IsActive to a new
 * value runs the activate or deactivate hook and then raises IsActiveChanged. Helpers create views
 * through the view service and show each one alone in a named region. ShutDown runs the subclass
 * hook first, then unsubscribes and releases the pub-sub taken from the Prism provider.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library;
using DalveRo.Wpf.Library.Base;
using DalveRo.Wpf.Library.Extension;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Common.Base
{
	public abstract class ViewModelBase : NotificationObject, ILifeCycle
	{
		private readonly IXspServiceProvider fXspProvider;

		private readonly IPrismServiceProvider fPrismProvider;

		#region Constructor

		protected ViewModelBase(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
		{
			fXspProvider = xspProvider;
			fPrismProvider = prismProvider;
			_PubSub = fPrismProvider.PubSub;
		}

		#endregion

		#region Ui Services

		public IImageService ImageService
		{
			get { return fXspProvider.Images; }
		}

		public IL10NService L10NService
		{
			get { return fXspProvider.Display; }
		}

		#endregion

		#region IInitializable Members

		public void Initialize()
		{
			_InitializeCore();
		}

		#endregion

		#region IActiveAware Members

		private bool fIsActive;

		public bool IsActive
		{
			get { return fIsActive; }
			set
			{
				// The hooks and IsActiveChanged run only when SetValue reports a change, so
				// assigning the current value does nothing.
				if (SetValue(ref fIsActive, value, () => IsActive))
				{
					if (fIsActive)
						_OnActivatedCore();
					else
						_OnDeactivatedCore();

					// Raised after the hook, so handlers see the subclass already in its new
					// state.
					OnActiveChanged(EventArgs.Empty);					
				}
			}
		}

		public virtual void OnActiveChanged(EventArgs e)
		{
			if (IsActiveChanged != null)
				IsActiveChanged(this, e);
		}

		public event EventHandler IsActiveChanged;

		#endregion

		#region IResetable Members

		public void Reset()
		{
			_ResetCore();
		}

		#endregion

		#region ICloseAware Members

		public event EventHandler CloseRequested;

		protected void _NotifyClose()
		{
			// Copies the delegate so that a handler removed between the null check and the call
			// cannot leave a null to invoke.
			var evt = CloseRequested;

			if (evt != null)
				evt(this, EventArgs.Empty);
		}

		/// <summary>
		/// The default always agrees to close; overrides may return false.
		/// </summary>
		public virtual bool StartClosing()
		{
			return true;
		}

		#endregion

		#region IShutDown Members

		public bool ShuttingDown { get; private set; }

		public void ShutDown()
		{
			// The subclass hook runs while _PubSub is still set, so it can still publish or
			// unsubscribe before the base releases it.
			_ShutDownCore();
			_ShutDownSelf();
		}

		#endregion

		#region Overridables

		protected virtual void _InitializeCore()
		{
		}

		protected virtual void _OnActivatedCore()
		{
		}

		protected virtual void _OnDeactivatedCore()
		{
		}

		protected virtual void _ResetCore()
		{
		}

		protected virtual void _ShutDownCore()
		{
		}

		#endregion

		#region Services

		#region Prism

		protected IRegionManager _RegionManager
		{
			get { return fPrismProvider.RegionManager; }
		}

		protected IPubSub _PubSub { get; private set; }

		protected IUnityContainer _Container
		{
			get { return fPrismProvider.Container; }
		}

		protected IServiceLocator _ServiceLocator
		{
			get { return fPrismProvider.ServiceLocator; }
		}

		protected IViewService _ViewService
		{
			get { return fPrismProvider.ViewService; }
		}

		#endregion

		#region Xsp

		protected IXLogger _Logger
		{
			get { return fXspProvider.Logger; }
		}

		#endregion

		#endregion

		#region _ Operations

		protected void _CreateAndActivateSingleView<TView, TViewModel>(string regionName)
			where TView : IView
		{
			// Uses this view model's own region manager.
			_CreateAndActivateSingleView<TView, TViewModel>(regionName, _RegionManager);
		}

		protected void _CreateAndActivateSingleView<TView, TViewModel>(string regionName, IRegionManager regionManager)
			where TView : IView
		{
			// Looks up the region by name in the manager that is passed in rather than in
			// _RegionManager.
			var region = regionManager.Regions[regionName];
			var view = _ViewService.CreateView<TView, TViewModel>();

			region.ShowSingleActiveView(view);
		}

		protected void _CreateAndActivateSingleView<TView, TViewModel>(string regionName, TViewModel viewModel, IRegionManager regionManager)
			where TView : IView
		{
			var region = regionManager.Regions[regionName];
			// Builds the view around the view model that is passed in, instead of naming
			// TViewModel as a type argument.
			var view = _ViewService.CreateView<TView>(viewModel);

			region.ShowSingleActiveView(view);
		}

		protected void _UpdateCommandStates(params ICommand[] commands)
		{
			// The cast selects the IEnumerable overload. Without it, the array would bind to this
			// params overload again and recurse.
			_UpdateCommandStates((IEnumerable<ICommand>)commands);
		}

		protected void _UpdateCommandStates(IEnumerable<ICommand> commands)
		{
			commands.UpdateCommandStates();
		}

		protected void _ShowHelp(HelpKey helpKey)
		{
			fXspProvider.Help.Show(helpKey);
		}

		#endregion

		#region Private Operations

		private void _ShutDownSelf()
		{
			// The null check turns every ShutDown after the first into a no-op.
			if (_PubSub != null)
			{
				_PubSub.UnsubscribeAll();
				_PubSub = null;
			}
		}

		#endregion
	}
}
