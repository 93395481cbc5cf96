// Part of the document-server stand-in: the DQL the client sends, run over the repository.
// Supported: SELECT [DISTINCT] * | attr[, attr...] FROM type [(ALL)] [alias]
//   [IN DOCUMENT ID('id') [DESCEND]]  (rows get the pseudo attributes depth and parent)
//   [WHERE cond] [ORDER BY attr [ASC|DESC], ...] [ENABLE (...)]
// cond: AND, OR, NOT, ( ); [ANY] operand op operand (=, <>, !=, <, >, <=, >=); [ANY] operand
//   [NOT] LIKE 'pattern' [ESCAPE 'c']; [ANY] operand [NOT] IN (values); operand IS [NOT] NULL;
//   FOLDER('/path' | ID('id') [, DESCEND]); CABINET('/path' [, DESCEND]).
// operand: attribute, 'text', number, TRUE, FALSE, USER, DATE(TODAY | NOW | 'date'), ID('id'),
//   UPPER(operand), LOWER(operand). A repeating attribute matches when any value does. Without
//   (ALL) only CURRENT versions of sysobjects are seen. dm_type rows describe the types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core.Schema;

namespace Renrilio.Garredex.FS.Server
{
    /// <summary>
    /// Parses the DQL subset listed above and runs it against the in-memory repository. Parse
    /// tokenizes the text and builds a DqlQuery whose WHERE clause is a tree of Logic, Predicate
    /// and FolderTest nodes. Run checks the type and every named attribute, then filters the source
    /// rows through that tree. It sorts the rows by the ORDER BY keys with type-aware comparison,
    /// and for DISTINCT with listed columns it keeps the first row of each distinct set of column
    /// values.
    /// </summary>
    public sealed class DqlQuery
    {
        public List<string> Columns { get; private set; }
        public string Type { get; private set; }
        public bool AllVersions { get; private set; }
        public bool Distinct { get; private set; }
        public string InDocument { get; private set; }
        public bool Descend { get; private set; }
        internal Node Where { get; private set; }
        public List<KeyValuePair<string, bool>> OrderBy { get; } = new List<KeyValuePair<string, bool>>();

        public static DqlQuery Parse(string text)
        {
            return new Parser(text).Query();
        }

        /// <summary>
        /// The matching rows in order; columns are checked against the FROM type.
        /// </summary>
        public List<RepoObject> Run(Repository repository, string user)
        {
            if (repository.Type(Type) == null)
            {
                throw new RepositoryException("DM_QUERY_E_BAD_TYPE: type " + Type + " does not exist");
            }
            foreach (var name in (Columns ?? new List<string>()).Concat(OrderBy.Select(o => o.Key)).Concat(Where?.Attributes() ?? new string[0]))
            {
                if (!IsPseudo(name) && repository.Attribute(Type, name) == null)
                {
                    throw new RepositoryException("DM_QUERY_E_NOT_ATTRIBUTE: " + name + " is not an attribute of " + Type);
                }
            }
            var context = new Context(repository, user);
            var rows = Source(repository).Where(o => Where == null || Where.Test(context, o)).ToList();
            IOrderedEnumerable<RepoObject> sorted = null;
            foreach (var order in OrderBy)
            {
                var attr = repository.Attribute(Type, order.Key) ?? new AttrDef(order.Key, DataType.INTEGER);
                Func<RepoObject, string> key = o => Values.Of(repository, o, order.Key, attr).FirstOrDefault();
                var comparer = Comparer<string>.Create((a, b) => Values.Compare(a, b, attr.Type) ?? string.CompareOrdinal(a, b));
                sorted = sorted == null
                    ? (order.Value ? rows.OrderByDescending(key, comparer) : rows.OrderBy(key, comparer))
                    : (order.Value ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer));
            }
            var result = sorted?.ToList() ?? rows;
            // DISTINCT with * has no effect here; rows are grouped only when a column list was
            // given.
            if (Distinct && Columns != null)
            {
                result = result.GroupBy(o => string.Join("\u0001", Columns.Select(c => string.Join("\u0002", o.GetAll(c)))))
                               .Select(g => g.First()).ToList();
            }
            return result;
        }

        private bool IsPseudo(string name)
        {
            return InDocument != null && (name == "depth" || name == "parent");
        }

        private IEnumerable<RepoObject> Source(Repository repository)
        {
            if (string.Equals(Type, "dm_type", StringComparison.OrdinalIgnoreCase))
            {
                return repository.TypeRows();
            }
            if (InDocument != null)
            {
                return VdmRows(repository);
            }
            return repository.Objects.Where(o => repository.IsA(o.Type, Type) && (AllVersions || repository.IsCurrent(o)));
        }

