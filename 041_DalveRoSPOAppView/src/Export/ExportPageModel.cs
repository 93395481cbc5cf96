/*
 * Backs the export page, where the user chooses a destination folder and whether files are
 * overwritten. Initialize must run before FolderPath or OverwriteEnabled is read, because both
 * read and write directly on the package and input it receives, with no null check. The select
 * command asks the shell for a folder and assigns it to FolderPath. That also refreshes CanExport.
 * The export command passes the same input object to the caller's export callback, so any
 * overwrite choice made here reaches the export.
 */
using System;
using System.Windows.Input;

using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Service;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Extensions;

using DalveRo.SPO.Domain.Export;

namespace DalveRo.SPO.App.View.Export
{
    // Model used to initialise an instance of the ExportPage

    internal sealed class ExportPageModel : BindableBase, IPurgeable
    {
        // Construction

        public ExportPageModel(IShellService shell, INls nls)
        {
            fShell = shell;
            // nameof(Export) yields "Export", so the strings come from the same group as the
            // export window's.
            Nls    = nls.Create(nameof(Export));
        }

        public void Purge()
        {
            // The commands are cleared here because their delegates hold the callbacks passed to
            // Initialize.
            ExportCommand = null;
            CancelCommand = null;

            this.Nullify();
        }

        // Properties

        public Object Nls { get; set; }

        public String FolderPath
        {
            get
            {
                return fPackage.FolderPath;
            }

            set
            {
                // Changes are raised only on a real change. CanExport is raised too because it
                // depends on the path.
                if (fPackage.FolderPath != value)
                {
                    fPackage.FolderPath = value;

                    OnPropertyChanged(() => FolderPath);
                    OnPropertyChanged(() => CanExport);
                }
            }
        }

        public Boolean OverwriteEnabled
        {
            get
            {
                return fInput.OverwriteEnabled;
            }

            set
            {
                if (fInput.OverwriteEnabled != value)
                {
                    fInput.OverwriteEnabled = value;
                    
                    OnPropertyChanged(() => OverwriteEnabled);
                }
            }
        }

        /// <summary>
        /// This is false when the package or path is null or the folder does not exist. The "==
        /// true" turns a null result into false.
        /// </summary>
        public Boolean CanExport => fPackage?.FolderPath?.FolderExists() == true;

        /// <summary>
        /// Each read builds a new command, and all of them run the same folder selection.
        /// </summary>
        public ICommand SelectCommand => new DelegateCommand(_SelectFolder);

        public ICommand ExportCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        // API

        public void Initialize(ExportPackage pkg, ExportInput input,
                                                  Action<ExportInput> export, Action cancel)
        {
            fPackage = pkg;
            fInput   = input;

            // The lambda captures the input argument, which is the same object as fInput, so
            // OverwriteEnabled edits are visible to export.
            ExportCommand = new DelegateCommand(() => export(input));
            CancelCommand = new DelegateCommand(cancel);
        }

        // Implementation

        private void _SelectFolder()
        {
            var folderPath = fShell.SelectFolder();
            
            // When the shell returns no value, the current path and CanExport stay as they were.
            if (folderPath.HasValue())
            {
                FolderPath = folderPath;
            }
        }

        // Fields

        private IShellService fShell;

        private ExportPackage fPackage;
        private ExportInput   fInput;
    }
}
