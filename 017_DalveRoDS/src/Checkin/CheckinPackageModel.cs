/*
 * Binds one check-in package to the page: every editable property reads from and writes into the
 * package, so the package always holds the user's current choices. The three version booleans act
 * as radio buttons over the package's single VersionMode. The three Enabled flags are all true
 * until UpdateVersionScheme runs, and they tell which of those modes may be chosen.
 */
using DalveRo.DS.Addin;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Packages;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Checkin
{
    /// <summary>
    /// One package on the check-in page. The user's choices are written straight to the package,
    /// which the check-in then reads. An add-in's version scheme may withhold version modes.
    /// </summary>
    internal sealed class CheckinPackageModel : BindableBase
    {
        private CheckinPackage fPackage;
        private CheckinPageModel fPage;

        public CheckinPackageModel(CheckinPackage pkg, CheckinPageModel page)
        {
            fPackage = pkg;
            fPage = page;
            SameEnabled = MinorEnabled = MajorEnabled = true;
        }

        public dynamic Nls => fPage.Nls;
        public object Icon { get; set; }
        public string Name => fPackage.Name;
        public string Version => fPackage.Version.DfDisplay();
        public string FromFile => fPackage.FromFile;
        public bool IsVdm => fPackage.IsVdm;
        public bool Configurable => fPackage.Configurable;

        public string NewName
        {
            get { return fPackage.NewName; }
            set { fPackage.NewName = value; OnPropertyChanged(() => NewName); }
        }

        public string Description
        {
            get { return fPackage.Description; }
            set { fPackage.Description = value; OnPropertyChanged(() => Description); }
        }

        public bool SameVersion
        {
            get { return fPackage.VersionMode == CmsVersion.Same; }
            // Only a true value changes the mode; a false value sent when another option is picked
            // is ignored, since that option's setter already set the mode.
            set { if (value) _SetVersionMode(CmsVersion.Same); }
        }

        public bool MinorVersion
        {
            get { return fPackage.VersionMode == CmsVersion.Minor; }
            set { if (value) _SetVersionMode(CmsVersion.Minor); }
        }

        public bool MajorVersion
        {
            get { return fPackage.VersionMode == CmsVersion.Major; }
            set { if (value) _SetVersionMode(CmsVersion.Major); }
        }

        public bool SameEnabled { get; private set; }
        public bool MinorEnabled { get; private set; }
        public bool MajorEnabled { get; private set; }

        /// <summary>
        /// True once an add-in configured this package's version modes.
        /// </summary>
        public bool VersionSchemeConfigured { get; private set; }

        public string VersionLabel
        {
            get { return fPackage.VersionLabel; }
            // A null label is stored as an empty string, so the package never holds null here.
            set { fPackage.VersionLabel = value ?? string.Empty; OnPropertyChanged(() => VersionLabel); }
        }

        public bool AsCurrent
        {
            get { return fPackage.AsCurrent; }
            set { fPackage.AsCurrent = value; OnPropertyChanged(() => AsCurrent); }
        }

        /// <summary>
        /// A frozen package keeps its root-only setting.
        /// </summary>
        public bool VdmAll
        {
            // VdmAll is the inverse of the package's RootOnly, so checking all documents clears
            // root-only.
            get { return !fPackage.RootOnly; }
            set { fPackage.RootOnly = !value; OnPropertyChanged(() => VdmAll); }
        }

        /// <summary>
        /// Only the scheme for this package's object applies; a withheld current mode moves to
        /// the first mode still allowed.
        /// </summary>
        public void UpdateVersionScheme(ConfigureCheckinResponse.VersionScheme scheme)
        {
            // A scheme for another object leaves this model unchanged.
            if (scheme.ObjectId != fPackage.ObjectId) return;
            SameEnabled = scheme.Same;
            MinorEnabled = scheme.Minor;
            MajorEnabled = scheme.Major;
            VersionSchemeConfigured = true;
            if ((SameVersion && !SameEnabled) || (MinorVersion && !MinorEnabled) || (MajorVersion && !MajorEnabled))
            {
                // Minor is preferred, then Major, then Same; e.g. with mode Same and a scheme of
                // Same false, Minor false, Major true, the mode becomes Major. If no mode is
                // allowed, the withheld mode stays.
                if (MinorEnabled) _SetVersionMode(CmsVersion.Minor);
                else if (MajorEnabled) _SetVersionMode(CmsVersion.Major);
                else if (SameEnabled) _SetVersionMode(CmsVersion.Same);
            }
            // Refreshes every binding, since the Enabled flags and VersionSchemeConfigured have
            // private setters that raise no change themselves.
            OnAllPropertiesChanged();
        }

        private void _SetVersionMode(CmsVersion mode)
        {
            fPackage.VersionMode = mode;
            // All three booleans are raised together, because selecting one mode clears the other
            // two.
            OnPropertyChanged(() => SameVersion);
            OnPropertyChanged(() => MinorVersion);
            OnPropertyChanged(() => MajorVersion);
        }
    }
}
