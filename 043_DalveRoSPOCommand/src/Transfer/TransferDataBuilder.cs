/*
 * Builds transfer data for an import. Build stores the package and scheme, runs the analyzer over
 * the package paths, then feeds each analyzed file path to a FileItemBuilder until the package is
 * cancelled. The collected folders and files are sorted, de-duplicated, and reduced to leaf
 * folders, then returned with the builder's errors. Progress text, the analysis result and any
 * exception go to the report callback, and an exception makes Build return null. Nls must be set
 * before Build, because the analysis step reads from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Transfer;
using DalveRo.SPO.App.Import;
using DalveRo.SPO.Domain.Import;

namespace DalveRo.SPO.Command.Transfer
{
    internal sealed class TransferDataBuilder : IPurgeable
    {
        private readonly Action<dynamic> fReport;
        private readonly Analyzer fAnalyzer;
        private readonly ILinkFixer fLinkFixer;

        private ImportPackage fPackage;
        private ImportScheme fScheme;
        private Analyzer.Result fAnalysis;

        public TransferDataBuilder(Action<dynamic> report, Analyzer analyzer, ILinkFixer linkFixer)
        {
            fReport = report;
            fAnalyzer = analyzer;
            fLinkFixer = linkFixer;
        }

        /// <summary>Releases resources and removes references to reduce memory footprint</summary>
        public void Purge()
        {
            fAnalyzer?.Purge();
            this.Nullify();
        }

        ///<summary>User dicitionary service to decode in user dialog</summary>
        public dynamic Nls { get; set; }

        ///<summary>Build transfer data</summary>
        public TransferData Build(ImportPackage pkg, ImportScheme scheme)
        {
            fPackage = pkg;
            fScheme = scheme;
            try
            {
                return _Build();
            }
            catch (Exception ex)
            {
                fReport.Invoke(ex);
                return null;
            }
        }

        /// <summary>Main action</summary>
        private TransferData _Build()
        {
            _Analyze();
            return _Process();
        }

        /// <summary>Analyze input</summary>
        private void _Analyze()
        {
            fReport.Invoke(Nls.AnalyzeInput);
            fAnalysis = fAnalyzer.Run(fPackage.Paths);
            fReport.Invoke(fAnalysis);
        }

        /// <summary>Process analyzes</summary>
        private TransferData _Process()
        {
            var builder = _CreateBuilder();
            builder.CanFix = fPackage.CanResolve;
            foreach (var path in fAnalysis.FilePaths)
            {
                // Cancellation is checked before each path, so items built so far are still
                // returned as a partial result.
                if (fPackage.Cancelled)
                {
                    break;
                }
                builder.Build(path);
            }
            return _CreateResult(builder);
        }

        /// <summary>Create item builder</summary>
        private FileItemBuilder _CreateBuilder()
        {
            // The outlier builder starts with the analyzed file names marked as used, so names it
            // creates for out-of-scope files do not clash with them. It uses the container URL as
            // its CMS base.
            var externals = new OutlierBuilder(fPackage.ContainerUrl, fLinkFixer, fAnalysis.FileNames);
            var builder = new FileItemBuilder(fReport, fScheme, fAnalysis.BasePaths, fAnalysis.RootFolderPaths, fPackage.ContainerUrl, fLinkFixer, externals);
            builder.Nls = Nls;
            return builder;
        }

        /// <summary>Build result</summary>
        private TransferData _CreateResult(FileItemBuilder builder)
        {
            var folders = builder.FolderItems;
            var files = builder.FileItems;

            // Sorting folders by path places each folder before any folder whose path starts with
            // it, which the leaf collection below depends on.
            folders = folders.OrderBy(f => f.AbsolutePath).Distinct().ToArray();
            files = files.OrderBy(f => f.Id).Distinct().ToArray();

            return new TransferData
            {
                FolderItems = _CollectLeafFolders(folders),
                FileItems = files,
                Errors = builder.Errors
            };
        }

        private IEnumerable<PathItem> _CollectLeafFolders(IEnumerable<PathItem> folders)
        {
            var leaves = new List<PathItem>();
            var items = new Queue<PathItem>(folders);
            while (!items.IsEmpty())
            {
                var folder = items.Dequeue();
                var dirpath = folder.AbsolutePath;
                // Only folders still in the queue are checked, which works because of the sort
                // order: for "a", "a/b" and "c", only "a/b" and "c" are kept. Each check scans the
                // rest of the queue, so the cost grows with the square of the folder count.
                if (!items.Any(item => item.AbsolutePath.HasPathPrefix(dirpath)))
                {   //no descendants with paths prefix with dirpath
                    leaves.Add(folder);
                }
            }
            return leaves;
        }
    }
}
