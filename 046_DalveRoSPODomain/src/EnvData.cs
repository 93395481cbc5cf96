using System;

namespace DalveRo.SPO.Domain
{
    /// <summary>
    /// The host's start-up environment, read once from the object the editor hands to
    /// Runner.Initialize. Each property comes from the env member of the same name; the folders and
    /// files are the host's to lay out.
    /// </summary>
    public sealed class EnvData
    {
        public EnvData(dynamic env)
        {
            DpiAware = (bool)env.DpiAware;
            OwnerHwnd = new IntPtr((long)env.OwnerHwnd);
            Author = env.Author;
            StylePath = env.StylePath;
            NlsDir = env.NlsDir;
            CmsLogPath = env.CmsLogPath;
            CmsCfgPath = env.CmsCfgPath;
            CmsXmlAppPath = env.CmsXmlAppPath;
            CmsTransferDir = env.CmsTransferDir;
            CmsUserDataPath = env.CmsUserDataPath;
            CmsCacheDir = env.CmsCacheDir;
            CmsDatDir = env.CmsDatDir;
            CmsWorkSetsDir = env.CmsWorkSetsDir;
            CmsQueryPlansDir = env.CmsQueryPlansDir;
            CmsQueryFieldsPath = env.CmsQueryFieldsPath;
            CmsPropViewFieldsPath = env.CmsPropViewFieldsPath;
            CmsViewHintFieldsPath = env.CmsViewHintFieldsPath;
            CreationSchemePath = env.CreationSchemePath;
            EnvPaths = new EnvPaths
            {
                CmsLogPath = CmsLogPath,
                CmsXmlAppPath = CmsXmlAppPath,
                CmsCacheDir = CmsCacheDir,
                CmsTransferDir = CmsTransferDir,
                CmsQueryPlansDir = CmsQueryPlansDir,
                CmsWorkSetsDir = CmsWorkSetsDir,
            };
            SchemePaths = new SchemePaths
            {
                CmsWebsPath = env.CmsWebsPath,
                CmsWebFieldsDir = env.CmsWebFieldsDir,
                CmsListsPath = env.CmsListsPath,
                CmsListFieldsDir = env.CmsListFieldsDir,
                CmsListCtsDir = env.CmsListCtsDir,
                CmsListViewsDir = env.CmsListViewsDir,
            };
            TemplatePaths = new TemplatePaths
            {
                RecentPath = env.TemplateRecentPath,
                LocalDir = env.TemplateLocalDir,
                RemotePath = env.TemplateRemotePath,
            };
        }

        public bool DpiAware { get; }

        /// <summary>
        /// The editor's main window, owner of every dialog.
        /// </summary>
        public IntPtr OwnerHwnd { get; }

        /// <summary>
        /// The editor's author object (documents open, view, edit, task manager).
        /// </summary>
        public object Author { get; }

        public string StylePath { get; }

        public string NlsDir { get; }

        public string CmsLogPath { get; }

        /// <summary>
        /// The user's settings file (JSON).
        /// </summary>
        public string CmsCfgPath { get; }

        public string CmsXmlAppPath { get; }

        public string CmsTransferDir { get; }

        public string CmsUserDataPath { get; }

        public string CmsCacheDir { get; }

        public string CmsDatDir { get; }

        public string CmsWorkSetsDir { get; }

        public string CmsQueryPlansDir { get; }

        public string CmsQueryFieldsPath { get; }

        public string CmsPropViewFieldsPath { get; }

        public string CmsViewHintFieldsPath { get; }

        public string CreationSchemePath { get; }

        public EnvPaths EnvPaths { get; }

        public SchemePaths SchemePaths { get; }

        public TemplatePaths TemplatePaths { get; }
    }
}
