/*
 * Collects an import run's progress messages and imported-file records, then writes them to a
 * timestamped text log in the scheme's import directory. Update passes each reported object to the
 * _Report overload matching its runtime type. String and exception messages are also shown in the
 * view, so Initialize must run before those reach Update. Save appends warning and error sections
 * and records the path that Open later uses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Import;
using DalveRo.Kit.Transfer;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Log;

namespace DalveRo.SPO.App.Import
{
    internal sealed class Reporter : IPurgeable
    {
        private readonly string fImportDir;
        private readonly IList<string> fMessages = new List<string>();
        private readonly IList<ImportedFile> fImportedFiles = new List<ImportedFile>();
        private IXLogger2 fLogger;
        private dynamic fNls;
        private IImportView fView;
        private string fLogPath;

        public Reporter(IXLogger2 logger, INls nls, ImportScheme scheme)
        {
            fLogger = logger;
            fNls = nls.Create("Import");
            fImportDir = scheme.ImportDir;
        }

        public void Purge()
        {
            this.Nullify();
        }


        public void Initialize(IImportView view)
        {
            fView = view;
        }

        public void Update(object data)
        {
            // Runs the report on the main thread because the string and exception handlers update
            // the view.
            WpfExtensions.InvokeOnMain(delegate
            {
                _Report(data);
            }, true);
        }

        public IEnumerable<string> ImportedFiles
        {
            // Projects to server-relative URLs and copies them with ToArray, so callers get a
            // snapshot rather than a live view of the list.
            get { return fImportedFiles.Select(f => f.ServerRelativeUrl).ToArray(); }
        }

        public bool HasErrors { get; private set; }

        public void Save()
        {
            // Failures while saving are logged instead of rethrown, so the import itself is not
            // aborted by a logging problem.
            try
            {
                _AppendErrors();
                _Save();
            }
            catch (Exception e)
            {
                fLogger.Error(e, "");
            }
        }

        public void Open()
        {
            // fLogPath is set only by _Save, so Open does nothing until a save has written the
            // file; File.Exists returns false for a null path.
            if (File.Exists(fLogPath))
                Process.Start("notepad.exe", fLogPath);
        }

        private void _Report(dynamic data)
        {
            // The dynamic argument makes overload resolution happen at runtime, choosing string,
            // ImportedFile, Exception, Analyzer.Result or Summary by the object's actual type.
            _Report(data);
        }

        private void _Report(string msg)
        {
            TextType messageType = TextType.Info;

            // The type is chosen by prefix; a message starting with the localized error prefix
            // also marks the whole run as having errors.
            if (msg.StartsWith(fNls.ErrorPrefix))
            {
                messageType = TextType.Error;
                HasErrors = true;
            }
            else if (msg.StartsWith(fNls.WarningPrefix))
            {
                messageType = TextType.Warning;
            }

            fMessages.Add(msg);
            fView.UpdateProgress(msg, messageType);
        }

        private void _Report(ImportedFile file)
        {
            fImportedFiles.Add(file);
        }

        private void _Report(Exception ex)
        {
            HasErrors = true;
            // Prefixing with the error text lets _AppendErrors collect this exception message into
            // the error section later.
            string msg = fNls.ErrorPrefix + " " + ex.Message;
            fMessages.Add(msg);
            fView.UpdateProgress(msg, TextType.Error);
            fLogger.Error(ex, "");
        }

        private void _Report(Analyzer.Result result)
        {
            // Analyzer details go only to the log file, not the view.
            fMessages.Add((string) fNls.lblAnalyzerResult);
            fMessages.Add((string) fNls.lblBasePaths);
            fMessages.AddRange(result.BasePaths);
            fMessages.Add((string) fNls.lblFolderItems);
            fMessages.AddRange(result.FolderItems.Select(item => item.AbsolutePath));
            fMessages.Add((string) fNls.lblFilePaths);
            fMessages.AddRange(result.FilePaths);
        }

        private void _Report(Summary summary)
        {
            IList<string> messages = fMessages;
            messages.AddRange(new string[6]
            {
                (string) fNls.lblSummary,
                string.Format((string) fNls.StartTime, summary.Start),
                string.Format((string) fNls.FinishTime, summary.End),
                string.Format((string) fNls.Duration, summary.Duration.ToString(@"hh\:mm\:ss")),
                string.Format((string) fNls.NumOfFilesProcessed, summary.NumOfFilesProcessed),
                string.Format((string) fNls.NumOfFilesImported, summary.NumOfFilesImported)
            });
        }

        private void _AppendErrors()
        {
            _Append((string) fNls.WarningPrefix, (string) fNls.lblWarnings);
            _Append((string) fNls.ErrorPrefix, (string) fNls.lblErrors);
        }

        private void _Append(string prefix, string section)
        {
            // The matches are copied first because adding to fMessages while the Where query still
            // enumerates it would fail. For messages [A, W1, E1], the warning pass appends the
            // warnings heading and W1.
            var outstanding = new List<string>(fMessages.Where(msg => msg.StartsWith(prefix)));
            fMessages.Add(section);
            fMessages.AddRange(outstanding);
        }

        private void _Save()
        {
            string fileName = string.Empty.TimestampfyFileName() + ".txt";
            fLogPath = Path.Combine(fImportDir, fileName);
            File.WriteAllLines(fLogPath, fMessages);
        }
    }
}
