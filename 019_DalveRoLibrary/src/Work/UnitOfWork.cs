/*
 * Allows one run at a time. Start returns null while InProgress. Otherwise it stores the
 * completion and cancel callbacks, runs startAction, sets InProgress and returns a WorkPackage
 * over a fresh CancellationTokenSource. Finish and Cancel both clear InProgress and run their
 * matching callback, then dispose the source and drop both callbacks. Cancel signals the token
 * before anything else, so work holding the package observes cancellation.
 */
using System;
using System.Threading;
using DalveRo.Library.Log;

namespace DalveRo.Library.Work
{
	public sealed class UnitOfWork : IUnitOfWork
	{
		public bool InProgress { get; private set; }

		public IWorkPackage Start(Action startAction = null, Action completeAction = null, Action cancelAction = null)
		{
			if (_CanStart == false) return null;

			fCompleteAction = completeAction;
			fCancelAction = cancelAction;

			return _Start(startAction);
		}

		public void Finish()
		{
			_Finish();
			_Reset();
		}

		public void Cancel()
		{
			_Cancel();
			_Reset();
		}

		public void Dispose()
		{
			_ResetToken();
		}

		// Properties

		private bool _CanStart { get { return InProgress == false; } }

		// Members

		private Action fCompleteAction;
		private Action fCancelAction;

		private CancellationTokenSource fTokenSource;

		// Methods

		private void _ResetToken()
		{
			if (fTokenSource == null) return;
			fTokenSource.Dispose();
			fTokenSource = null;
		}

		private IWorkPackage _Start(Action startAction)
		{
			Dispose();
			// startAction runs before InProgress is set and before the token source exists. If it
			// throws, the unit stays idle, no package is returned, and the stored callbacks remain
			// until the next Start.
			_ExecuteActionIfNotNull(startAction);
			InProgress = true;
			return _CreatePackage();
		}

		private IWorkPackage _CreatePackage()
		{
			fTokenSource = new CancellationTokenSource();

			return new WorkPackage(fTokenSource);
		}

		private void _Reset()
		{
			Dispose();
			fCompleteAction = null;
			fCancelAction = null;
		}

		private void _Finish()
		{
			if (InProgress == false) return;
			InProgress = false;
			_ExecuteActionIfNotNull(fCompleteAction);
		}

		private void _Cancel()
		{
			_CancelTokenIfNotNull();
			if (InProgress == false) return;
			InProgress = false;
			_ExecuteActionIfNotNull(fCancelAction);
		}

		private void _CancelTokenIfNotNull()
		{
			if (fTokenSource == null) return;
			fTokenSource.Cancel();
		}

		private static void _ExecuteActionIfNotNull(Action action)
		{
			if (action == null) return;
			action.Invoke();
		}
	}
}
