/*
 * Backs an import page where the user collects files and folders, sets import options and starts
 * an import. Initialize must run before the view reads any option property, because those
 * properties read and write straight through to the ImportInput, ImportPackage and ImportScheme it
 * receives. The path list is an observable collection exposed through its default collection view.
 * Each add, delete or clear raises a change for CanImport. The import command copies the option
 * flags, the paths and the tokenized link attribute names into the package and scheme, then hands
 * the input to the callback given to Initialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using DalveRo.SPO.App.Import;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Import;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Service;

namespace DalveRo.SPO.App.View.Import
{
    internal sealed class ImportPageModel : BindableBase, IPurgeable
    {
        private readonly ObservableCollection<String> fItems = new ObservableCollection<String>();

        private IShellService fShell;
        private ImportPackage fPackage;
        private ImportInput fInput;
        private ImportScheme fScheme;
        private Action<ImportInput> fImport;

        public ImportPageModel(INls nls, IShellService shell)
        {
            Nls = nls.Create("Import");
            fShell = shell;
        }
        #region 接口: IPurgeable
        /// <summary>
        /// Drops the shell, the package and the import callback; the input and scheme references
        /// are left in place.
        /// </summary>
        public void Purge()
        {
            fShell        = null;

            fPackage = null;
            fImport  = null;
        }
        #endregion
        #region 属性: View
        public dynamic Nls { get; }

        public String Location { get; private set; }

        /// <summary>
        /// GetDefaultView returns the same view for the same collection, so selection and sort
        /// state kept by WPF are shared by every binding to this property.
        /// </summary>
        public ICollectionView Items
        {
            get { return CollectionViewSource.GetDefaultView(fItems); }
        }

        private String fSelectedItem;

        public String SelectedItem
        {
            get { return fSelectedItem; }
            set
            {
                if (SetProperty(ref fSelectedItem, value, "SelectedItem"))
                {
                    OnPropertyChanged("SelectedItem");
                }
            }
        }

        private readonly List<String> fSelectedItems =new List<string>();
        /// <summary>
        /// The setter takes any IList from the view: null empties the selection, otherwise the
        /// elements are cast to String, so a non-string element throws InvalidCastException when
        /// the cast sequence is enumerated.
        /// </summary>
        public System.Collections.IList SelectedItems
        {
            get { return fSelectedItems; }
            set
            {
                if (value == null)
                {
                    fSelectedItems.Clear();
                }
                else
                {
                    fSelectedItems.ReplaceRange(value.Cast<String>());
                }
            }
        }

        /// <summary>
        /// Reads the package directly, so it can only be read after Initialize has stored a
        /// package.
        /// </summary>
        public Boolean VersionEnabled
        {
            get { return fPackage.VersionEnabled; }
        }

        public Boolean MinorVersionEnabled
        {
            get { return fPackage.MinorVersionEnabled; }
        }

        public Boolean CanOverwrite
        {
            get { return fInput.OverwriteEnabled; }
            // Turning overwrite off also forces CanModifyMyFiles off through its setter, which
            // raises its own change; turning overwrite back on leaves CanModifyMyFiles off.
            set
            {
                if (fInput.OverwriteEnabled != value)
                {
                    fInput.OverwriteEnabled = value;
                    if (!fInput.OverwriteEnabled)
                    {
                        CanModifyMyFiles = false;
                    }
                    OnPropertyChanged("CanOverwrite");
                }
            }
        }

        public Boolean CanModifyMyFiles
        {
            get { return fInput.ModifyMyFilesEnabled; }
            set
            {
                if (fInput.ModifyMyFilesEnabled != value)
                {
                    fInput.ModifyMyFilesEnabled = value;
                    OnPropertyChanged("CanModifyMyFiles");
                }
            }
        }

        public Boolean CanCheckin
        {
            get { return fInput.CheckinEnabled; }
            set
            {
                if (fInput.CheckinEnabled != value)
                {
                    fInput.CheckinEnabled = value;
                    OnPropertyChanged("CanCheckin");
                }
            }
        }

        public Boolean CanPublish
        {
            get { return fInput.PublishEnabled; }
            set
            {
                if (fInput.PublishEnabled != value)
                {
                    fInput.PublishEnabled = value;
                    OnPropertyChanged("CanPublish");
                }
            }
        }


        public Boolean CanResolve
        {
            get { return fInput.ResolveEnabled; }
            set
            {
                if (fInput.ResolveEnabled != value)
                {
                    fInput.ResolveEnabled = value;
                    OnPropertyChanged("CanResolve");
                }
            }
        }

        public Boolean CanUseStockSetting { get; set; }
        public String SelectedSchemeName
        {
            get
            {
                return fInput.SelectedSchemeName;
            }
            // Choosing a different scheme replaces LinkAttrNames with that scheme's stock names,
            // discarding any text the user typed; the stock names are loaded before this
            // property's own change is raised.
            set
            {
                if (fInput.SelectedSchemeName != value)
                {
                    fInput.SelectedSchemeName = value;
                    _UseStockLinkAttrNames();
                    OnPropertyChanged("SelectedSchemeName");
                }
            }
        }

        public String LinkAttrNames
        {
            get { return fInput.XmlLinkAttrNames; }
            set
            {
                if (fInput.XmlLinkAttrNames != value)
                {
                    fInput.XmlLinkAttrNames = value;
                    OnPropertyChanged("LinkAttrNames");
                }
            }
        }

        public IEnumerable<String> XmlSchemeNames
        {
            // Puts an empty name ahead of the scheme names, giving the list an entry that names no
            // scheme.
            get { return new String[] { String.Empty }.Concat(fScheme.XmlSchemeNames); }
        }

        /// <summary>
        /// True once at least one path is listed; the view learns of changes only through
        /// _UpdateState.
        /// </summary>
        public Boolean CanImport
        {
            get { return !fItems.IsEmpty(); }
        }

        public ICommand AddFilesCommand
        {
            // Each read builds a new DelegateCommand bound to the private handler.
            get { return new DelegateCommand(_AddFiles); }
        }

        public ICommand AddFoldersCommand
        {
            get { return new DelegateCommand(_AddFolders); }
        }

        public ICommand DeleteCommand
        {
            get { return new DelegateCommand(_Delete); }
        }

        public ICommand ClearCommand
        {
            get { return new DelegateCommand(_Clear); }
        }

        public ICommand ImportCommand
        {
            get { return new DelegateCommand(_Import); }
        }

        public ICommand UseStockSettingCommand
        {
            get { return new DelegateCommand(_UseStockLinkAttrNames); }
        }
        #endregion
        #region 实现
        private void _AddFiles()
        {
            var paths = fShell.SelectFiles();
            _AddPaths(paths);
        }

        private void _AddFolders()
        {
            var paths = fShell.SelectFolders();
            _AddPaths(paths);
        }

        private void _Delete()
        {
            // Removes every selected path and makes the value RemoveRange returns the new single
            // selection.
            SelectedItem = fItems.RemoveRange(fSelectedItems);
            _UpdateState();
        }

        private void _Clear()
        {
            fItems.Clear();
            _UpdateState();
        }

        private void _Import()
        {
            // Option flags are copied from the input into the package only here, at import time,
            // so toggles made on the page reach the package when the import starts.
            fPackage.CanResolve   = CanResolve;
            fPackage.CanOverwrite = CanOverwrite;
            fPackage.CanModifyMyFiles = CanModifyMyFiles;
            fPackage.CanCheckin   = CanCheckin;
            fPackage.CanPublish   = CanPublish;

            fPackage.Paths = fItems;

            // The free text of link attribute names is split by Tokenize into the scheme's list of
            // names.
            fScheme.XmlLinkAttNames = fInput.XmlLinkAttrNames.Tokenize();

            // When the selected name matches no scheme, the scheme's file extensions keep whatever
            // value they already had.
            var scheme = fScheme.FindXmlScheme(fInput.SelectedSchemeName);
            if (scheme != null)
            {
                fScheme.XmlFileExtensions = scheme.XmlFileExtensions.Extensions;
            }

            // The callback receives the same input object the page edited; when no callback is
            // set, nothing is called.
            fImport?.Invoke(fInput);
        }

        private void _UseStockLinkAttrNames()
        {
            // Loads the stock link attribute names of the selected scheme, or an empty string when
            // no scheme matches; writing through LinkAttrNames raises a change only if the text
            // differs.
            var scheme = fScheme.FindXmlScheme(fInput.SelectedSchemeName);
            if (scheme == null)
            {
                LinkAttrNames = String.Empty;
                return;
            }

            LinkAttrNames = scheme.LinkAttributes.ToString();
        }

        #endregion
        #region 开闭处理
        public void Initialize(ImportPackage pkg, ImportInput input, ImportScheme scheme, Action<ImportInput> import)
        {
            fPackage = pkg;
            fInput   = input;
            fScheme  = scheme;
            fImport  = import;

            // Nls.lblLocation is used as a format string with the container name as its only
            // argument, so a template containing {0} shows the container name in that place.
            Location = string.Format(Nls.lblLocation, pkg.ContainerName);
            // Stock link names are loaded before the blanket change notification, so the view
            // picks them up together with every other property.
            _UseStockLinkAttrNames();
            OnAllPropertiesChanged();
        }
        #endregion
        #region 路径
        private void _AddPaths(IEnumerable<string> paths)
        {
            if (paths != null)
            {
                // A null result from the shell adds nothing, but CanImport is still announced
                // again.
                paths.ForEach(_AddPath);
            }
            _UpdateState();
        }

        private void _AddPath(String path)
        {
            // An existing directory is converted with AsDirPath before the duplicate check, so
            // both the check and the stored entry use that converted form.
            if (Directory.Exists(path))
            {
                path = path.AsDirPath();
            }
            if (!fItems.Contains(path))
            {
                fItems.Add(path);
            }
            // A path already in the list is not added again but still becomes the selection; after
            // several adds the last one stays selected.
            SelectedItem = path;
        }
        #endregion

        private void _UpdateState()
        {
            OnPropertyChanged("CanImport");
        }
    }
}
