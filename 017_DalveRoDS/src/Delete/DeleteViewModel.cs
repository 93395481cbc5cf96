/*
 * Dialog view model for deletion that holds the delete, progress and error page views and exposes
 * one of them as ContentPage, switched by the Show methods. The page view models are read through
 * the stored views. RaiseRequestClose notifies the RequestClose subscribers. Close and Purge
 * release the page references and purge the delete page model once.
 */
using System;
using DalveRo.DS.Common;
using DalveRo.DS.Pages;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Delete
{

	internal sealed class DeleteViewModel : BindableBase, IClosable, IPurgeable
	{
		private IView<DeletePageModel> fDeletePage;
		private IView<ProgressPageModel> fProgressPage;
		private IView<ErrorPageModel> fErrorPage;
		private Object fCurrentPage;
		private String fTitle;

		public DeleteViewModel(
			INls nls,
			IView<DeletePageModel> deletePage,
			IView<ProgressPageModel> progressPage,
			IView<ErrorPageModel> errorPage)
		{
			this.fDeletePage = deletePage;
			this.fProgressPage = progressPage;
			this.fErrorPage = errorPage;
		}

		public event EventHandler RequestClose;

		public void RaiseRequestClose()
		{
			this.RequestClose?.Invoke(this, EventArgs.Empty);
		}

		public void Close()
		{
			this.Purge();
		}

		/// <summary>
		/// The null check on fDeletePage keeps a repeated Purge from reaching DeletePageModel
		/// again.
		/// </summary>
		public void Purge()
		{
			if (this.fDeletePage != null) {
				this.DeletePageModel.Purge();
				this.fDeletePage = null;
			}
			this.fProgressPage = null;
			this.fErrorPage = null;
			this.fCurrentPage = null;
		}

		public String Title
		{
			get { return this.fTitle; }
			set
			{
				if (this.SetProperty(ref this.fTitle, value)) {
					this.OnPropertyChanged(() => this.Title);
				}
			}
		}

		/// <summary>
		/// Set to one of the three page views rather than to a view model.
		/// </summary>
		public Object ContentPage
		{
			get
			{ return this.fCurrentPage; }
			set
			{
				if (this.SetProperty(ref fCurrentPage, value)) {
					this.OnPropertyChanged(() => this.ContentPage);
				}
			}
		}

		public DeletePageModel DeletePageModel
		{
			get
			{ return this.fDeletePage.ViewModel; }
		}

		public ProgressPageModel ProgressPageModel
		{
			get
			{ return this.fProgressPage.ViewModel; }
		}

		public ErrorPageModel ErrorPageModel
		{
			get
			{ return this.fErrorPage.ViewModel; }
		}

		public void ShowDeletePage()
		{
			this.ContentPage = this.fDeletePage;
		}

		public void ShowProgressPage(String message)
		{
			// The message is reset before the switch so that the page shows the new text.
			this.ProgressPageModel.Reset(message);
			this.ContentPage = this.fProgressPage;
		}

		public void ShowErrorPage()
		{
			this.ContentPage = this.fErrorPage;
		}

	}
}
