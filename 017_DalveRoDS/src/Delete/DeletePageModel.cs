/*
 * View model for the delete options page that holds the user's choices for a document, a VDM or a
 * folder and passes them to a DeletePackage. The constructor builds the localized labels and the
 * delete command. Initialize(pkg) must then be called to set the package and the summary.
 * Executing DeleteCommand copies the choices for the package's kind into it and publishes
 * DeleteReady. Purge drops the localizer, publisher and package references.
 */
using System;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Delete
{

	internal sealed class DeletePageModel : BindableBase, IPurgeable
	{
		private INls fNls;
		private IPublisher fPub;
		private DeletePackage fPackage;
		/// <summary>
		/// This choice is used when the package is a single document. The fVdm fields apply to a
		/// VDM and the fFdr fields to a folder, and all of them start as true.
		/// </summary>
		private bool fCurrVersion = true;
		private bool fVdmRootOnly = true;
		private bool fVdmCurrVersion = true;
		private bool fFdrRootOnly = true;
		private bool fFdrCurrVersion = true;
		private bool fFdrVdmRootOnly = true;

		public DeletePageModel(INls nls, IPublisher pub)
		{
			this.fNls = nls;
			this.fPub = pub;
			this._Initialize();
		}

		public void Purge()
		{
			this.fNls = null;
			this.fPub = null;
			this.fPackage = null;
		}

		/// <summary>
		/// Anonymous object of localized strings, typed dynamic so that bindings can read members
		/// such as Nls.btnDelete.
		/// </summary>
		public dynamic Nls { get; private set; }

		public String Summary { get; private set; }

		public Boolean IsDoc { get; private set; }

		public Boolean IsVdm { get; private set; }

		public Boolean IsFolder { get; private set; }

		public Boolean CurrVersion
		{
			get
			{ return this.fCurrVersion; }
			set
			{
				if (this.SetProperty(ref this.fCurrVersion, value)) {
					this.OnPropertyChanged(() => this.CurrVersion);
				}
			}
		}

		/// <summary>
		/// 是否只删除主控文档
		/// 对删除整个VDM有效
		/// </summary>
		public Boolean VdmRootOnly
		{
			get
			{ return this.fVdmRootOnly; }
			set
			{
				if (this.SetProperty(ref this.fVdmRootOnly, value)) {
					this.OnPropertyChanged(() => this.VdmRootOnly);
				}
			}
		}

		/// <summary>
		/// 是否只删除VDM的当前文档
		/// </summary>
		public Boolean VdmCurrVersion
		{
			get
			{ return this.fVdmCurrVersion; }
			set
			{
				if (this.SetProperty(ref this.fVdmCurrVersion, value)) {
					this.OnPropertyChanged(() => this.VdmCurrVersion);
				}
			}
		}

		/// <summary>
		/// 是否只删除当前目录中的主控文档
		/// 对删除整个目录有效
		/// </summary>
		public Boolean FdrRootOnly
		{
			get
			{ return this.fFdrRootOnly; }
			set
			{
				if (this.SetProperty(ref this.fFdrRootOnly, value)) {
					this.OnPropertyChanged(() => this.FdrRootOnly);
				}
			}
		}

		/// <summary>
		/// 是否只删除目录下的当前文档
		/// </summary>
		public Boolean FdrCurrVersion
		{
			get
			{ return this.fFdrCurrVersion; }
			set
			{
				if (this.SetProperty(ref this.fFdrCurrVersion, value)) {
					this.OnPropertyChanged(() => this.FdrCurrVersion);
				}
			}
		}

		/// <summary>
		/// 是否只删除目录中VDM的主控文档
		/// </summary>
		public Boolean FdrVdmRootOnly
		{
			get
			{ return this.fFdrVdmRootOnly; }
			set
			{
				if (this.SetProperty(ref this.fFdrVdmRootOnly, value)) {
					this.OnPropertyChanged(() => this.FdrVdmRootOnly);
				}
			}
		}

		public ICommand DeleteCommand { get; private set; }

		/// <summary>
		/// This must run before DeleteCommand executes, since _Delete reads fPackage.
		/// </summary>
		public void Initialize(DeletePackage pkg)
		{
			this.fPackage = pkg;
			this._Update();
		}

		private void _Delete()
		{
			// Only the first true flag, checked in the order IsDoc, IsVdm, IsFolder, is applied.
			// If none is true the package is left as it is, yet DeleteReady is still published.
			// For a folder, FdrVdmRootOnly goes to the package's VdmRootOnly.
			if (this.fPackage.IsDoc) {
				this.fPackage.CurrentVersion = this.fCurrVersion;
			} else if (this.fPackage.IsVdm) {
				this.fPackage.CurrentVersion = this.fVdmCurrVersion;
				this.fPackage.VdmRootOnly = this.fVdmRootOnly;
			} else if (this.fPackage.IsFolder) {
				this.fPackage.CurrentVersion = this.fFdrCurrVersion;
				this.fPackage.VdmRootOnly = this.fFdrVdmRootOnly;
				this.fPackage.FolderRootOnly = this.fFdrRootOnly;
			}

			this.fPub.Publish(new DeleteReady());
		}

		private void _Initialize()
		{
			var fn = this._T(this.fNls);
			this.Nls = new {
				lblVersion = fn("lblVersion"),
				rdoCurrVer = fn("rdoCurrVer"),
				rdoAllVer = fn("rdoAllVer"),
				lblVdm = fn("lblVdm"),
				rdoVdmRoot = fn("rdoVdmRoot"),
				rdoVdmAll = fn("rdoVdmAll"),
				lblFolder = fn("lblFolder"),
				rdoFolderOnly = fn("rdoFolderOnly"),
				rdoFolderAll = fn("rdoFolderAll"),
				lblFolderVersion = fn("lblFolderVersion"),
				rdoFolderCurrVer = fn("rdoFolderCurrVer"),
				rdoFolderAllVer = fn("rdoFolderAllVer"),
				lblFolderVdm = fn("lblFolderVdm"),
				rdoFolderVdmRoot = fn("rdoFolderVdmRoot"),
				rdoFolderVdmAll = fn("rdoFolderVdmAll"),
				btnDelete = fn("btnDelete"),
				btnClose = fn("btnClose"),
			};

			this.DeleteCommand = new DelegateCommand(this._Delete);
		}

		/// <summary>
		/// Returns a lookup that adds a prefix to each key, so fn("btnDelete") reads
		/// nls["Delete_btnDelete"].
		/// </summary>
		private Func<String, String> _T(INls nls)
		{
			return name => nls["Delete_" + name];
		}

		private void _Update()
		{
			// The localized Delete_lblSummary text is used as a format string, and any {0} in it
			// receives the package Name.
			this.Summary = String.Format(this._T(this.fNls)("lblSummary"), this.fPackage.Name);
			this.IsDoc = this.fPackage.IsDoc;
			this.IsVdm = this.fPackage.IsVdm;
			this.IsFolder = this.fPackage.IsFolder;
			// The setters above are private and raise no notification, so a single all-properties
			// change refreshes the bindings.
			this.OnAllPropertiesChanged();
		}

	}

	internal sealed class DeleteReady
	{
	}

}
