/*
 * Backs the inline check-in form. Start fills the form from the request event. The user then edits
 * the version mode, the comment and the keep-lock flag. Accepting writes those three values back
 * onto the same event object before the form is hidden and accepted. The two Start overloads
 * differ only in the event type: both use _Initialize and _Apply, and each installs a new
 * AcceptCommand bound to its own event.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
  /// <summary>
  /// Check-in form: the version to make (minor, major or the same), a comment and whether to keep
  /// the document checked out; all of them go with the accepted request.
  /// </summary>
  internal sealed class CheckinViewModel : InlineViewModelBase, ICheckinViewModel
  {
    public CheckinViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
      : base(xspProvider, prismProvider)
    {
      // Each execution flips the flag, so choosing the menu entry twice turns it off again.
      RetainLockCommand = new DelegateCommand(() => IsRetainLockRequested = !IsRetainLockRequested);
      // Checking in another local file in place of the cached copy is not offered.
      SelectFileCommand = new DelegateCommand(() => { }, () => IsFileSelectionEnabled);
    }

    /// <summary>
    /// Starts as the list's versioning (minor for a list with minor versions); the user may
    /// choose another.
    /// </summary>
    public VersionMode VersionMode
    {
      get { return fVersionMode; }
      set { SetValue(ref fVersionMode, value, () => VersionMode); }
    }

    /// <summary>
    /// All three strings are computed from fVersion on each read; _Initialize raises their change
    /// events because fVersion is assigned without a notifying setter.
    /// </summary>
    public string CurrentVersion { get { return fVersion.ToString(); } }
    public string NextMinorVersion { get { return fVersion.NextMinorVersion.ToString(); } }
    public string NextMajorVersion { get { return fVersion.NextMajorVersion.ToString(); } }

    public string Comment
    {
      get { return fComment; }
      set { SetValue(ref fComment, value, () => Comment); }
    }

    public bool IsRetainLockRequested
    {
      get { return fIsRetainLockRequested; }
      set { SetValue(ref fIsRetainLockRequested, value, () => IsRetainLockRequested); }
    }

    public string RetainLockMessage { get { return L10NService[NlsKey.RetainLockAction]; } }

    public string WarningMessage
    {
      get { return fWarningMessage; }
      set { SetValue(ref fWarningMessage, value, () => WarningMessage); }
    }

    public string CheckInFromFileMessage { get { return L10NService[NlsKey.CheckinFromFileAction]; } }

    /// <summary>
    /// Fixed false, so SelectFileCommand can never execute and its empty action never runs.
    /// </summary>
    public bool IsFileSelectionEnabled { get { return false; } }

    public string LocalFileLocation
    {
      get { return fLocalFileLocation; }
      set { SetValue(ref fLocalFileLocation, value, () => LocalFileLocation); }
    }

    /// <summary>
    /// The option menu: keeping the lock. Built on first use by the view.
    /// </summary>
    public ObservableCollection<ICommandViewModel> OptionActions
    {
      get
      {
        // Built once; RetainLockMessage is read at that moment, so the menu keeps the label text
        // from its first use.
        return fOptionActions ?? (fOptionActions = new ObservableCollection<ICommandViewModel>
        {
          new CommandViewModel { Name = RetainLockMessage, Command = RetainLockCommand }
        });
      }
    }

    public ICommand RetainLockCommand { get; private set; }

    public ICommand SelectFileCommand { get; private set; }

    public override void Start(CommandRequestedEvent evt, string message = "")
    {
      // Initialization comes before the accept command and base.Start, so a form reused for
      // another check-in shows this event's values and not a former comment or lock flag.
      _Initialize(evt.VersionMode, evt.VersionInfo);
      AcceptCommand = new DelegateCommand(() =>
      {
        // _Apply must run before _HideAndAccept so that the event carries the user's choices when
        // it is handed on.
        _Apply(evt);
        _HideAndAccept(evt);
      });
      base.Start(evt, message);
    }

    public override void Start(OperationRequestedEvent evt, string message = "")
    {
      _Initialize(evt.VersionMode, evt.VersionInfo);
      AcceptCommand = new DelegateCommand(() =>
      {
        _Apply(evt);
        _HideAndAccept(evt);
      });
      base.Start(evt, message);
    }

    private void _Initialize(VersionMode versionMode, VersionInfo version)
    {
      VersionMode = versionMode;
      // A null version falls back to VersionInfo.Default, so the version strings never dereference
      // null.
      fVersion = version ?? VersionInfo.Default;
      // Comment and the keep-lock flag are reset on every start; only the version mode and the
      // version come from the event.
      Comment = string.Empty;
      IsRetainLockRequested = false;
      RaisePropertyChanged(() => CurrentVersion);
      RaisePropertyChanged(() => NextMinorVersion);
      RaisePropertyChanged(() => NextMajorVersion);
    }

    private void _Apply(ActionRequestedEventBase evt)
    {
      // Writes onto the event object captured by the accept command; nothing is validated, so an
      // empty comment goes through as is.
      evt.VersionMode = VersionMode;
      evt.Comment = Comment;
      evt.RetainLockRequested = IsRetainLockRequested;
    }

    private VersionMode fVersionMode;
    private VersionInfo fVersion = VersionInfo.Default;
    private string fComment;
    private bool fIsRetainLockRequested;
    private string fWarningMessage;
    private string fLocalFileLocation;
    private ObservableCollection<ICommandViewModel> fOptionActions;
  }
}
