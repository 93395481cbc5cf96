namespace DalveRo.SP.Common.Service
{
    /// <summary>
    /// Topic passed to IHelpService.Show.
    /// </summary>
    public enum HelpKey
    {
        General,
        NewFromRepository,
        OpenFromRepository,
        RecycleBin,
        ConfigCache,
        ConfigLog,
        ConfigSelector,
        ConfigSetting,
        ConfigTemplate,
        Import,
        Search,
    }
}
