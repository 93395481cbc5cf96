/*
 * Shows one target's properties as a cycle of fetch, display and edit. Start clears the lists,
 * shows progress and accepts the event, and keeps a save action bound to that event. Load fills
 * the summary, all and editable lists and switches to display. Save sends the modified name-value
 * pairs through the kept action and goes back to fetching. The four commands' enabled states read
 * IsEditing and the editable list, so each change to those refreshes the commands.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Profile;
using DalveRo.Library.X;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Display.MetaData;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
  /// <summary>
  /// Properties of a document or folder. Starting it accepts the request, which fetches the
  /// properties; they arrive through Load. Save sends the modified values as an edit of the
  /// properties for the same target.
  /// </summary>
  internal sealed class MetaDataViewModel : InlineViewModelBase, IMetaDataViewModel
  {
    public MetaDataViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider,
      IWorkInProgressViewModel progressViewModel, IDisplayProfileManager profileManager)
      : base(xspProvider, prismProvider)
    {
      ProgressViewModel = progressViewModel;
      fProfileManager = profileManager;
      // Edit needs at least one editable property and Save needs a modified one. Cancel reverts
      // before it leaves edit mode, so no edits linger.
      EditCommand = new DelegateCommand(() => IsEditing = true, () => IsEditable && !IsEditing);
      SaveCommand = new DelegateCommand(_Save, () => IsEditing && EditableProperties.Any(p => p.IsModified));
      RevertCommand = new DelegateCommand(_Revert, () => IsEditing);
      CancelEditCommand = new DelegateCommand(() => { _Revert(); IsEditing = false; }, () => IsEditing);
    }

    public IWorkInProgressViewModel ProgressViewModel { get; private set; }

    public ViewMode ViewMode
    {
      get { return fViewMode; }
      private set { SetValue(ref fViewMode, value, () => ViewMode); }
    }

    public DisplayMode DisplayMode
    {
      get { return fDisplayMode; }
      set { SetValue(ref fDisplayMode, value, () => DisplayMode); }
    }

    /// <summary>
    /// Derived, not stored; only Load's RaiseAllPropertiesChanged tells bindings it changed.
    /// </summary>
    public bool IsEditable { get { return EditableProperties.Any(); } }

    public bool IsEditing
    {
      get { return fIsEditing; }
      private set
      {
        // SetValue returns whether the value changed, and only then are the commands refreshed,
        // since their predicates read IsEditing.
        if (SetValue(ref fIsEditing, value, () => IsEditing))
          _UpdateCommandStates(EditCommand, SaveCommand, RevertCommand, CancelEditCommand);
      }
    }

    /// <summary>
    /// Empty arrays, not null, until Load, so bindings and Any() see no properties.
    /// </summary>
    public IEnumerable<IFieldValue> PropertiesSummary { get; private set; } = new IFieldValue[0];

    public IEnumerable<IFieldValue> AllProperties { get; private set; } = new IFieldValue[0];

    public IEnumerable<IEditableFieldValue> EditableProperties { get; private set; } = new IEditableFieldValue[0];

    public ICommand EditCommand { get; private set; }
    public ICommand SaveCommand { get; private set; }
    public ICommand RevertCommand { get; private set; }
    public ICommand CancelEditCommand { get; private set; }

    public override void Start(CommandRequestedEvent evt, string message = "")
    {
      _StartFetch(message);
      // The save action reuses the same event object, switching its action key to the properties
      // edit and attaching the values.
      fSave = values =>
      {
        evt.ActionKey = SpActionKey.EditNodeProperties;
        evt.KeyValues = values;
        _Accept(evt);
      };
      base.Start(evt, message);
      // This first accept sends the event with its original action key; fSave sends the same
      // object again later.
      _Accept(evt);
    }

    public override void Start(OperationRequestedEvent evt, string message = "")
    {
      _StartFetch(message);
      fSave = values =>
      {
        evt.ActionKey = SpActionKey.EditNodeProperties;
        evt.KeyValues = values;
        _Accept(evt);
      };
      base.Start(evt, message);
      _Accept(evt);
    }

    public void Load(IXId listId, IXData fieldValues)
    {
      PropertiesSummary = fProfileManager.CreatePropertiesSummary(listId, fieldValues).ToArray();
      AllProperties = fProfileManager.CreateProperties(listId, fieldValues).ToArray();
      // Example: of three properties, one read-only and one hidden, only the third can be
      // editable, and only if it implements IEditableFieldValue.
      EditableProperties = AllProperties.Where(p => !p.IsReadOnly && !p.IsHidden).OfType<IEditableFieldValue>().ToArray();
      // Only properties that raise PropertyChanged can re-enable Save as the user edits; the
      // handlers go on the instances this Load created.
      foreach (var property in EditableProperties.OfType<System.ComponentModel.INotifyPropertyChanged>())
        property.PropertyChanged += (s, e) => _UpdateCommandStates(SaveCommand);
      ProgressViewModel.IsVisible = false;
      ViewMode = ViewMode.Display;
      IsEditing = false;
      RaiseAllPropertiesChanged();
      _UpdateCommandStates(EditCommand, SaveCommand, RevertCommand, CancelEditCommand);
    }

    protected override void _ResetCore()
    {
      base._ResetCore();
      IsEditing = false;
      ProgressViewModel.IsVisible = false;
    }

    private void _StartFetch(string message)
    {
      PropertiesSummary = new IFieldValue[0];
      AllProperties = new IFieldValue[0];
      EditableProperties = new IEditableFieldValue[0];
      ViewMode = ViewMode.Fetch;
      IsEditing = false;
      RaiseAllPropertiesChanged();
      ProgressViewModel.Start(message);
    }

    private void _Save()
    {
      // Example: with two editable properties of which one was changed, one pair of name and
      // modified value is sent.
      var values = EditableProperties.Where(p => p.IsModified)
                                     .Select(p => new KeyValuePair<string, object>(p.Name, p.ModifiedValue))
                                     .ToArray();
      IsEditing = false;
      // Back to fetching with progress shown, until the result comes through Load.
      ViewMode = ViewMode.Fetch;
      ProgressViewModel.Start(Message);
      fSave(values);
    }

    private void _Revert()
    {
      foreach (var property in EditableProperties)
        property.Reset();
      // Raising the list itself announces the reset values. Save is refreshed after it, and
      // nothing is modified now.
      RaisePropertyChanged(() => EditableProperties);
      _UpdateCommandStates(SaveCommand);
    }

    private readonly IDisplayProfileManager fProfileManager;
    private System.Action<KeyValuePair<string, object>[]> fSave;
    private ViewMode fViewMode;
    private DisplayMode fDisplayMode;
    private bool fIsEditing;
  }
}