        /// <summary>
        /// The virtual document and (with DESCEND, at every depth) the current versions of its
        /// children, as copies carrying depth and parent.
        /// </summary>
        private IEnumerable<RepoObject> VdmRows(Repository repository)
        {
            var root = repository.ById(InDocument);
            if (root == null)
            {
                yield break;
            }
            var queue = new Queue<KeyValuePair<RepoObject, int>>();
            queue.Enqueue(new KeyValuePair<RepoObject, int>(root, 0));
            var seen = new HashSet<string>();
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                if (!seen.Add(item.Key.Id))
                {
                    continue;
                }
                if (repository.IsA(item.Key.Type, Type))
                {
                    yield return item.Key.Clone().Set("depth", item.Value.ToString(CultureInfo.InvariantCulture));
                }
                if (item.Value > 0 && !Descend)
                {
                    continue;
                }
                foreach (var child in repository.VdmChildren(item.Key))
                {
                    queue.Enqueue(new KeyValuePair<RepoObject, int>(child.Clone().Set("parent", item.Key.Id), item.Value + 1));
                }
            }
        }

        internal sealed class Context
        {
            public Context(Repository repository, string user)
            {
                Repository = repository;
                User = user;
            }

            public Repository Repository { get; }
            public string User { get; }
        }

        internal abstract class Node
        {
            public abstract bool Test(Context context, RepoObject o);
            public abstract IEnumerable<string> Attributes();
        }

        private sealed class Logic : Node
        {
            public string Op;
            public Node Left, Right;

            public override bool Test(Context c, RepoObject o)
            {
                switch (Op)
                {
                    case "AND": return Left.Test(c, o) && Right.Test(c, o);
                    case "OR": return Left.Test(c, o) || Right.Test(c, o);
                    default: return !Left.Test(c, o);
                }
            }

            public override IEnumerable<string> Attributes()
            {
                return Left.Attributes().Concat(Right?.Attributes() ?? new string[0]);
            }
        }

        private sealed class Operand
        {
            public string Attribute, Literal, Function;
            public bool User;
            public Operand Inner;

            public IEnumerable<string> Read(Context c, RepoObject o, out DataType type)
            {
                if (Inner != null)
                {
                    var inner = Inner.Read(c, o, out type);
                    return inner.Select(v => Function == "UPPER" ? v.ToUpperInvariant() : v.ToLowerInvariant());
                }
                if (Attribute != null)
                {
                    var attr = c.Repository.Attribute(o.Type, Attribute)
                        ?? (Attribute == "depth" ? new AttrDef("depth", DataType.INTEGER) : new AttrDef(Attribute));
                    type = attr.Type;
                    return Values.Of(c.Repository, o, Attribute, attr);
                }
                type = DataType.STRING;
                return new[] { User ? c.User : Literal };
            }

            public IEnumerable<string> Attributes()
            {
                return Inner != null ? Inner.Attributes() : Attribute != null ? new[] { Attribute } : new string[0];
            }
        }

        private sealed class Predicate : Node
        {
            public Operand Left;
            public string Op;
            public List<Operand> Right = new List<Operand>();
            public bool Not;
            public char? Escape;

            public override bool Test(Context c, RepoObject o)
            {
                var left = Left.Read(c, o, out var type).ToList();
                bool result;
                switch (Op)
                {
                    case "NULL":
                        result = left.All(string.IsNullOrEmpty);
                        break;
                    case "LIKE":
                        var regex = Values.Like(Right[0].Read(c, o, out _).First(), Escape, false);
                        result = left.Any(v => regex.IsMatch(v ?? ""));
                        break;
                    case "IN":
                        var set = Right.SelectMany(r => r.Read(c, o, out _)).ToList();
                        result = left.Any(v => set.Any(s => Values.Compare(v, s, type) == 0));
                        break;
                    default:
                        var right = Right[0].Read(c, o, out _).First();
                        result = left.Any(v => Matches(Values.Compare(v, right, type), Op));
                        break;
                }
                return result != Not;
            }

            private static bool Matches(int? compared, string op)
            {
                if (!compared.HasValue)
                {
                    return op == "<>";
                }
                int v = compared.Value;
                switch (op)
                {
                    case "=": return v == 0;
                    case "<>": return v != 0;
                    case "<": return v < 0;
                    case ">": return v > 0;
                    case "<=": return v <= 0;
                    default: return v >= 0;
                }
            }

            public override IEnumerable<string> Attributes()
            {
                return Left.Attributes().Concat(Right.SelectMany(r => r.Attributes()));
            }
        }

        private sealed class FolderTest : Node
        {
            public string Path, Id;
            public bool Descend, Cabinet;

            public override bool Test(Context c, RepoObject o)
            {
                var folder = Id != null ? c.Repository.ById(Id) : c.Repository.ByPath(Path);
                if (folder == null || !c.Repository.IsFolder(folder))
                {
                    return false;
                }
                var root = c.Repository.FolderPath(folder);
                return o.GetAll("i_folder_id").Select(c.Repository.ById).Where(p => p != null).Select(c.Repository.FolderPath)
                    .Any(p => p == root || ((Descend || Cabinet) && p.StartsWith(root + "/", StringComparison.Ordinal)));
            }

            public override IEnumerable<string> Attributes()
            {
                return new string[0];
            }
        }

        private sealed class Parser
        {
            private readonly List<string> tokens = new List<string>();
            private int position;

            public Parser(string text)
            {
                int i = 0;
                while (i < text.Length)
                {
                    char c = text[i];
                    if (char.IsWhiteSpace(c)) { i++; continue; }
                    int start = i;
                    if (c == '\'')
                    {
                        var value = new System.Text.StringBuilder("'");
                        for (i++; i < text.Length; i++)
                        {
                            if (text[i] == '\'' && i + 1 < text.Length && text[i + 1] == '\'') { value.Append('\''); i++; }
                            else if (text[i] == '\'') break;
                            else value.Append(text[i]);
                        }
                        i++;
                        tokens.Add(value.ToString());
                        continue;
                    }
                    if (char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '-' && i + 1 < text.Length && char.IsDigit(text[i + 1]))
                    {
                        for (i++; i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.'); i++) { }
                    }
                    else if ((c == '<' || c == '>' || c == '!') && i + 1 < text.Length && (text[i + 1] == '=' || c == '<' && text[i + 1] == '>'))
                    {
                        i += 2;
                    }
                    else
                    {
                        i++;
                    }
                    tokens.Add(text.Substring(start, i - start));
                }
            }

            private string Peek => position < tokens.Count ? tokens[position] : null;

            private bool Is(string keyword)
            {
                return string.Equals(Peek, keyword, StringComparison.OrdinalIgnoreCase);
            }

            private bool Accept(string keyword)
            {
                if (Is(keyword)) { position++; return true; }
                return false;
            }

            private void Expect(string keyword)
            {
                if (!Accept(keyword))
                {
                    throw Error("expected " + keyword);
                }
            }

            private string Next()
            {
                if (Peek == null) throw Error("unexpected end");
                return tokens[position++];
            }

            private RepositoryException Error(string message)
            {
                return new RepositoryException("DM_QUERY_E_SYNTAX: " + message + " at '" + (Peek ?? "end") + "' in: " + string.Join(" ", tokens));
            }

            private static readonly string[] Reserved = { "WHERE", "ORDER", "ENABLE", "IN" };

            public DqlQuery Query()
            {
                var q = new DqlQuery();
                Expect("SELECT");
                q.Distinct = Accept("DISTINCT");
                if (!Accept("*"))
                {
                    q.Columns = new List<string>();
                    do
                    {
                        q.Columns.Add(Name(Next()));
                        // A column alias after AS is read and discarded, so result columns keep
                        // the attribute name.
                        if (Accept("AS")) Next();
                    } while (Accept(","));
                }
                Expect("FROM");
                q.Type = Next();
                if (Is("(") && string.Equals(tokens.ElementAtOrDefault(position + 1), "ALL", StringComparison.OrdinalIgnoreCase))
                {
                    position += 3;
                    q.AllVersions = true;
                }
                // A FROM alias is consumed and dropped; since Name strips any prefix up to the
                // last dot, alias.attr resolves to attr whichever alias is written.
                if (Peek != null && Peek != "(" && !Reserved.Any(Is)) Next();
                if (Accept("IN"))
                {
                    Expect("DOCUMENT");
                    Expect("ID");
                    Expect("(");
                    q.InDocument = Text(Next());
                    Expect(")");
                    q.Descend = Accept("DESCEND");
                }
                if (Accept("WHERE")) q.Where = Or();
                if (Accept("ORDER"))
                {
                    Expect("BY");
                    do
                    {
                        var column = Name(Next());
                        bool descending = Accept("DESC");
                        if (!descending) Accept("ASC");
                        q.OrderBy.Add(new KeyValuePair<string, bool>(column, descending));
                    } while (Accept(","));
                }
                // The ENABLE hint list and every token after it are read and discarded, so hints
                // have no effect on the run.
                if (Accept("ENABLE"))
                {
                    while (Peek != null) Next();
                }
                if (Peek != null) throw Error("unexpected text");
                return q;
            }

            private static string Name(string token)
            {
                int dot = token.LastIndexOf('.');
                return (dot >= 0 && !char.IsDigit(token[0]) ? token.Substring(dot + 1) : token).ToLowerInvariant();
            }

            private static string Text(string token)
            {
                if (!token.StartsWith("'")) throw new RepositoryException("DM_QUERY_E_SYNTAX: expected a quoted string at " + token);
                return token.Substring(1);
            }

            private Node Or()
            {
                var left = And();
                while (Accept("OR")) left = new Logic { Op = "OR", Left = left, Right = And() };
                return left;
            }

            private Node And()
            {
                var left = Not();
                while (Accept("AND")) left = new Logic { Op = "AND", Left = left, Right = Not() };
                return left;
            }

            private Node Not()
            {
                if (Accept("NOT")) return new Logic { Op = "NOT", Left = Not() };
                if (Accept("("))
                {
                    var inner = Or();
                    Expect(")");
                    return inner;
                }
                if (Is("FOLDER") || Is("CABINET"))
                {
                    var test = new FolderTest { Cabinet = Next().ToUpperInvariant() == "CABINET" };
                    Expect("(");
                    if (Accept("ID"))
                    {
                        Expect("(");
                        test.Id = Text(Next());
                        Expect(")");
                    }
                    else
                    {
                        test.Path = Text(Next()).TrimEnd('/');
                    }
                    if (Accept(",")) { Expect("DESCEND"); test.Descend = true; }
                    Expect(")");
                    return test;
                }
                // ANY is accepted and ignored, because every predicate already matches when any
                // value of a repeating attribute does.
                Accept("ANY");
                var p = new Predicate { Left = Operand() };
                if (Accept("IS"))
                {
                    p.Not = Accept("NOT");
                    // NULLSTRING, NULLDATE and NULLINT are all treated like NULL: the test passes
                    // when every value is null or empty.
                    if (!(Accept("NULL") || Accept("NULLSTRING") || Accept("NULLDATE") || Accept("NULLINT"))) throw Error("expected NULL");
                    p.Op = "NULL";
                    return p;
                }
                p.Not = Accept("NOT");
                if (Accept("LIKE"))
                {
                    p.Op = "LIKE";
                    p.Right.Add(Operand());
                    if (Accept("ESCAPE")) p.Escape = Text(Next())[0];
                    return p;
                }
                if (Accept("IN"))
                {
                    p.Op = "IN";
                    Expect("(");
                    do p.Right.Add(Operand()); while (Accept(","));
                    Expect(")");
                    return p;
                }
                if (p.Not) throw Error("expected LIKE or IN");
                var op = Next();
                p.Op = op == "!=" ? "<>" : op;
                if (!new[] { "=", "<>", "<", ">", "<=", ">=" }.Contains(p.Op)) throw Error("expected a comparison");
                p.Right.Add(Operand());
                return p;
            }

            private Operand Operand()
            {
                var token = Next();
                var upper = token.ToUpperInvariant();
                if (token.StartsWith("'")) return new Operand { Literal = token.Substring(1) };
                if (char.IsDigit(token[0]) || token[0] == '-') return new Operand { Literal = token };
                if (upper == "TRUE" || upper == "FALSE") return new Operand { Literal = upper.ToLowerInvariant() };
                if (upper == "USER") return new Operand { User = true };
                if ((upper == "UPPER" || upper == "LOWER") && Accept("("))
                {
                    var inner = Operand();
                    Expect(")");
                    return new Operand { Function = upper, Inner = inner };
                }
                if (upper == "ID" && Accept("("))
                {
                    var id = Text(Next());
                    Expect(")");
                    return new Operand { Literal = id };
                }
                if (upper == "DATE" && Accept("("))
                {
                    // Only the first argument counts; any format argument after a comma is
                    // skipped, so a quoted date is parsed by Values.Date whatever format is named,
                    // and TODAY and NOW use the local clock.
                    var value = Next();
                    while (Accept(",")) Next();
                    Expect(")");
                    var v = value.ToUpperInvariant();
                    var date = v == "TODAY" ? DateTime.Today : v == "NOW" ? DateTime.Now : Values.Date(Text(value)) ?? DateTime.MinValue;
                    return new Operand { Literal = date.ToString("s", CultureInfo.InvariantCulture) };
                }
                return new Operand { Attribute = Name(token) };
            }
        }
    }
}
