namespace DalveRo.SPO.Domain.Settings
{
    /// <summary>
    /// Asks for the settings dialog.
    /// </summary>
    public sealed class ConfigureSettings : Message
    {
        public ConfigureSettings() : base() { }
    }

    /// <summary>
    /// The settings were changed and saved.
    /// </summary>
    public sealed class SettingsUpdated : Message
    {
        public SettingsUpdated() : base() { }
    }
}
