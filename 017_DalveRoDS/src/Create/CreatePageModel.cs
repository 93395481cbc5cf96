/*
 * Drives the creation page for a new document or folder as a cascade of selections. Initialize
 * asks the schema provider for document or folder types, and each answer comes back as a
 * SchemaReady event that fills a collection and preselects an entry. Choosing a type fetches that
 * type's formats, and choosing a format filters the template list; every change re-runs validation
 * into IsValid. Static fields shared by all instances remember the last committed type and, per
 * document type, the chosen format and template, so the next dialog opens with them preselected.
 * Create saves that profile, copies the selections into the package and invokes the callback given
 * to Initialize.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Query.Schema;

using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Extensions;

using static DalveRo.Kit.Extensions.CollectionExtensions;
using static DalveRo.Kit.Extensions.StringExtensions;

namespace DalveRo.DS.Create
{
  internal sealed class CreatePageModel : BindableBase, IPurgeable
  {
    // firstly used as pair of "document type - document format". Formats are common so locking profiles on nonoficial level
    // As long as singleton 
    static string sDocumentType = "dm_document";
    /// <summary>
    /// Default folder type preselected on first use; _SaveProfile overwrites it with the last
    /// committed folder type.
    /// </summary>
    static string sFolderType = "dm_folder";
    // next time defaulting to a type + optionally template
    static Dictionary<string, DocProfile> sDocProfiles = new Dictionary<string, DocProfile>();

    INls fNls;
    IPubSub fPubSub;
    ISchemaProvider fSchema;

    CreatePackage fPackage;
    Action fCreate;

    /// <summary>
    /// Full template list for this instance, fetched at most once and then filtered locally on
    /// every type or format change.
    /// </summary>
    IEnumerable<IDfTemplate> fTemplates;

    NamedValue fType;
    NamedValue fFormat;
    IDfTemplate fTemplate;

    bool fEditProperties;
    bool fLoadingTypes;
    bool fLoadingFormats;
    bool fLoadingTemplates;
    bool fIsValid;

    /// <summary>
    /// Starts empty rather than null, so validation reports "no name" until the user types one.
    /// </summary>
    string fName = string.Empty;


    public CreatePageModel(INls nls, IPubSub pubsub, ISchemaProvider schema)
    {
      fNls = nls;
      fPubSub = pubsub;
      fSchema = schema;

      _Subscribe();
      _Initialize();
    }

    public void Purge()
    {
      fNls = null;

      if (fPubSub != null)
      {
        fPubSub.Purge();
        fPubSub = null;
      }

      fSchema = null;

      fPackage = null;
      fCreate = null;
    }

    /// <summary>
    /// Anonymous object of localized labels for the view to bind to; built once in _Initialize.
    /// </summary>
    public object Nls { get; private set; }

    public bool AsDocument
    {
      // False until Initialize supplies a package, so the page behaves as folder creation before
      // then.
      get { return fPackage?.AsDocument ?? false; }
    }

    public string FolderPath { get; private set; }

    public string Name
    {
      get { return fName; }
      set
      {
        // Any name change re-runs validation, which keeps the create button state in step with
        // typing.
        if (SetProperty(ref fName, value))
        {
          OnPropertyChanged(() => Name);

          _Validate();
        }
      }
    }
    public ObservableCollection<NamedValue> Types { get; private set; }
    public NamedValue Type
    {
      get { return fType; }
      set
      {
        // Changing the type refetches formats, which clears Format and Template until the new
        // SchemaReady answer arrives.
        if (SetProperty(ref fType, value))
        {
          OnPropertyChanged(() => Type);

          _LoadFormats();
          _Validate();
        }
      }
    }

    public ObservableCollection<NamedValue> Formats { get; private set; }
    public NamedValue Format
    {
      get { return fFormat; }
      set
      {
        // Changing the format re-filters templates; the cached list is reused when it exists, so
        // this usually needs no fetch.
        if (SetProperty(ref fFormat, value))
        {
          OnPropertyChanged(() => Format);

          _LoadTemplates();
          _Validate();
        }
      }
    }
    public ObservableCollection<IDfTemplate> Templates { get; private set; }
    public IDfTemplate Template
    {
      get { return fTemplate; }
      set
      {
        if (SetProperty(ref fTemplate, value))
        {
          OnPropertyChanged(() => Template);

          _Validate();
        }
      }
    }

    public bool EditProperties
    {
      get { return fEditProperties; }
      set
      {
        if (SetProperty(ref fEditProperties, value))
        {
          OnPropertyChanged(() => EditProperties);
        }
      }
    }

    /// <summary>
    /// Each loading flag is raised when a fetch starts and cleared by the matching _Set method when
    /// its SchemaReady answer is applied.
    /// </summary>
    public bool LoadingTypes
    {
      get { return fLoadingTypes; }
      set
      {
        if (SetProperty(ref fLoadingTypes, value))
        {
          OnPropertyChanged(() => LoadingTypes);
        }
      }
    }
    public bool LoadingFormats
    {
      get { return fLoadingFormats; }
      set
      {
        if (SetProperty(ref fLoadingFormats, value))
        {
          OnPropertyChanged(() => LoadingFormats);
        }
      }
    }
    public bool LoadingTemplates
    {
      get { return fLoadingTemplates; }
      set
      {
        if (SetProperty(ref fLoadingTemplates, value))
        {
          OnPropertyChanged(() => LoadingTemplates);
        }
      }
    }

    public bool IsValid
    {
      get { return fIsValid; }
      set
      {
        if (SetProperty(ref fIsValid, value))
        {
          OnPropertyChanged(() => IsValid);
        }
      }
    }

    public ICommand CommitNameCommand { get; private set; }
    public ICommand CreateCommand { get; private set; }

    /// <summary>
    /// The package must be stored before _LoadTypes and _LoadTemplates run, because both branch on
    /// AsDocument, which reads fPackage.
    /// </summary>
    public void Initialize(CreatePackage pkg, Action create)
    {
      fPackage = pkg;
      fCreate = create;

      FolderPath = pkg.FolderPath;

      OnPropertyChanged(() => FolderPath);
      OnPropertyChanged(() => AsDocument);

      _LoadTypes();
      _LoadTemplates();
      _Validate();
    }

    //
    // private
    //

    #region event
    private void _Handle(SchemaReady e)
    {
      // Only the first non-null list is applied, in the order document types, folder types,
      // formats, templates; an event carrying several lists updates only the first.
      if (e.DocumentTypes != null)
      {
        _SetDocumentTypes(e.DocumentTypes);
        return;
      }
      if (e.FolderTypes != null)
      {
        _SetFolderTypes(e.FolderTypes);
        return;
      }
      if (e.Formats != null)
      {
        _SetFormats(e.Formats);
        return;
      }
      if (e.Templates != null)
      {
        fTemplates = e.Templates;
        _SetTemplates();
        return;
      }
    }
    #endregion

    #region load
    // auto loaded by model preceded required items
    private void _LoadTypes()
    {
      // invalidating model state
      Type = null;
      Format = null;
      Template = null;
      LoadingTypes = true;

      // Document creation asks for document types, any other package for folder types; the answer
      // comes back through _Handle.
      if (AsDocument)
      {
        fSchema.FetchDocumentTypes();
        return;
      }

      fSchema.FetchFolderTypes();
    }
    private void _LoadFormats()
    {
      // Any type still fetches formats; only a missing type skips the fetch.
      if (Type == null)
        return;

      // invalidating model state
      Format = null;
      Template = null;
      LoadingFormats = true;

      // Reads the field directly; the guard above ensures a type is selected.
      fSchema.FetchFormats(fType.Value);
    }
    private void _LoadTemplates()
    {
      // Folders have no templates, so nothing is fetched or filtered for them.
      if (!AsDocument)
        return;

      if (fTemplates == null)
      {
        // invalidating model state
        Template = null;
        LoadingTemplates = true;

        fSchema.FetchTemplates();
        return;
      }

      // Templates already fetched are just re-filtered for the current type and format.
      _SetTemplates();
    }
    #endregion

    #region set
    // received on initialize
    private void _SetDocumentTypes(IEnumerable<IDfType> types)
    {
      // Entries are shown as "Label (Name)" and sorted by that text, e.g. type dm_document
      // labelled Document shows as "Document (dm_document)".
      var ts = from t in types
               select _CreateTypeDisplay(t) into d
               orderby d.Name
               select d;

      Types.ReplaceRange(ts);

      // Preselects the last committed document type; if it is not in the list, Type becomes null
      // and the user must pick one. Setting Type triggers the format fetch.
      Type = Types.FirstOrDefault(t => t.Value == sDocumentType);

      LoadingTypes = false;
    }
    private void _SetFolderTypes(IEnumerable<IDfType> types)
    {
      var ts = from t in types
               select _CreateTypeDisplay(t) into d
               orderby d.Name
               select d;

      Types.ReplaceRange(ts);

      Type = Types.FirstOrDefault(t => t.Value == sFolderType);

      LoadingTypes = false;
    }
    // is triggered by any change of type value
    private void _SetFormats(IEnumerable<IDfFormat> formats)
    {
      // get description and name
      var fs = from f in formats
               select new NamedValue(f.Description, f.Name) into n
               orderby n.Name
               select n;

      Formats.ReplaceRange(fs);

      // select format referenced by profile or xml type if any
      var format = sDocProfiles.SafeGet(Type?.Value)?.Format ?? "xml";

      // The profile format wins, then "xml", then the first listed format; e.g. a saved profile
      // with format pdf selects pdf when it is listed, otherwise xml if listed, otherwise the
      // first entry. An empty list leaves Format null.
      Format = Formats.FirstOrDefault(t => t.Value == format) ?? Formats.FirstOrDefault();

      LoadingFormats = false;
    }
    // is filtered by any change of type or format values
    private void _SetTemplates()
    {
      // get distinctly 
      var ts = from t in fTemplates.Where(t => (t.ObjectType == Type?.Value) && (t.ContentType == Format?.Value))
               .Distinct(new TemplateComparer())
               orderby t.Name
               select t;

      Templates.ReplaceRange(ts);

      var template = sDocProfiles.SafeGet(Type?.Value)?.Template ?? "";

      // Selects the template saved in this type's profile by name, otherwise the first template in
      // name order; an empty list leaves Template null.
      Template = Templates.FirstOrDefault(t => t.Name == template) ?? Templates.FirstOrDefault();

      LoadingTemplates = false;
    }
    #endregion

    #region execute
    /// <summary>
    /// Committing the name creates a folder at once when valid; documents still need the explicit
    /// Create command because they also need a format and a template.
    /// </summary>
    private void _CommitName()
    {
      // value is valid by folder(?) construction behavior, letting the view all data
      if (!AsDocument)
        if (IsValid)
          _Create();
    }
    private void _Create()
    {
      // The profile is saved before collecting so the next dialog reopens with these choices, then
      // the package is filled and the callback starts creation.
      _SaveProfile();
      _Collect();

      fCreate.Invoke();
    }
    #endregion

    //
    // local
    //

    #region validate
    private void _Validate()
    {
      // IsValid is mostly based per page/task/create basis, anyway to enable when all data is collected...
      if (AsDocument)
        IsValid = fName.HasValue() && (Type != null) && (Format != null) && (Template != null);
      else
        IsValid = fName.HasValue() && (Type != null);
    }
    private void _SaveProfile()
    {
      if (AsDocument)
      {
        // Static values outlive this instance, so the next page created preselects this type and
        // looks up its profile.
        sDocumentType = Type?.Value ?? "dm_document";

        var profile = new DocProfile { Type = sDocumentType, Format = Format?.Value ?? "xml", Template = Template?.Name };

        // One profile per document type; a later create with the same type replaces the earlier
        // entry.
        sDocProfiles[sDocumentType] = profile;
      }
      else
        sFolderType = Type?.Value ?? "dm_folder";
    }
    // merging view data into the package
    private void _Collect()
    {
      // Reads Type, and for documents Format and Template, without null checks, so it relies on
      // the state that _Validate accepted.
      fPackage.Name = Name;
      fPackage.Type = Type.Value;

      if (AsDocument)
      {
        fPackage.Format = Format.Value;
        fPackage.TemplateId = Template.ObjectId;
        fPackage.Category = Template.Category;
      }

      fPackage.EditProperties = EditProperties;
    }
    #endregion

    #region initialize
    private NamedValue _CreateTypeDisplay(IDfType type)
    {
      return new NamedValue($"{type.Label} ({type.Name})", type.Name);
    }
    private void _Initialize()
    {
      Types = new ObservableCollection<NamedValue>();
      Formats = new ObservableCollection<NamedValue>();
      Templates = new ObservableCollection<IDfTemplate>();

      // Each key gets the "Create_" prefix, e.g. "lblName" is looked up as "Create_lblName".
      var t = _T(fNls);

      Nls = new
      {
        lblName = t("lblName"),
        lblType = t("lblType"),
        lblFormat = t("lblFormat"),
        lblTemplate = t("lblTemplate"),

        LoadTypes = t("LoadTypes"),
        LoadFormats = t("LoadFormats"),
        LoadTemplates = t("LoadTemplates"),

        EditProperties = t("EditProperties"),

        Create = t("Create"),
        Cancel = t("Cancel"),
      };

      // Both commands are built without a can-execute condition; the view can use IsValid to gate
      // them.
      CommitNameCommand = new DelegateCommand(_CommitName);

      CreateCommand = new DelegateCommand(_Create);
    }
    private Func<string, string> _T(INls nls)
    {
      return name => nls["Create_" + name];
    }
    private void _Subscribe()
    {
      // All schema answers arrive through this single handler, which tells them apart by which
      // list is set.
      fPubSub.Subscribe<SchemaReady>(_Handle);
    }
    #endregion

    //
    // helpers
    //
    private class DocProfile
    {
      /// <summary>
      /// Remembered choices for one document type; Format and Template are read back by _SetFormats
      /// and _SetTemplates.
      /// </summary>
      public string Type { get; set; }
      public string Format { get; set; }
      public string Template { get; set; }
    }
    private class TemplateComparer : IEqualityComparer<IDfTemplate>
    {
      /// <summary>
      /// Templates count as equal when their names match, so two templates with the same name but
      /// different object ids collapse into one entry.
      /// </summary>
      public bool Equals(IDfTemplate x, IDfTemplate y)
      {
        return x.Name == y.Name;
      }

      public int GetHashCode(IDfTemplate obj)
      {
        return obj.Name.GetHashCode();
      }
    }
  }
}
