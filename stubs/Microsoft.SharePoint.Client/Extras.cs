// Stands in for the SharePoint client library (CSOM) parts beyond the core: document sets, keyword
// search and managed metadata (taxonomy), served by the stand-in server (Server/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint.Client.DocumentSet
{
    public sealed class DocumentSet : ClientObject
    {
        DocumentSet(ClientRuntimeContext context) : base(context) { }

        /// <summary>Makes a folder of the given (document set) content type; gives its server-relative URL.</summary>
        public static ClientResult<string> Create(ClientRuntimeContext context, Folder parentFolder, string name, ContentTypeId ctid)
        {
            var result = new ClientResult<string>();
            context.Enqueue(() =>
            {
                var server = context.Server;
                var rel = Store.Join(parentFolder.Path, name);
                if (server.Kind(rel) != NodeKind.None) throw Store.Fail($"A file or folder with the name {server.Url(rel)} already exists.", -2130575257);
                server.CreateFolder(rel, context.UserId);
                server.Update(rel, new Dictionary<string, object>
                {
                    ["ContentTypeId"] = ctid.StringValue,
                    ["HTML_x0020_File_x0020_Type"] = "SharePoint.DocumentSet",
                }, context.UserId);
                result.Value = server.Url(rel);
            });
            return result;
        }
    }
}

namespace Microsoft.SharePoint.Client.Search.Query
{
    public sealed class KeywordQuery : ClientObject
    {
        public KeywordQuery(ClientRuntimeContext context) : base(context) { }

        public string QueryText { get; set; }
        /// <summary>A web's id narrows the search to that web; any other id searches the whole site.</summary>
        public Guid SourceId { get; set; }
        public int RowLimit { get; set; } = 10;
        public int StartRow { get; set; }
    }

    public sealed class SearchExecutor : ClientObject
    {
        public SearchExecutor(ClientRuntimeContext context) : base(context) { }

        /// <summary>Runs with the context's next ExecuteQuery.</summary>
        public ClientResult<ResultTableCollection> ExecuteQuery(KeywordQuery query)
        {
            var result = new ClientResult<ResultTableCollection>();
            var (text, source, limit, start) = (query.QueryText, query.SourceId, query.RowLimit, query.StartRow);
            Context.Enqueue(() =>
            {
                var rows = Server.Search(text, source, limit, start);
                // TotalRows is set to the number of rows on this page. Real search reports the
                // total number of matching results there, which can be larger than the page.
                result.Value = new ResultTableCollection(new ResultTable { ResultRows = rows, RowCount = rows.Count, TotalRows = rows.Count });
            });
            return result;
        }
    }

    public sealed class ResultTableCollection : IEnumerable<ResultTable>
    {
        readonly List<ResultTable> fTables;
        internal ResultTableCollection(params ResultTable[] tables) => fTables = tables.ToList();

        public int Count => fTables.Count;
        public ResultTable this[int index] => fTables[index];
        public IEnumerator<ResultTable> GetEnumerator() => fTables.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class ResultTable
    {
        public IEnumerable<IDictionary<string, object>> ResultRows { get; internal set; }
        public int RowCount { get; internal set; }
        public int TotalRows { get; internal set; }
        public string TableType { get; internal set; } = "RelevantResults";
    }
}

namespace Microsoft.SharePoint.Client.Taxonomy
{
    public class TaxonomyFieldValue
    {
        public string Label { get; set; }
        public string TermGuid { get; set; }
        public int WssId { get; set; } = -1;
    }

    public class TaxonomyFieldValueCollection : IEnumerable<TaxonomyFieldValue>
    {
        readonly List<TaxonomyFieldValue> fValues;
        public TaxonomyFieldValueCollection(IEnumerable<TaxonomyFieldValue> values) => fValues = values.ToList();

        public int Count => fValues.Count;
        public TaxonomyFieldValue this[int index] => fValues[index];
        public IEnumerator<TaxonomyFieldValue> GetEnumerator() => fValues.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The site's one term store, holding the term sets of the site metadata.</summary>
    public sealed class TaxonomySession : ClientObject
    {
        TaxonomySession(ClientRuntimeContext context) : base(context) { }

        public static TaxonomySession GetTaxonomySession(ClientRuntimeContext context) => new TaxonomySession(context);
        public TermStoreCollection TermStores => new TermStoreCollection(Context);
        public TermStore GetDefaultSiteCollectionTermStore() => new TermStore(Context, Server.Run(() => Server.Meta.Id));
    }

    public sealed class TermStoreCollection : ClientObjectCollection<TermStore>
    {
        internal TermStoreCollection(ClientRuntimeContext context) : base(context) { }

        internal override IList<TermStore> Items() => new List<TermStore> { new TermStore(Context, Server.Run(() => Server.Meta.Id)) };
        public TermStore GetById(Guid id) => new TermStore(Context, id);
    }

    public sealed class TermStore : ClientObject
    {
        internal TermStore(ClientRuntimeContext context, Guid id) : base(context) => Id = id;

        public Guid Id { get; }
        /// <summary>
        /// The name is fixed in this stub. A real term store reports its own configured name.
        /// </summary>
        public string Name => "Managed Metadata";

        public TermSet GetTermSet(Guid termSetId) => new TermSet(Context, () =>
            Server.Meta.TermSets.FirstOrDefault(t => t.Id == termSetId) ?? throw Store.NotFound("term set " + termSetId));
    }

    public sealed class TermSet : ClientObject
    {
        readonly Func<TermSetMeta> fMeta;
        internal TermSet(ClientRuntimeContext context, Func<TermSetMeta> meta) : base(context) => fMeta = meta;

        T Read<T>(Func<TermSetMeta, T> get) => Server.Run(() => get(fMeta()));
        internal override void OnLoad(ISet<string> properties) => fMeta();

        public Guid Id => Read(t => t.Id);
        public string Name => Read(t => t.Name);
        public bool IsOpenForTermCreation => Read(t => t.Open);
        public TermCollection Terms => new TermCollection(Context, () => Read(t => t.Terms.ToArray()));
    }

    public sealed class Term : ClientObject
    {
        readonly TermMeta fMeta;
        internal Term(ClientRuntimeContext context, TermMeta meta) : base(context) => fMeta = meta;

        public Guid Id => fMeta.Id;
        public string Name => fMeta.Name;
        public bool IsAvailableForTagging => fMeta.Tagging;
        public int TermsCount => fMeta.Terms.Count;
        public TermCollection Terms => new TermCollection(Context, () => fMeta.Terms.ToArray());
    }

    public sealed class TermCollection : ClientObjectCollection<Term>
    {
        readonly Func<TermMeta[]> fTerms;
        internal TermCollection(ClientRuntimeContext context, Func<TermMeta[]> terms) : base(context) => fTerms = terms;

        internal override IList<Term> Items() => fTerms().Select(t => new Term(Context, t)).ToList();
    }
}
