/*
 * Groups schema locations: web and list paths plus the web field and list field, Cts and view
 * directories; only code in this assembly can set them.
 */
namespace DalveRo.SPO.Domain
{
    public sealed class SchemePaths
    {
        public string CmsWebsPath { get; internal set; }

        public string CmsWebFieldsDir { get; internal set; }

        public string CmsListsPath { get; internal set; }

        public string CmsListFieldsDir { get; internal set; }

        public string CmsListCtsDir { get; internal set; }

        public string CmsListViewsDir { get; internal set; }
    }
}
