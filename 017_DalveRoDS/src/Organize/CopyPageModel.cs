/*
 * Collects copy options for a VDM or folder before copying starts. Initialize takes the package,
 * builds a summary from its name and its source and target names, and sets IsVdm or IsFolder from
 * its base type so the view can show the matching options. The proceed command writes the chosen
 * options into the package and publishes a CopyReady message, which OrganizeSaga subscribes to.
 */
using System;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Organize
{
    internal sealed class CopyPageModel : BindableBase, IPurgeable
    {
        private INls fNls;
        private IPublisher fPub;
        private CopyPackage fPackage;

        private bool fVdmAll;
        /// <summary>
        /// Referencing all children and deep-copying folders start switched on, while VdmAll starts
        /// off.
        /// </summary>
        private bool fVdmAllRefs = true;
        private bool fDeepCopyFolder = true;

        public CopyPageModel(INls nls, IPublisher pub)
        {
            fNls = nls;
            fPub = pub;

            _Initialize();
        }

        public void Purge()
        {
            fNls = null;
            fPub = null;
            fPackage = null;
        }

        public object Nls { get; set; }

        public string Summary { get; set; }

        public bool IsVdm { get; private set; }

        public bool IsFolder { get; private set; }

        public bool VdmAllRefs
        {
            get { return fVdmAllRefs; }
            set
            {
                if (SetProperty(ref fVdmAllRefs, value))
                    OnPropertyChanged(() => VdmAllRefs);
            }
        }

        public bool VdmAll
        {
            get { return fVdmAll; }
            set
            {
                if (SetProperty(ref fVdmAll, value))
                    OnPropertyChanged(() => VdmAll);
            }
        }

        public bool DeepCopyFolder
        {
            get { return fDeepCopyFolder; }
            set
            {
                if (SetProperty(ref fDeepCopyFolder, value))
                    OnPropertyChanged(() => DeepCopyFolder);
            }
        }

        public ICommand ProceedCommand { get; private set; }

        public void Initialize(CopyPackage pkg)
        {
            fPackage = pkg;
            // StartCopyHere is a format string that receives the package name, source name and
            // target name as arguments 0 to 2.
            Summary = string.Format(_T(fNls)("StartCopyHere"),
                pkg.Name, pkg.FromName, pkg.ToName);

            IsVdm = pkg.BaseType == CmsType.CmsVdm;
            IsFolder = pkg.BaseType == CmsType.CmsFolder;

            // A single notification for all properties refreshes the summary and both type flags,
            // which raise no change notification of their own.
            OnAllPropertiesChanged();
        }

        private void _Proceed()
        {
            // The package is changed in place, so the object passed to Initialize carries these
            // options on to whoever handles CopyReady.
            fPackage.VdmRootOnly = false;
            fPackage.VdmChildrenRefs = fVdmAllRefs;
            fPackage.DeepCopyFolders = fDeepCopyFolder;

            fPub.Publish(new CopyReady());
        }

        private void _Initialize()
        {
            var nls = _T(fNls);
            Nls = new
            {
                RdoAllRefs = nls("rdoAllRefs"),
                RdoAll = nls("rdoAll"),
                ChkDeepCopyFolder = nls("chkDeepCopy"),
                Proceed = nls("btnProceed"),
                Close = nls("btnClose")
            };

            ProceedCommand = new DelegateCommand(_Proceed);
        }

        private Func<string, string> _T(INls nls)
        {
            return (name) => nls["Clipboard_" + name];
        }
    }
}
