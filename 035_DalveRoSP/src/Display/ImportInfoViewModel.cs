/*
 * Gathers what an import request needs: a list of local paths without duplicates, a schema from
 * the general info, the link attribute names, and whether to check the files in. Start resets the
 * form for each new request. It chooses the first schema, turns check-in on when the request's
 * version mode allows it, and builds an accept command that writes the form back into the request.
 * That command is enabled only while the list holds paths, and the Items handler re-queries it on
 * every add or remove.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
  /// <summary>
  /// Import form: the local files and folders to upload, the import schema (which files are XML
  /// and which attributes hold links) and whether to check the uploaded files in.
  /// </summary>
  internal sealed class ImportInfoViewModel : InlineViewModelBase, IImportInfoViewModel
  {
    public ImportInfoViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, ISpGeneralInfo generalInfo)
      : base(xspProvider, prismProvider)
    {
      ImportSchemas = generalInfo.ImportSchemas;
      AddFilesCommand = new DelegateCommand(_AddFiles);
      AddFolderCommand = new DelegateCommand(_AddFolder);
      DeleteItemsCommand = new DelegateCommand<IEnumerable<object>>(_DeleteItems);
      // Before the first Start there is no accept command, and the call is skipped.
      Items.CollectionChanged += (s, e) => (AcceptCommand as DelegateCommand)?.RaiseCanExecuteChanged();
    }

    public ObservableCollection<string> Items { get; } = new ObservableCollection<string>();

    public bool IsVersioningEnabled { get { return fVersionMode != VersionMode.None; } }

    /// <summary>
    /// Check-in can be offered only when the request's version mode is not None.
    /// </summary>
    public bool CanCheckin { get { return IsVersioningEnabled; } }

    public bool IsCheckinRequested
    {
      get { return fIsCheckinRequested; }
      set { SetValue(ref fIsCheckinRequested, value, () => IsCheckinRequested); }
    }

    public IEnumerable<ISpImportSchema> ImportSchemas { get; private set; }

    public ISpImportSchema SelectedImportSchema
    {
      get { return fSelectedImportSchema; }
      set
      {
        // Choosing a schema overwrites LinkAttrNames with that schema's value, replacing any
        // edits; setting null keeps the current names.
        if (SetValue(ref fSelectedImportSchema, value, () => SelectedImportSchema) && value != null)
          LinkAttrNames = value.LinkAttrNamesValue;
      }
    }

    public string LinkAttrNames
    {
      get { return fLinkAttrNames; }
      set { SetValue(ref fLinkAttrNames, value, () => LinkAttrNames); }
    }

    public ICommand AddFilesCommand { get; private set; }
    public ICommand AddFolderCommand { get; private set; }
    public ICommand DeleteItemsCommand { get; private set; }

    public override void Start(CommandRequestedEvent evt, string message = "")
    {
      fVersionMode = evt.VersionMode;
      // Check-in starts on exactly when the request allows versioning.
      IsCheckinRequested = CanCheckin;
      Items.Clear();
      // With no schemas, the selection becomes null and LinkAttrNames is not changed by this line.
      SelectedImportSchema = ImportSchemas.FirstOrDefault();
      RaisePropertyChanged(() => IsVersioningEnabled);
      RaisePropertyChanged(() => CanCheckin);
      AcceptCommand = new DelegateCommand(() =>
      {
        // The paths are copied into an array when accepted, so later edits to the list do not
        // reach the request.
        evt.LocalItems = Items.ToArray();
        // Declining check-in sends VersionMode.None; otherwise the request's own mode goes back
        // unchanged.
        evt.VersionMode = IsCheckinRequested ? fVersionMode : VersionMode.None;
        // The request carries the settings as named key-value pairs; XmlFileExtensions is null
        // when no schema is chosen.
        evt.KeyValues = new[]
        {
          new KeyValuePair<string, object>("LinkAttrNames", LinkAttrNames),
          new KeyValuePair<string, object>("XmlFileExtensions", SelectedImportSchema == null ? null : SelectedImportSchema.XmlFileExtensions)
        };
        _HideAndAccept(evt);
      }, () => Items.Any());
      base.Start(evt, message);
    }

    private void _AddFiles()
    {
      using (var dialog = new OpenFileDialog { Multiselect = true })
      {
        if (dialog.ShowDialog() == DialogResult.OK)
          _Add(dialog.FileNames);
      }
    }

    private void _AddFolder()
    {
      using (var dialog = new FolderBrowserDialog())
      {
        if (dialog.ShowDialog() == DialogResult.OK)
          _Add(new[] { dialog.SelectedPath });
      }
    }

    private void _Add(IEnumerable<string> paths)
    {
      // Paths already listed are skipped by exact string comparison, so adding the same file twice
      // keeps one entry.
      foreach (var path in paths.Where(p => !Items.Contains(p)))
        Items.Add(path);
    }

    private void _DeleteItems(IEnumerable<object> selection)
    {
      if (selection == null)
        return;
      // Only string entries are removed, from a snapshot of the selection; a null selection does
      // nothing.
      foreach (var item in selection.OfType<string>().ToArray())
        Items.Remove(item);
    }

    private VersionMode fVersionMode;
    private bool fIsCheckinRequested;
    private ISpImportSchema fSelectedImportSchema;
    private string fLinkAttrNames;
  }
}
