// Stands in for the SharePoint client library (CSOM) runtime and, through Server/, the SharePoint
// server: contexts batch requests until ExecuteQuery, which runs them against the site folder that
// the SPSTANDIN_SITES setting maps the context's URL to. The current user is whoever the context's
// credentials name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Security;

namespace Microsoft.SharePoint.Client
{
    public class ClientRuntimeContext : IDisposable
    {
        readonly List<Action> fPending = new List<Action>();
        Store fStore;
        string fWebPath;

        public ClientRuntimeContext(string webFullUrl)
        {
            Url = webFullUrl ?? throw new ArgumentNullException(nameof(webFullUrl));
        }

        public string Url { get; }
        public ICredentials Credentials { get; set; }
        public bool HasPendingRequest => fPending.Count > 0;
        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

        internal Store Server => fStore ?? (fStore = Sites.Resolve(Url, out fWebPath));
        internal string WebPath { get { _ = Server; return fWebPath; } }

        /// <summary>The login of the current user: the forms login, the credentials' user, else the process user.</summary>
        internal virtual string LoginName
        {
            get
            {
                switch (Credentials)
                {
                    case SharePointOnlineCredentials online: return online.UserName;
                    case NetworkCredential net when !string.IsNullOrEmpty(net.UserName):
                        return string.IsNullOrEmpty(net.Domain) ? net.UserName : net.Domain + "\\" + net.UserName;
                }
                return Environment.UserName;
            }
        }

        /// <summary>The current user's id on the site; adds the user on first sight.</summary>
        internal int UserId => Server.Run(() => Server.EnsureUser(LoginName).Id);

        internal void Enqueue(Action request) => fPending.Add(request);

        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            if (clientObject == null) throw new ArgumentNullException(nameof(clientObject));
            var names = new HashSet<string>(retrievals.Select(r => _Root(r.Body)).Where(n => n != null));
            Enqueue(() => clientObject.OnLoad(names));
        }

        /// <summary>The property a retrieval starts from: "ListItemAllFields" for f => f.ListItemAllFields["UniqueId"].</summary>
        static string _Root(Expression e)
        {
            switch (e)
            {
                case UnaryExpression u: return _Root(u.Operand);
                case MemberExpression m: return m.Expression is ParameterExpression ? m.Member.Name : _Root(m.Expression);
                case MethodCallExpression c: return _Root(c.Object ?? c.Arguments.FirstOrDefault());
            }
            return null;
        }

        public IEnumerable<T> LoadQuery<T>(IQueryable<T> clientObjects) where T : ClientObject
        {
            var result = new List<T>();
            Enqueue(() => result.AddRange(clientObjects.ToList()));
            return result;
        }

