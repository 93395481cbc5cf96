/*
 * Export window that shows the export page first, then progress output through its output-window
 * base. InitializeExport passes the package, input and callbacks to the export page and makes that
 * page the current content. InitializeOutput passes its message and cancel action to the base's
 * Initialize. Purging clears the export page before the base cleans up the output page and
 * launcher.
 */
using System;

using DalveRo.Kit;
using DalveRo.Asset.Domain;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Mvvm;

using DalveRo.SPO.Domain.Export;
using DalveRo.SPO.App.Export;

namespace DalveRo.SPO.App.View.Export
{
    // Window model used when exporting work set(s) to file(s)

    internal sealed class ExportWindowModel : OutputWindowModel, IExportView
    {
        // Construction

        public ExportWindowModel(INls nls, ExportPageModel exportPage,
                                           OutputPageModel outputPage, ILauncher launcher)
                                                                    : base(outputPage, launcher)
        {
            fExportPage = exportPage;
            Nls         = nls.Create(nameof(Export));
        }

        protected override void PurgeCore()
        {
            fExportPage?.Purge();

            base.PurgeCore();
        }

        // API

        public void InitializeExport(ExportPackage pkg, ExportInput input, 
                                             Action<ExportInput> export, Action close)
        {
            // The close action becomes the export page's cancel command, so cancelling there uses
            // the caller's close logic.
            fExportPage.Initialize(pkg, input, export, close);
            _ShowContent(fExportPage);
        }

        public void InitializeOutput(String msg, Action cancel)
        {
            // This is a separate name from the export setup, so the output step has its own entry
            // point.
            Initialize(msg, cancel);
        }

        // Fields

        private ExportPageModel fExportPage;
    }
}
