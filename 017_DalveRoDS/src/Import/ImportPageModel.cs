/*
 * Drives the import page through a chain of schema replies: Initialize stores the package and
 * import callback, then requests document types. A SchemaReady reply carrying types fills Types
 * and sets Type, and the Type setter requests that type's formats. The reply carrying formats
 * stores them and, the first time only, marks the page ready and publishes ImportPageReady. Add
 * and Remove edit the file list; Import turns each file into an ImportItem on the package and
 * calls the callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Packages;
using DalveRo.DS.Query.Schema;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.DS.Import
{
    /// <summary>
    /// The import page: the local files the user picked and the document type they get. It is
    /// ready once the document types and that type's formats have come from the schema; each
    /// file gets the format named like its extension.
    /// </summary>
    internal sealed class ImportPageModel : BindableBase, IPurgeable
    {
        /// <summary>
        /// Preferred type when the schema lists it; otherwise the first listed type is chosen, or
        /// null when the list is empty.
        /// </summary>
        private const string DefaultType = "dm_document";

        private IPubSub fPubSub;
        private ISchemaProvider fSchema;
        private IShellService fShell;
        private ImportPackage fPackage;
        private Action fImport;
        private IEnumerable<IDfFormat> fFormats;
        private string fType;
        private string fSelectedFile;

        public ImportPageModel(INls nls, IPubSub pubsub, ISchemaProvider schema, IShellService shell)
        {
            fPubSub = pubsub;
            fSchema = schema;
            fShell = shell;
            Func<string, string> t = name => nls["Import_" + name];
            Nls = new
            {
                Folder = t("lblFolder"),
                Files = t("lblFiles"),
                Type = t("lblType"),
                IgnoreDuplicates = t("chkIgnoreDuplicates"),
                Add = t("btnAdd"),
                Remove = t("btnRemove"),
                Import = t("btnImport"),
                Cancel = t("btnCancel")
            };
            Types = new ObservableCollection<string>();
            Files = new ObservableCollection<string>();
            AddCommand = new DelegateCommand(_Add);
            RemoveCommand = new DelegateCommand(_Remove);
            // The subscription lasts until Purge purges the pub-sub, so schema replies reach this
            // model for its whole life.
            fPubSub.Subscribe<SchemaReady>(_Handle);
        }

        public void Purge()
        {
            // Guarded so the pub-sub is purged once; a second Purge only clears the remaining
            // fields.
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }
            fSchema = null;
            fShell = null;
            fPackage = null;
            fImport = null;
        }

        public object Nls { get; }
        public string FolderPath { get; private set; }
        public bool IsReady { get; private set; }
        public ObservableCollection<string> Types { get; }
        public ObservableCollection<string> Files { get; }
        public ICommand AddCommand { get; }
        public ICommand RemoveCommand { get; }
        public ICommand ImportCommand { get; private set; }

        public string Type
        {
            get { return fType; }
            set
            {
                // SetProperty reports a change only for a new value, so choosing the same type
                // again fetches nothing, and null (no types listed) fetches nothing.
                if (SetProperty(ref fType, value) && value != null)
                {
                    fSchema.FetchFormats(value);
                }
            }
        }

        public string SelectedFile
        {
            get { return fSelectedFile; }
            set { SetProperty(ref fSelectedFile, value); }
        }

        public bool IgnoreDuplicates
        {
            // Before Initialize the package is null, so the getter reads false; the setter needs
            // Initialize to have run.
            get { return fPackage?.IgnoreDuplicates ?? false; }
            set { fPackage.IgnoreDuplicates = value; }
        }

        public void Initialize(ImportPackage pkg, Action import)
        {
            fPackage = pkg;
            fImport = import;
            FolderPath = pkg.FolderPath;
            ImportCommand = new DelegateCommand(_Import);
            // FolderPath and ImportCommand change without their own notification, so every binding
            // is refreshed here.
            OnAllPropertiesChanged();
            // Requested last, so the chain of types, then Type, then formats, then IsReady starts
            // only once the package and callback are in place.
            fSchema.FetchDocumentTypes();
        }

        private void _Handle(SchemaReady e)
        {
            // A reply with types returns here, so formats are taken only from a reply whose
            // DocumentTypes is null.
            if (e.DocumentTypes != null)
            {
                Types.ReplaceRange(e.DocumentTypes.Select(type => type.Name));
                // Example: types [a, dm_document] give dm_document; [a, b] give a; an empty list
                // gives null, so no formats are fetched and IsReady stays false.
                Type = Types.Contains(DefaultType) ? DefaultType : Types.FirstOrDefault();
                return;
            }
            if (e.Formats != null)
            {
                fFormats = e.Formats;
                // Later format replies, after the user changes Type, replace the stored formats
                // without publishing ready again.
                if (!IsReady)
                {
                    IsReady = true;
                    OnPropertyChanged(() => IsReady);
                    fPubSub.Publish(new ImportPageReady());
                }
            }
        }

        /// <summary>
        /// Files already listed are not added twice; a cancelled picker adds none.
        /// </summary>
        private void _Add()
        {
            // ToArray checks every picked file against the list as it was before any of them are
            // added.
            fShell.SelectFiles()?.Where(f => !Files.Contains(f)).ToArray().ForEach(Files.Add);
        }

        private void _Remove()
        {
            // With no file selected, nothing is removed.
            if (fSelectedFile != null) Files.Remove(fSelectedFile);
        }

        /// <summary>
        /// Nothing to import does nothing.
        /// </summary>
        private void _Import()
        {
            if (Files.IsEmpty()) return;
            // Every item gets the type selected at import time and a format derived from its own
            // extension.
            fPackage.ImportItems = Files.Select(file => new ImportItem(file, fType, _Format(file))).ToArray();
            fImport();
        }

        private string _Format(string file)
        {
            var ext = Path.GetExtension(file).TrimStart('.');
            // Example: "report.PDF" gives "PDF", which matches a format named "pdf" ignoring case
            // and returns "pdf"; no extension, no match, or formats not yet received give null.
            return fFormats?.FirstOrDefault(f => string.Equals(f.Name, ext, StringComparison.OrdinalIgnoreCase))?.Name;
        }
    }
}