        /// <summary>Sends the batched requests in order; the first failure drops the rest and is thrown.</summary>
        public virtual void ExecuteQuery()
        {
            var batch = fPending.ToArray();
            fPending.Clear();
            var handler = ExecutingWebRequest;
            if (handler != null && Uri.TryCreate(Url, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http"))
                handler(this, new WebRequestEventArgs(new WebRequestExecutor((HttpWebRequest)WebRequest.Create(uri))));
            Server.Run(() =>
            {
                foreach (var request in batch)
                {
                    // Only these three exception kinds become a ServerException, all with one
                    // fixed code whatever the cause. Any other exception from a request reaches
                    // the caller unwrapped, whereas the real client reports server-side failures
                    // as ServerException.
                    try { request(); }
                    catch (ServerException) { throw; }
                    catch (Exception x) when (x is System.IO.IOException || x is UnauthorizedAccessException || x is InvalidOperationException)
                    {
                        throw new ServerException(x.Message, -2147024891, x.GetType().FullName);
                    }
                }
            });
        }

        public void Dispose() => fPending.Clear();
    }

    public class ClientContext : ClientRuntimeContext
    {
        public ClientContext(string webFullUrl) : base(webFullUrl) { }
        public ClientContext(Uri webFullUrl) : base(webFullUrl?.AbsoluteUri) { }

        public Web Web => new Web(this, () => Server.WebOf(WebPath));
        public Site Site => new Site(this);
        public ClientAuthenticationMode AuthenticationMode { get; set; }
        public FormsAuthenticationLoginInfo FormsAuthenticationLoginInfo { get; set; }
        public Version ServerVersion => Server.Run(() => new Version(Server.Meta.ServerVersion));

        internal override string LoginName =>
            AuthenticationMode == ClientAuthenticationMode.FormsAuthentication && FormsAuthenticationLoginInfo != null
                ? FormsAuthenticationLoginInfo.LoginName : base.LoginName;
    }

    public abstract class ClientObject
    {
        protected ClientObject(ClientRuntimeContext context) => Context = context;

        public ClientRuntimeContext Context { get; }

        /// <summary>True when the object names nothing on the server (e.g. the parent of the root web).</summary>
        public virtual bool? ServerObjectIsNull => false;

        /// <summary>
        /// The property name is ignored here, so this is true for every property of an object that
        /// names something. The real client answers whether that particular property was loaded.
        /// </summary>
        public bool IsObjectPropertyInstantiated(string propertyName) => ServerObjectIsNull != true;

        internal Store Server => Context.Server;

        /// <summary>Runs when a Load of this object is executed (with the properties asked for); fails for objects that must exist.</summary>
        internal virtual void OnLoad(ISet<string> properties) { }
    }

    /// <summary>A server collection; LINQ over it (Where, Include) runs when the query executes.</summary>
    public abstract class ClientObjectCollection<T> : ClientObject, IQueryable<T>
    {
        IQueryable<T> fQuery;

        protected ClientObjectCollection(ClientRuntimeContext context) : base(context) { }

        /// <summary>The current members, read from the server.</summary>
        internal abstract IList<T> Items();

        /// <summary>
        /// Count and the indexer read the server at once, loaded or not. The real client throws for
        /// a collection that has not been loaded.
        /// </summary>
        public int Count => Items().Count;
        public T this[int index] => Items()[index];
        public IEnumerator<T> GetEnumerator() => Items().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        IQueryable<T> Query => fQuery ?? (fQuery = new Live(this).AsQueryable());
        Type IQueryable.ElementType => typeof(T);
        Expression IQueryable.Expression => Query.Expression;
        IQueryProvider IQueryable.Provider => Query.Provider;

        sealed class Live : IEnumerable<T>
        {
            readonly ClientObjectCollection<T> fOwner;
            public Live(ClientObjectCollection<T> owner) => fOwner = owner;
            public IEnumerator<T> GetEnumerator() => fOwner.Items().GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    public static class ClientObjectQueryableExtension
    {
        /// <summary>
        /// Both methods give the query back unchanged here. The real ones add the named properties
        /// to what the query retrieves.
        /// </summary>
        public static IQueryable<T> Include<T>(this IQueryable<T> clientObjects, params Expression<Func<T, object>>[] retrievals) where T : ClientObject => clientObjects;
        public static IQueryable<T> IncludeWithDefaultProperties<T>(this IQueryable<T> clientObjects, params Expression<Func<T, object>>[] retrievals) where T : ClientObject => clientObjects;
    }

    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }

    public class ServerException : Exception
    {
        internal ServerException(string message, int code, string typeName) : base(message)
        {
            ServerErrorCode = code;
            ServerErrorTypeName = typeName;
        }

        public int ServerErrorCode { get; }
        public string ServerErrorTypeName { get; }
    }

    public sealed class SharePointOnlineCredentials : ICredentials
    {
        public SharePointOnlineCredentials(string username, SecureString password)
        {
            UserName = username;
            Password = password;
        }

        public string UserName { get; }
        internal SecureString Password { get; }
        public NetworkCredential GetCredential(Uri uri, string authType) => new NetworkCredential(UserName, Password);
    }

    public sealed class FormsAuthenticationLoginInfo
    {
        public FormsAuthenticationLoginInfo(string loginName, string password)
        {
            LoginName = loginName;
            Password = password;
        }

        public string LoginName { get; set; }
        public string Password { get; set; }
    }

    public enum ClientAuthenticationMode { Default, FormsAuthentication, Anonymous }

    public class WebRequestEventArgs : EventArgs
    {
        public WebRequestEventArgs(WebRequestExecutor executor) => WebRequestExecutor = executor;
        public WebRequestExecutor WebRequestExecutor { get; }
    }

    public class WebRequestExecutor
    {
        public WebRequestExecutor(HttpWebRequest request) => WebRequest = request;
        public HttpWebRequest WebRequest { get; }
    }
}
