/*
 * Runs the application's lifetime behind a COM-visible class. Start passes the host-supplied
 * object to the author connector, then hooks process-wide handlers that log unhandled and
 * unobserved task exceptions through the service provider's logger. Stop undoes this in a set
 * order: it stops the author connector, asks the shell view model to begin closing if it is
 * ICloseAware, unhooks the handlers, then disposes the service provider and drops the shell view
 * model. The shell view model comes in separately through SetShellViewModel and is the only state
 * that changes after construction.
 */
using DalveRo.SP.Shared.Command;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Connector;
using DalveRo.SP.Author;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.Feature;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace DalveRo.SP.Application
{
    /// <summary>
    /// The fixed GUID gives COM clients a stable class identity, and ClassInterfaceType.None means
    /// COM callers reach members only through IXspApp.
    /// </summary>
    [ComVisible(true), Guid("DBAB00EB-A761-4349-A80A-A33EED5FA224")]
    [ClassInterface(ClassInterfaceType.None)]
    public class XspApp : IXspApp
    {
        public XspApp(IXspServiceProvider xspProvider, IConnector connector, IAuthorConnector authorConnector)
        {
            fXspProvider = xspProvider;
            fConnector = connector;
            fAuthorConnector = authorConnector;
        }

        public void Start(object authorConnector)
        {
            fAuthorConnector.Start(authorConnector);
            // The handlers are attached only after the connector starts, so an exception thrown by
            // Start itself does not pass through them.
            _SubscribeEvents();
        }

        public void Stop()
        {
            fAuthorConnector.Stop();
            _CloseShellViewModel();
            _UnsubscribeEvents();
            // Disposal runs last because the handlers log through the provider being disposed, and
            // by now they are already detached.
            _Dispose();
        }

        public IConnector Connector
        {
            get
            {
                return fConnector;
            }
        }

        public void SetShellViewModel(object shellViewModel)
        {
            fShellViewModel = shellViewModel;
        }

        private void _OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            _Logger.Error("--- UnhandledException ---");
            _Logger.Error((Exception)e.ExceptionObject);
        }

        private void _OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            _Logger.Error("--- OnobservedTaskException ---");
            // Marking the exception observed stops the runtime's escalation policy from acting on
            // it. Handle then logs each inner exception and returns true for every one, so nothing
            // is rethrown.
            e.SetObserved();
            e.Exception.Handle((ex) =>
            {
                _Logger.Error(ex);
                return true;
            });
        }

        private IXLogger _Logger
        {
            get
            {
                return fXspProvider.Logger;
            }
        }

        private void _SubscribeEvents()
        {
            AppDomain.CurrentDomain.UnhandledException += _OnUnhandledException;
            TaskScheduler.UnobservedTaskException += _OnUnobservedTaskException;
        }

        private void _UnsubscribeEvents()
        {
            AppDomain.CurrentDomain.UnhandledException -= _OnUnhandledException;
            TaskScheduler.UnobservedTaskException -= _OnUnobservedTaskException;
        }

        private void _CloseShellViewModel()
        {
            var closeAware = fShellViewModel as ICloseAware;
            if (closeAware != null)
            {
                closeAware.StartClosing();
            }
        }

        private void _Dispose()
        {
            ((IDisposable)fXspProvider).Dispose();
            fShellViewModel = null;
        }



        private readonly IXspServiceProvider fXspProvider;
        private readonly IConnector fConnector;
        private readonly IAuthorConnector fAuthorConnector;
        private Object fShellViewModel;
    }
}
