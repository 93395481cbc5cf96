/*
 * Groups environment locations for logs, an XML app file, cache, transfer, query plans and work
 * sets; only code inside this assembly can set them.
 */
namespace DalveRo.SPO.Domain
{
    public sealed class EnvPaths
    {
        public string CmsLogPath { get; internal set; }

        public string CmsXmlAppPath { get; internal set; }

        public string CmsCacheDir { get; internal set; }

        public string CmsTransferDir { get; internal set; }

        public string CmsQueryPlansDir { get; internal set; }

        public string CmsWorkSetsDir { get; internal set; }
    }
}
