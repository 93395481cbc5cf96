/*
 * Message types for a site's templates: fetching the recent, local and remote lists, saving lists,
 * reporting updated remote ones, and creating remote templates from document ids. Each carries the
 * CmsSite it concerns except TemplatesCreated, which holds only the templates. Constructors taking
 * a Message pass it to the base as the source; the others pass a source string.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Template
{
    public sealed class FetchTemplates : Message
    {
        public FetchTemplates(Message src, CmsSite site) : base(src) => Site = site;
        public CmsSite Site { get; }
    }

    /// <summary>
    /// The site's recent, local and remote templates.
    /// </summary>
    public sealed class TemplatesFetched : Message
    {
        public TemplatesFetched(Message src, CmsSite site, IEnumerable<ITemplate> recent, IEnumerable<ITemplate> local, IEnumerable<ITemplate> remote) : base(src) =>
            (Site, RecentTemplates, LocalTemplates, RemoteTemplates) = (site, recent, local, remote);
        public CmsSite Site { get; }
        public IEnumerable<ITemplate> RecentTemplates { get; }
        public IEnumerable<ITemplate> LocalTemplates { get; }
        public IEnumerable<ITemplate> RemoteTemplates { get; }
    }

    /// <summary>
    /// Stores the site's templates; a list left null is not changed.
    /// </summary>
    public sealed class SaveTemplates : Message
    {
        public SaveTemplates(Message src, CmsSite site) : base(src) => Site = site;
        public SaveTemplates(string src, CmsSite site) : base(src) => Site = site;
        public CmsSite Site { get; }
        /// <summary>
        /// Unlike the other lists here these are settable, so a sender fills in only the ones to
        /// store after constructing the message.
        /// </summary>
        public IEnumerable<ITemplate> RecentTemplates { get; set; }
        public IEnumerable<ITemplate> RemoteTemplates { get; set; }
    }

    public sealed class TemplatesUpdated : Message
    {
        /// <summary>
        /// Only the remote list comes back, not the recent one that SaveTemplates can also hold.
        /// </summary>
        public TemplatesUpdated(Message src, CmsSite site, IEnumerable<ITemplate> remote) : base(src) =>
            (Site, RemoteTemplates) = (site, remote);
        public CmsSite Site { get; }
        public IEnumerable<ITemplate> RemoteTemplates { get; }
    }

    /// <summary>
    /// Asks for remote templates made from the documents with the given ids.
    /// </summary>
    public sealed class CreateTemplates : Message
    {
        /// <summary>
        /// Only a string source is accepted here, and the ids are kept without being enumerated.
        /// </summary>
        public CreateTemplates(string src, CmsSite site, IEnumerable<CmsId> ids) : base(src) => (Site, Ids) = (site, ids);
        public CmsSite Site { get; }
        public IEnumerable<CmsId> Ids { get; }
    }

    public sealed class TemplatesCreated : Message
    {
        public TemplatesCreated(Message src, IEnumerable<ITemplate> templates) : base(src) => Templates = templates;
        public IEnumerable<ITemplate> Templates { get; }
    }
}
