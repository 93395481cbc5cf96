/*
 * Backs a check-in dialog: the page is filled once from CheckinViewData, the user picks a version
 * mode, comment and lock option through bound properties, and the check-in command publishes those
 * choices as a CheckinReady message. Initialize must run before binding reads the labels or the
 * commands run. The version scheme decides which options are enabled, and the version labels are
 * then built from those flags. Purge releases the pub/sub link, message and cancel action; the
 * commands need these fields, so Purge must come last.
 */
using System;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.App.Checkin;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Checkin;

namespace DalveRo.SPO.App.View.Checkin
{
    internal sealed class CheckinPageModel : BindableBase, IPurgeable
    {
        public CheckinPageModel(IPubSub pubsub, INls nls)
        {
            fPubsub = pubsub;
            // Nls is dynamic, so label keys such as rdoMinorVersion are resolved only at run time,
            // inside the "Checkin" set.
            Nls = nls.Create("Checkin");
        }

        public void Purge()
        {
            fPubsub?.Purge();
            fMessage = null;
            fPubsub = null;
            Cancel = null;
        }

        public dynamic Nls { get; }

        public void Initialize(CheckinViewData data)
        {
            Title = data.Title;
            // Only None and Major change the flags; any other scheme keeps all three options
            // enabled by their defaults. This must run before _InitializeVersionLabels, which
            // branches on these flags.
            switch(data.VersionScheme)
            {
                case CmsVersionScheme.None:
                    VersionEnabled = false;
                    MinorVersionEnabled = false;
                    break;
                case CmsVersionScheme.Major:
                    VersionEnabled = true;
                    MinorVersionEnabled = false;
                    break;
            }
            fVersionMode = data.VersionMode;
            fMessage = data.Source;
            Cancel = data.Cancel;
            _InitializeVersionLabels(data);
        }

        public string Title { get; private set; }
        public string NextMinorVersion { get; private set; }
        public string NextMajorVersion { get; private set; }
        public string CurrentVersion { get; private set; }

        public bool MinorMode
        {
            get { return fVersionMode == CmsVersionMode.Minor; }
            set
            {
                if(fVersionMode != CmsVersionMode.Minor)
                {
                    fVersionMode = CmsVersionMode.Minor;
                    _UpdateVersionState();
                }
            }
        }

        public bool MajorMode
        {
            get { return fVersionMode == CmsVersionMode.Major; }
            set
            {
                if(fVersionMode != CmsVersionMode.Major)
                {
                    fVersionMode = CmsVersionMode.Major;
                    _UpdateVersionState();
                }
            }
        }

        public bool CurrentMode
        {
            get { return fVersionMode == CmsVersionMode.Current; }
            set
            {
                if(fVersionMode != CmsVersionMode.Current)
                {
                    fVersionMode = CmsVersionMode.Current;
                    _UpdateVersionState();
                }
            }
        }

        /// <summary>
        /// These flags have private setters and raise no change notice. They are set only during
        /// Initialize.
        /// </summary>
        public bool VersionEnabled { get; private set; } = true;
        public bool MinorVersionEnabled { get; private set; } = true;
        public bool CurrentVersionEnabled { get; private set; } = true;

        public string Comment
        {
            get { return fComment; }
            set
            {
                if(SetProperty(ref fComment, value))
                    OnPropertyChanged(nameof(Comment));
            }
        }

        public bool RetainLock
        {
            get { return fRetainLock; }
            set
            {
                if(SetProperty(ref fRetainLock, value))
                    OnPropertyChanged(nameof(RetainLock));
            }
        }

        private void _InitializeVersionLabels(CheckinViewData data)
        {
            // Labels left unset stay null, and CurrentVersionEnabled is cleared whenever no
            // distinct current version exists.
            var version = data.Version;
            if(VersionEnabled)
            {
                // For a multi-item check-in, no single version number applies, so each label is
                // formatted with an empty string and all options stay enabled.
                if(data.Multiple)
                {
                    NextMinorVersion = string.Format(Nls.rdoMinorVersion, string.Empty);
                    NextMajorVersion = string.Format(Nls.rdoMajorVersion, string.Empty);
                    CurrentVersion = string.Format(Nls.rdoCurrentVersion, string.Empty);
                    return;
                }
                if(MinorVersionEnabled)
                {
                    // When the item is already at a major version, there is no minor draft to
                    // keep, so the current option is turned off.
                    if(version.IsMajorVersion)
                    {
                        NextMinorVersion = string.Format(Nls.rdoMinorVersion, version.PrevMinorVersion);
                        NextMajorVersion = string.Format(Nls.rdoMajorVersion, version.NextMajorVersion);
                        CurrentVersionEnabled = false;
                        return;
                    }
                    NextMinorVersion = string.Format(Nls.rdoMinorVersion, version);
                    NextMajorVersion = string.Format(Nls.rdoMajorVersion, version.NextMajorVersion);
                    var prevMinorVersion = version.PrevMinorVersion;
                    // If the previous minor version equals the version itself, keeping the current
                    // version would offer nothing different, so that option is hidden.
                    if(prevMinorVersion.Equals(version))
                    {
                        CurrentVersionEnabled = false;
                        return;
                    }
                    CurrentVersion = string.Format(Nls.rdoCurrentVersion, prevMinorVersion);
                    return;
                }
                // This check is always true at this point, because the outer branch already
                // required VersionEnabled; it covers the major-only scheme.
                if(VersionEnabled)
                {
                    NextMajorVersion = string.Format(Nls.rdoMajorVersion, version);
                    var prevMajorVersion = version.PrevMajorVersion;
                    if(prevMajorVersion.Equals(version))
                    {
                        CurrentVersionEnabled = false;
                        return;
                    }
                    CurrentVersion = string.Format(Nls.rdoCurrentVersion, prevMajorVersion);
                    return;
                }
            }
            else
                CurrentVersionEnabled = false;
        }

        private CmsVersionMode VersionMode
        {
            get
            {
                // Checks Minor first, then Major. Any other fVersionMode value, not only Current,
                // yields Current.
                if (MinorMode)
                    return CmsVersionMode.Minor;
                if (MajorMode)
                    return CmsVersionMode.Major;
                return CmsVersionMode.Current;
            }
        }

        /// <summary>
        /// Each read builds a new DelegateCommand over the same handler.
        /// </summary>
        public ICommand CheckinCommand { get { return new DelegateCommand(_Checkin); } }
        public Action Cancel { get; private set; }
        public ICommand CancelCommand
        {
            get
            {
                // Cancel is read when the command runs, not when it is created, so it uses the
                // action set by Initialize.
                return new DelegateCommand(() => Cancel.Invoke());
            }
        }

        private void _Checkin()
        {
            // The published message carries the source message from Initialize together with the
            // user's current choices. fPubsub must not be null here, so this must not run after
            // Purge.
            fPubsub.Publish(new CheckinReady(fMessage)
            {
                VersionMode = VersionMode,
                Comment = fComment,
                RetainLock = fRetainLock
            });
        }

        private void _UpdateVersionState()
        {
            OnPropertyChanged(nameof(MinorMode));
            OnPropertyChanged(nameof(MajorMode));
            OnPropertyChanged(nameof(CurrentMode));
        }

        private IPubSub fPubsub;
        private Message fMessage;

        private CmsVersionMode fVersionMode;
        private bool fRetainLock;
        /// <summary>
        /// Starts empty, so a check-in with no typed comment publishes an empty string rather than
        /// null.
        /// </summary>
        private string fComment = string.Empty;
    }
}
