/*
 * Declares a template contract with identity, location, format and a CMS object; a list contract
 * that adds, replaces and selects templates per CmsSite and shrinks to a count; and three template
 * origins.
 */
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Template
{
    public interface ITemplate
    {
        string Name { get; }

        /// <summary>
        /// Group is the only member with a setter, so it alone can change after a template is
        /// created.
        /// </summary>
        string Group { get; set; }

        string Location { get; }

        string UniqueId { get; }

        bool FromServer { get; }

        ICmsObject Object { get; }

        string Format { get; }

        bool Match(ITemplate tmpl);

        bool Select(string siteUrl);

        ITemplate Clone();
    }

    public interface ITemplateList
    {
        void Add(System.Collections.Generic.IEnumerable<ITemplate> tmpls);

        void Add(ITemplate tmpl);

        void Replace(CmsSite site, System.Collections.Generic.IEnumerable<ITemplate> tmpls);

        System.Collections.Generic.IEnumerable<ITemplate> Select(CmsSite site);

        void Shrink(int itemsMax);
    }

    public enum TemplateOrigin
    {
        Recent,
        Local,
        Remote,
    }
}
