/*
 * Gives module controllers view, localization and pub-sub services taken from two providers, and
 * tracks whether a display context is open. The pub-sub comes from the Prism provider at
 * construction; ShutDown unsubscribes and then clears it. _DisplayContext hands out a disposable
 * that sets both display flags when created and clears them when disposed, so it fits a using
 * block.
 */
using System;

using DalveRo.Library;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Common.Base
{
	public class ModuleControllerBase
	{
		private readonly IXspServiceProvider fXspProvider;

		private readonly IPrismServiceProvider fPrismProvider;

		#region Constructor

		protected ModuleControllerBase(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
		{
			fXspProvider = xspProvider;
			fPrismProvider = prismProvider;
			_PubSub = fPrismProvider.PubSub;
		}

		#endregion

		#region Public Operations

		public void ShutDown()
		{
			if (_PubSub != null)
			{
				_PubSub.UnsubscribeAll();
				// Clearing the reference makes a second ShutDown a no-op; subclasses see _PubSub
				// as null afterwards.
				_PubSub = null;
			}
		}

		#endregion

		#region Protected Operations

		protected IViewService _ViewService
		{
			get { return fPrismProvider.ViewService; }
		}

		protected IXspServiceProvider _XspProvider
		{
			get { return fXspProvider; }
		}

		protected IL10NService _Display
		{
			get { return fXspProvider.Display; }
		}

		protected IPubSub _PubSub { get; private set; }

		protected bool _DisplayContextInEffect { get; private set; }

		protected bool _DisplayActivated { get; private set; }

		#endregion

		#region DisplayContext

		protected IDisposable _DisplayContext
		{
			// Each read creates a new context. The flags are booleans, not counts, so disposing
			// any context clears them even while another is still open.
			get { return new DisplayContext(this); }
		}

		#endregion

		private sealed class DisplayContext : IDisposable
		{
			private ModuleControllerBase fHost;

			#region Constructor

			public DisplayContext(ModuleControllerBase host)
			{
				fHost = host;
				fHost._DisplayContextInEffect = true;
				fHost._DisplayActivated = true;
			}

			#endregion

			#region IDisposable Members

			public void Dispose()
			{
				fHost._DisplayActivated = false;
				fHost._DisplayContextInEffect = false;
				fHost = null;
			}

			#endregion
		}
	}
}
