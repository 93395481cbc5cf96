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

        // Topics the dialogs ask for under their own names; each has its own line in the help map.
        BrowseSiteDashboardHelp,
        ConfigView,
        ControlPanel_Cache,
        LogView,
        NewDialog,
        None,
        SearchPlanDlg,
        SettingView,
        TemplateConfig,
    }
}
