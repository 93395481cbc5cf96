/*
 * Turns user requests to open, save or create a work set into work set messages, asking the shell
 * for a file path through a dialog when one is needed. Each dialog starts in a directory picked by
 * work set id from the user data input. An open is dropped when the chosen file matches that work
 * set's source path. Opening with a site, and creating a new set, publish a purge message before
 * the open or new message.
 */
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Service;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.UserData;
using DalveRo.SPO.Domain.WorkSet;


namespace DalveRo.SPO.App.WorkSet {
    internal sealed class WorkSetSaga : Saga {
        // ********************************************************************
        // Data (private)
        // ********************************************************************
        private dynamic fNls;
        private IShellService fShell;
        private WorkSetInput fInput;

        // ********************************************************************
        // Constructor
        // ********************************************************************
        public WorkSetSaga(IServices services, IShellService shell, IUserData userdata) : base(services) {
            var nls = L10N.Create("WorkSet");
            var sh = shell;
            var inp = userdata.WorkSetInput;

            fNls = nls;
            fShell = sh;
            fInput = inp;
        }

        // ********************************************************************
        // Command handler
        // ********************************************************************
        public void StartWith(RequestOpenWorkSet cmd) {
            var site = cmd.Site;
            var worksetId = cmd.WorkSetId;
            var filePath = cmd.FilePath;

            // A path that is missing or points to no file makes the user pick one; if the dialog
            // yields no path, nothing is published.
            if (!filePath.FileExists()) {
                filePath = fShell.SelectFile(fNls.OpenTitle, fNls.OpenFilter, _SaveDir(worksetId));
            }
            if (filePath.HasValue()) {
                // Choosing the file that is already this work set's source path ends the request
                // without a purge or a reopen.
                if (filePath.MatchPath(_SourcePath(worksetId))) return;
                // With no site there is no purge, so only the open message goes out.
                if (site != null) {
                    PubSub.Publish(new PurgeWorkSet(cmd, site, worksetId));
                }
                PubSub.Publish(new OpenWorkSet(cmd, worksetId, filePath));
            }
        }
        public void StartWith(RequestSaveWorkSetAs cmd) {
            string filepath = fShell.SaveFile(fNls.SaveTitle, fNls.SaveFilter, _SaveDir(cmd.WorkSetId));
            if (filepath.HasValue()) {
                PubSub.Publish(new SaveWorkSetAs(cmd, cmd.WorkSetId, filepath));
            }
        }
        public void StartWith(RequestNewWorkSet cmd) {
            var site = cmd.Site;
            var worksetId = cmd.WorkSetId;

            // Publish returns the channel, so the purge and then the new set go out in that order;
            // unlike the open handler, site is passed without a null check.
            PubSub
                .Publish(new PurgeWorkSet(cmd, site, worksetId))
                .Publish(new NewWorkSet(cmd, worksetId))
            ;
        }

        // ********************************************************************
        // Utility (private/protected)
        // ********************************************************************
        private string _SourcePath(string worksetId) {
            // Only "workset_1" selects the first paths; every other id, for example "workset_3",
            // gets the second set, and _SaveDir below maps ids the same way.
            switch (worksetId) {
                case "workset_1": return fInput.SourcePath;
                default: return fInput.SourcePath2;     // workset_2
            }
        }
        private string _SaveDir(string worksetId) {
            switch (worksetId) {
                case "workset_1": return fInput.SaveDir;
                default: return fInput.SaveDir2;       // workset_2
            }
        }
    }
}
