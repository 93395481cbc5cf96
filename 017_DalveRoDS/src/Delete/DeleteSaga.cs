/*
 * Runs one delete operation from dialog to completion by reacting to events on the pub/sub.
 * StartWith resolves the dialog view, sets its title and error page, hands the command's package
 * to the delete page and shows the dialog. On DeleteReady the saga switches to the progress page
 * and calls IDelete.Process with its own id. MessagePosted events carrying that id update the
 * progress text. DeleteDone refreshes the source folder, requests the new selection and closes the
 * dialog, while OperationFailed shows the error page. Dispose purges the pub/sub and the view
 * model.
 */
using Autofac;
using System;
using DalveRo.DS.Command;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Pages;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.DS.Delete
{

	internal sealed class DeleteSaga : IDisposable
	{
		private ISagaServices fServices;
		private ViewFactory fFactory;
		private DeleteViewModel fViewModel;
		private IDelete fDelete;
		private DeletePackage fPackage;
		/// <summary>
		/// Unique for each saga. It is passed to Process and compared with MessagePosted.Trigger to
		/// pick out this saga's messages.
		/// </summary>
		private String fId = "OrganizeSaga_" + Guid.NewGuid();

		public DeleteSaga(ISagaServices services, ViewFactory factory, IDelete delete)
		{
			this.fServices = services;
			this.fFactory = factory;
			this.fDelete = delete;
			this._Subscribe();
		}

		/// <summary>
		/// Fields that are already null are skipped, so a second call only clears the references
		/// again.
		/// </summary>
		public void Dispose()
		{
			if (this.fServices != null) {
				this._PubSub.Purge();
				this.fServices = null;
			}

			if (this.fViewModel != null) {
				this.fViewModel.Purge();
				this.fViewModel = null;
			}

			this.fFactory = null;
			this.fDelete = null;
			this.fPackage = null;
		}

		private IPubSub _PubSub
		{
			get
			{ return this.fServices.PubSub; }
		}

		private IViewService _Viewer
		{
			get { return this.fServices.Viewer; }
		}

		private INls _Nls
		{
			get
			{ return this.fServices.Nls; }
		}

		/// <summary>
		/// fViewModel must be set before _Initialize, because the error page model is read through
		/// it. The package must be stored before the delete page model is initialized.
		/// </summary>
		public void StartWith(DalveRo.DS.Common.Commands.Delete cmd)
		{
			var view = this.fFactory.Create();
			this.fViewModel = view.ViewModel;
			this.fViewModel.Title = this._T()("Title");
			this._Initialize();

			this.fPackage = cmd.Package;
			this._DeletePageModel.Initialize(this.fPackage);
			this._StartWithDeletePage();
			this._Viewer.ShowDialog(view);
		}

		private void _Handle(DeleteReady e)
		{
			this._StartWithDeleteProgress();
			this._Delete();
		}

		private void _Handle(MessagePosted e)
		{
			// Messages of other sagas are ignored, so only this deletion's progress shows.
			if (e.Trigger == fId)
				this._StartWithProgressPage(e.Message);
		}

		private void _Handle(DeleteDone e)
		{
			// The folder given by e.FromId is refreshed and e.IdToSelect is requested as the
			// selection before the dialog is asked to close.
			this._PubSub.Publish(new RefreshFolder { FolderId = e.FromId });
			this._PubSub.Publish(new RequestSelection(e.IdToSelect));
			this._RequestClose();
		}

		private void _Handle(OperationFailed e)
		{
			this.fViewModel.ErrorPageModel.Reset(e.Errors);
			this.fViewModel.ShowErrorPage();
		}

		private void _Delete()
		{
			this.fDelete.Process(fId, this.fPackage);
		}

		private DeletePageModel _DeletePageModel
		{
			get { return this.fViewModel.DeletePageModel; }
		}

		private ProgressPageModel _ProgressPageModel
		{
			get { return this.fViewModel.ProgressPageModel; }
		}

		private ErrorPageModel _ErrorPageModel
		{
			get { return this.fViewModel.ErrorPageModel; }
		}

		private void _Subscribe()
		{
			this._PubSub
				.Subscribe<DeleteReady>(this._Handle)
				.Subscribe<MessagePosted>(this._Handle)
				.Subscribe<DeleteDone>(this._Handle)
				.Subscribe<OperationFailed>(this._Handle);
		}

		private void _Initialize()
		{
			var fn = this._T();
			this._ErrorPageModel.Initialize(new {
				Errors = fn("Errors"),
				Hint = fn("Hint"),
				Close = fn("Close")
			}, this._RequestClose);
		}

		private Func<String, String> _T()
		{
			return name => this._Nls["Delete_" + name];
		}

		private void _StartWithDeletePage()
		{
			this.fViewModel.ShowDeletePage();
		}

		private void _StartWithDeleteProgress()
		{
			var msg = String.Format(this._T()("StartDelete"), this.fPackage.Name);
			this.fViewModel.ShowProgressPage(msg);
		}

		private void _StartWithProgressPage(String msg)
		{
			this.fViewModel.ShowProgressPage(msg);
		}

		private void _RequestClose()
		{
			// The null-conditional call makes a close request after Dispose do nothing.
			this.fViewModel?.RaiseRequestClose();
		}

	}

	/// <summary>
	/// 用于解析视图的类
	/// 因为不需要使用任何其它对象所以直接使用Autofac就好了
	///
	/// 为了视图与其它内容分离
	///
	/// 对于视图所使用的对象的生命周期要有所注意
	/// </summary>
	internal sealed class ViewFactory : IDisposable
	{
		private ILifetimeScope fScope;

		public ViewFactory(ILifetimeScope scope)
		{
			this.fScope = scope;
		}

		public void Dispose()
		{
			this.fScope = null;
		}

		/// <summary>
		/// Each call resolves a view from the Autofac scope. Dispose only drops the reference to
		/// the scope and does not dispose it.
		/// </summary>
		public IView<DeleteViewModel> Create()
		{
			return this.fScope.Resolve<IView<DeleteViewModel>>();
		}

	}

}
