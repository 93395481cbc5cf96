/*
 * Backs the check-in page. Each CheckinPackage is wrapped in a CheckinPackageModel, the page
 * tracks which one is selected, and its commands copy the selected package's version mode, label,
 * as-current flag or VdmAll flag onto every package. CheckinViewModel calls Initialize with the
 * packages and the check-in callback. The saga later calls Update with an add-in's configuration
 * response, which pushes each version scheme into every package. Localized texts are looked up
 * once in the constructor into the dynamic Nls object, which the suffix text and the view read.
 * Purge drops the publisher, images and package list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Addin;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Checkin
{
    internal sealed class CheckinPageModel : BindableBase, IPurgeable
    {
        private IPublisher fPub;
        private IImages fImages;

        private int fSelectedIndex;
        /// <summary>
        /// The selected package, as last set through SelectedItem. The apply commands and
        /// CanApplyVdm read it, and each apply handler does nothing while it is null.
        /// </summary>
        private CheckinPackageModel fCurrent;
        private bool fCancellable = true;

        public CheckinPageModel(IPublisher pub, IImages images, INls nls)
        {
            fPub = pub;
            fImages = images;

            Packages = new ObservableCollection<CheckinPackageModel>();

            _Initialize(nls);
            _InitializeCommands();
        }

        public void Purge()
        {
            fPub = null;
            fImages = null;
            Packages = null;
        }

        public dynamic Nls { get; private set; }

        public ObservableCollection<CheckinPackageModel> Packages { get; private set; }

        public bool CanApply
        {
            // Applying to all packages is offered only with at least two packages; for example, a
            // single package gives false.
            get { return Packages.Count() > 1; }
        }

        public bool CanApplyVersionMode
        {
            // This is false as soon as any package reports VersionSchemeConfigured, so
            // version-mode apply is offered only when none does. Update raises it again after
            // changing the packages.
            get { return !Packages.Any(pkg => pkg.VersionSchemeConfigured); }
        }

        public bool CanApplyVdm
        {
            // This needs more than one package and a selected package that is VDM.
            get { return CanApply && fCurrent != null && fCurrent.IsVdm; }
        }

        public int SelectedIndex
        {
            get { return fSelectedIndex; }
            set 
            { 
                fSelectedIndex = value;
                _UpdateSuffix();
            }
        }

        public CheckinPackageModel SelectedItem
        {
            set { fCurrent = value; }
        }

        public string Suffix { get; private set; }

        public bool Cancellable
        {
            get { return fCancellable; }
            set 
            {
                // CancelCommand is created only when the value actually changes to false, and it
                // is reused on later changes. Cancellable itself is announced on every set, even
                // when the value is unchanged.
                if (SetProperty(ref fCancellable, value, nameof(Cancellable)) && !fCancellable)
                {
                    CancelCommand = CancelCommand ?? new DelegateCommand(_Cancel);
                    OnPropertyChanged(() => CancelCommand);
                }
                OnPropertyChanged(() => Cancellable);
            }
        }

        public ICommand ApplyVersionModeCommand { get; private set; }

        public ICommand ApplyVersionLabelCommand { get; private set; }

        public ICommand ApplyAsCurrentCommand { get; private set; }

        public ICommand ApplyVdmAllCommand { get; private set; }

        public ICommand CheckinCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        
        public void Initialize(IEnumerable<CheckinPackage> pkgs, Action checkin)
        {
            // Each package gets its own model, which holds a back reference to this page and an
            // icon that _Icon picks from its document.
            var viewmodels = from pkg in pkgs
                             select new CheckinPackageModel(pkg, this)
                             {
                                Icon = _Icon(pkg.Document)
                             };
            // ReplaceRange swaps the whole list content, so a later Initialize discards the
            // earlier package models.
            Packages.ReplaceRange(viewmodels);

            // The first call only stores the check-in callback as CheckinCommand. Later calls keep
            // that command and its original callback, and instead reset the selection to the first
            // package.
            if (CheckinCommand == null)
            {
                CheckinCommand = new DelegateCommand(checkin);
            }
            else
            {
                SelectedIndex = 0;
                SelectedItem = Packages.FirstOrDefault();
            }

            // The suffix is rebuilt for the new package count before every binding is refreshed.
            _UpdateSuffix();
            OnAllPropertiesChanged();
        }

        public void Update(ConfigureCheckinResponse res)
        {
            // Each scheme in the response is offered to every package, so 2 schemes and 3 packages
            // mean 6 UpdateVersionScheme calls.
            res.VersionSchemeItems.ForEach(_UpdateVersionScheme);
            OnPropertyChanged(() => CanApplyVersionMode);
        }

        #region Command handler

        private void _ApplyVersionMode()
        {
            if (fCurrent != null)
            {
                Packages.ForEach(pkg =>
                {
                    // All three version flags are copied together, so every package, the selected
                    // one included, ends up with the selected package's version mode.
                    pkg.SameVersion = fCurrent.SameVersion;
                    pkg.MinorVersion = fCurrent.MinorVersion;
                    pkg.MajorVersion = fCurrent.MajorVersion;
                });
            }
        }

        private void _ApplyVersionLabel()
        {
            if (fCurrent != null)
            {
                Packages.ForEach(pkg => pkg.VersionLabel = fCurrent.VersionLabel);
            }
        }

        private void _ApplyAsCurrent()
        {
            if (fCurrent != null)
            {
                Packages.ForEach(pkg => pkg.AsCurrent = fCurrent.AsCurrent);
            }
        }

        private void _ApplyVdmAll()
        {
            if (fCurrent != null)
            {
                Packages.ForEach(pkg => pkg.VdmAll = fCurrent.VdmAll);
            }
        }

        private void _Cancel()
        {
            if (!fCancellable)
            {
                // OperationCancelled is published only while Cancellable is false, which is the
                // same state in which CancelCommand gets created.
                fPub.Publish(new OperationCancelled());
            }
        }

        #endregion

        #region Helper

        private void _InitializeCommands()
        {
            ApplyVersionModeCommand = new DelegateCommand(_ApplyVersionMode);
            ApplyVersionLabelCommand = new DelegateCommand(_ApplyVersionLabel);
            ApplyAsCurrentCommand = new DelegateCommand(_ApplyAsCurrent);
            ApplyVdmAllCommand = new DelegateCommand(_ApplyVdmAll);
        }

        private void _Initialize(INls nls)
        {
            // _T prefixes each key with Checkin_; for example, lblPrefix is looked up as
            // Checkin_lblPrefix.
            Func<string, string> T = _T(nls);
            // The anonymous object behind the dynamic Nls property lets bindings and _UpdateSuffix
            // read each text by member name. Nls must be set before _UpdateSuffix first runs.
            Nls = new
            {
                lblPrefix = T("lblPrefix"),
                lblSuffix = T("lblSuffix"),
                btnNextTT = T("btnNextTT"),
                btnPrevTT = T("btnPrevTT"),
                lblNewName = T("lblNewName"),
                lblSaveAs = T("lblSaveAs"),
                rdoSameVer = T("rdoSameVer"),
                rdoMinorVer = T("rdoMinorVer"),
                rdoMajorVer = T("rdoMajorVer"),
                btnVersionModeTT = T("btnVersionModeTT"),
                lblVersionLabel = T("lblVersionLabel"),
                btnVersionLabelTT = T("btnVersionLabelTT"),
                lblDescription = T("lblDescription"),
                chkCurrent = T("chkCurrent"),
                btnCurrentTT = T("btnCurrentTT"),
                chkVdmAll = T("chkVdmAll"),
                btnVdmAllTT = T("btnVdmAllTT"),
                lblFromFile = T("lblFromFile"),
                btnPrev = T("btnPrev"),
                btnNext = T("btnNext"),
                btnCheckin = T("btnCheckin"),
                btnCancel = T("btnCancel")
            };
        }

        private Func<string, string> _T(INls nls)
        {
            return name => nls["Checkin_" + name];
        }

        private System.Windows.Media.Imaging.BitmapImage _Icon(ICmsObject doc)
        {
            // Views always use the vdoc type image. Other documents use the image for their
            // format, and fall back to the image for their type when that lookup gives null.
            if (doc.BaseType == CmsType.View)
            {
                return fImages.Types["vdoc"];
            }
            return fImages.Formats[doc.Format] ?? fImages.Types[doc.Type];
        }

        private void _UpdateSuffix()
        {
            // Nls.lblSuffix is used as a format string with a one-based position and the package
            // count. For example, SelectedIndex 1 of 3 packages passes 2 and 3.
            Suffix = string.Format(Nls.lblSuffix, fSelectedIndex + 1, Packages.Count());
            OnPropertyChanged(() => Suffix);
        }

        private void _UpdateVersionScheme(ConfigureCheckinResponse.VersionScheme scheme)
        {
            Packages.ForEach(pkg => pkg.UpdateVersionScheme(scheme));
        }

        #endregion
    }
}
