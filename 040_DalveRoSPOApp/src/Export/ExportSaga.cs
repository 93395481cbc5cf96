/*
 * Runs an export through a two-stage view: the view first edits the export settings, then shows
 * the running output. StartWith stores the command, package and input in fields, and opens the
 * view only for a connected session. The view's export callback runs _Export, which copies the
 * edited input back, sets the overwrite flag and starts IExport on the shared package. _Cancel
 * flags that same package. Posted messages, cancellation and completion events are sent to the
 * view through PubSub.
 */
using JetBrains.Annotations;
using System;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Export;

namespace DalveRo.SPO.App.Export
{
    internal sealed class ExportSaga : Saga
    {
        private IExportView fView;
        private IExport fExport;
        private dynamic fNls;
        private ExportPackage fPackage;
        private ExportInput fInput;

        [UsedImplicitly]
        public ExportSaga( IServices services, IExportView view, IExport export )
            : base ( services )
        {
            var nls = L10N.Create( "Export" );

            fView    = view;
            fExport  = export;
            fNls     = nls;

            _Subscribe();
        }

        protected override void _Dispose( Boolean disposing )
        {
            fView  ?.Purge();
            fExport?.Purge();

            base._Dispose( disposing );
        }

        public void StartWith( Domain.Export.Export cmd )
        {
            // These fields are set before the session check, so they hold the latest command even
            // when no view opens.
            Command   = cmd;
            fPackage  = cmd.Package;
            fInput    = cmd.Input;

            var session = _RequestSession( cmd.Session, cmd );

            if ( (session?.IsConnected).GetValueOrDefault() )
            {
                // The view gets fInput.Clone() rather than fInput, and its edits reach fInput only
                // through Update in _Export.
                fView.InitializeExport
                (
                    fPackage,
                    fInput.Clone(),
                    input => _Export( input, session ),
                    _Close
                );

                fView.Display();
            }
        }

        private void _Export( ExportInput input, Domain.Connect.ISession session )
        {
            // The export stops silently when the target folder does not exist, and the view stays
            // in its input stage.
            if ( !fPackage.FolderPath.FolderExists() )
                return;

            fInput.Update( input );

            // The overwrite choice is copied onto the package after the update, so the process
            // runs with the value the user just chose.
            fPackage.Overwritable = fInput.OverwriteEnabled;

            fView.InitializeOutput( (String) fNls.StartExport, _Cancel );
            fExport.StartProcess( Command, fPackage, session );
        }

        private void _Cancel()
        {
            // Only flags the package that was passed to StartProcess and writes a notice; the view
            // is closed later by the ExportCancelled handler.
            fPackage.IsCancelled = true;

            fView.UpdateProgress( (String) fNls.ExportCancelled, TextType.Default );
            fView.UpdateState( String.Empty );
        }

        private void _Close()
            => fView.Close();

        private void _Subscribe()
        {
            PubSub.Subscribe<Domain.Messages.MessagePosted >( _Handle )
                  .Subscribe<Domain.Export.ExportCancelled >( _Handle )
                  .Subscribe<Domain.Export.ExportDone      >( _Handle );
        }

        private void _Handle( Domain.Messages.MessagePosted e )
        {
            // Every posted message is shown as default text, whatever type it carries.
            fView.UpdateProgress( e.Message, TextType.Default );
        }

        private void _Handle( Domain.Export.ExportCancelled e )
        {
            fView.Close();
        }

        private void _Handle( Domain.Export.ExportDone e )
        {
            _Handle( e, fView, fNls );
        }
    }
}
