using System;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Connect
{
    /// <summary>
    /// Represents the data model of the Connect page.
    /// </summary>
    internal sealed class ConnectPageModel
        : BindableBase, IPurgeable
    {
        /// <summary>
        /// Create an instance of ConnectPageModel.
        /// </summary>
        /// <param name="nls">Utility for localization</param>
        public ConnectPageModel(INls nls)
        {
            // Nls is built before the commands, although neither depends on the other.
            _Initialize(nls);
            _InitializeCommands();
        }

        /// <summary>
        /// Releases the inner resources.
        /// </summary>
        public void Purge()
        {
            // Clearing Connect drops the saga's callback; ConnectCommand would then throw if it
            // ran.
            Connect = null;
        }

        /// <summary>
        /// Gets the object that provides localized
        /// string values
        /// </summary>
        public dynamic Nls { get; private set; }

        /// <summary>
        /// Gets the connect command.
        /// </summary>
        public ICommand ConnectCommand { get; private set; }

        /// <summary>
        /// Gets or sets the function that connects to a Docbase.
        /// </summary>
        public Action<String> Connect { get; set; }

        /// <summary>
        /// Gets or sets the address of the repository.
        /// </summary>
        /// <example>http://localhost:8080/DctmServer_MyDocbase</example>
        public String Location
        {
            get { return fLocation; }
            set
            {
                // SetProperty returns true only when the value changed, so the extra notification
                // runs only on real changes.
                if (this.SetProperty(ref fLocation, value))
                    OnPropertyChanged(() => Location);
            }
        }

        /// <summary>
        /// Gets or sets an error message as the result of connecting
        /// to the Garredex repository.
        /// </summary>
        public String Error
        {
            get { return fError; }
            set
            {
                if (this.SetProperty(ref fError, value))
                    OnPropertyChanged(() => Error);
            }
        }

        /// <summary>
        /// Initialize the Nls (localization) subsystem.
        /// </summary>
        /// <param name="nls"></param>
        private void _Initialize(INls nls)
        {
            var t = _T(nls);
            Nls = new
            {
                //label and button strings
                Location = t("lblLocation"),
                Connect = t("btnConnect")
            };
        }

        /// <summary>
        /// Initialize the command subsystem.
        /// </summary>
        private void _InitializeCommands()
        {
            // The command takes fLocation when it executes, not when it is created, so it uses
            // whatever is typed at that moment.
            ConnectCommand = new DelegateCommand(() =>
            {
                Connect(fLocation);
            });
        }

        /// <summary>
        /// Creates a function that returns the requested localized string value
        /// based on the submitted name.
        /// </summary>
        /// <param name="nls">Utility for localization.</param>
        /// <returns>Value based on name.</returns>
        private Func<String, String> _T(INls nls)
        {
            return (name) =>
            {
                // Keys are prefixed with the page name, for example "lblLocation" becomes
                // "ConnectDocbase_ConnectPage.lblLocation".
                return nls[String.Concat(
                    "ConnectDocbase_ConnectPage.", name)];
            };
        }

        private String fLocation, fError;
    }
}
