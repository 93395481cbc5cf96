using Autofac;
using DalveRo.Kit.Events;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Settings;

namespace DalveRo.SPO.App.Settings
{
    /// <summary>
    /// Modifying global settings for SPOvUI Connector.
    /// </summary>
    internal sealed class SettingsSaga : Saga
    {
        private readonly ISettings fSettings;
        private readonly ISettingsView fView;
        private readonly EnvPaths fEnv;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsSaga"/> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="view">The view.</param>
        /// <param name="env">The env.</param>
        public SettingsSaga(IServices services, ISettings settings, ISettingsView view, EnvPaths env)
            : base(services)
        {
            var fsettings = settings;
            var fview = view;
            var fenv = env;
            fSettings = fsettings;
            fView = fview;
            fEnv = fenv;
        }

        #region ISaga{Settings}

        /// <inheritdoc />
        public void StartWith(ConfigureSettings cmd)
        {
            Command = cmd;
            // The view edits a clone, so cancelling leaves the live settings untouched until
            // _Update copies the clone back.
            var clone = fSettings.Clone() as Domain.Settings.Settings;
            var xmlapp = fEnv.CmsXmlAppPath.XmlToObject<XmlApp>();
            fView.Initialize(clone, xmlapp,
                () => _Update(clone, xmlapp),
                () => fView.Close());
            fView.ShowSettingsPage();
            fView.Display();
        }
        #endregion ISaga{Settings}

        #region Implementations

        /// <summary>
        /// Disposes all globally managed resources.
        /// </summary>
        /// <param name="disposing"><c>True</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void _Dispose(bool disposing)
        {
            fView?.Purge();
            base._Dispose(disposing);
        }

        #endregion Implementations

        #region Helpers

        private void _Update(ISettings other, XmlApp xmlapp)
        {
            // The view saves first so pending edits reach the clone before it is copied into the
            // live settings.
            fView.Save();
            fSettings.Update(other);
            fSettings.Save();
            // The XML app file is written after the settings are saved, so a failure here leaves
            // the settings saved and the XML file unchanged.
            fEnv.CmsXmlAppPath.ObjectToXml(xmlapp);
            // Listeners are told only after both stores are written.
            PubSub.Publish(new SettingsUpdated());
            fView.Close();
        }//_Update

        #endregion Helpers
    }//SettingsSaga
}//DalveRo.SPO.App.Settings
