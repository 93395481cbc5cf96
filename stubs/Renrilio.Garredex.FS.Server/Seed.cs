// Part of the document-server stand-in: what a test or a try puts into a repository folder
// before the server runs (each call is stored at once).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;

namespace Renrilio.Garredex.FS.Server
{
    public sealed partial class Repository
    {
        /// <summary>
        /// A user's default folder is one the repository serves: made if missing, and without one
        /// given, a home cabinet named after the user.
        /// </summary>
        public RepoObject AddUser(string name, string password, string defaultFolder = null)
        {
            lock (sync)
            {
                defaultFolder = defaultFolder ?? "/" + name;
                var user = NewObject("dm_user").Set("user_name", name).Set("user_os_name", name)
                    .Set("user_login_name", name).Set("user_password", password).Set("default_folder", defaultFolder);
                AddFolder(defaultFolder, owner: name);
                return user;
            }
        }

        public TypeDef AddType(string name, string super, params AttrDef[] attributes)
        {
            lock (sync)
            {
                var type = new TypeDef(name, super, attributes);
                types[name] = type;
                Save();
                return type;
            }
        }

        public RepoObject AddFormat(string name, string extension, string mimeType = null, string description = null)
        {
            lock (sync)
            {
                var format = NewObject("dm_format").Set("name", name).Set("dos_extension", extension)
                    .Set("mime_type", mimeType ?? "").Set("description", description ?? name);
                Save();
                return format;
            }
        }

        public RepoObject AddCabinet(string name, string owner = null)
        {
            lock (sync)
            {
                var cabinet = NewSysObject("dm_cabinet", name, owner ?? DefaultOwner(), null);
                Save();
                return cabinet;
            }
        }

        /// <summary>
        /// Adds /Cabinet/Folder/..., making the missing cabinet and parent folders on the way.
        /// </summary>
        public RepoObject AddFolder(string path, string type = "dm_folder", string owner = null)
        {
            lock (sync)
            {
                RepoObject parent = null;
                var parts = path.Trim('/').Split('/');
                for (int i = 0; i < parts.Length; i++)
                {
                    var existing = ByPath("/" + string.Join("/", parts.Take(i + 1)));
                    parent = existing ?? NewSysObject(i == 0 ? "dm_cabinet" : i == parts.Length - 1 ? type : "dm_folder",
                        parts[i], owner ?? DefaultOwner(), parent);
                }
                Save();
                return parent;
            }
        }

        /// <summary>
        /// Adds a document (version 1.0, CURRENT) with content to a folder, which is made if
        /// missing. Without a format the file extension names it (a format is made for a new
        /// extension).
        /// </summary>
        public RepoObject AddDocument(string folderPath, string name, byte[] content, string format = null,
            string type = "dm_document", string owner = null, IDictionary<string, string> attributes = null)
        {
            lock (sync)
            {
                var folder = ByPath(folderPath) ?? AddFolder(folderPath);
                var doc = NewSysObject(type, name, owner ?? DefaultOwner(), folder);
                if (content != null)
                {
                    WriteContent(doc, content, format ?? FormatFor(name));
                }
                foreach (var pair in attributes ?? new Dictionary<string, string>())
                {
                    doc.Set(pair.Key, pair.Value);
                }
                Save();
                return doc;
            }
        }

        public RepoObject AddDocument(string folderPath, string name, string text, string format = null,
            string type = "dm_document", string owner = null, IDictionary<string, string> attributes = null)
        {
            return AddDocument(folderPath, name, Encoding.UTF8.GetBytes(text), format, type, owner, attributes);
        }

        /// <summary>
        /// Checks a new version of the document at path in, as its owner.
        /// </summary>
        public RepoObject AddVersion(string path, string text, VersionStrategy strategy = VersionStrategy.NEXT_MINOR, params string[] labels)
        {
            lock (sync)
            {
                var doc = ByPath(path);
                var owner = doc.Get("owner_name");
                Checkout(doc, owner);
                return Checkin(doc, owner, Encoding.UTF8.GetBytes(text), null, null, strategy, false, labels, true);
            }
        }

        /// <summary>
        /// Leaves the document at path checked out to user.
        /// </summary>
        public RepoObject CheckOut(string path, string user)
        {
            return Checkout(ByPath(path), user);
        }

        /// <summary>
        /// Stores a saved search (its query and, if given, its results) in a folder; its query_type
        /// names the kind of query it holds.
        /// </summary>
        public RepoObject AddSavedSearch(string folderPath, string name, SavedQuery query, string owner = null)
        {
            var content = new MemoryStream();
            new XmlSerializer(typeof(SavedQuery)).Serialize(content, query);
            return AddDocument(folderPath, name, content.ToArray(), "xml", "dm_smart_list", owner,
                new Dictionary<string, string> { ["query_type"] = query.RichQuery?.Query?.GetType().Name ?? "" });
        }

        private string DefaultOwner()
        {
            return objects.FirstOrDefault(o => o.Type == "dm_user")?.Get("user_name") ?? "dmadmin";
        }

        private string FormatFor(string fileName)
        {
            var known = FormatOfFile(fileName);
            if (known != null)
            {
                return known.Get("name");
            }
            var ext = Path.GetExtension(fileName).TrimStart('.').ToLowerInvariant();
            if (ext.Length == 0)
            {
                return null;
            }
            NewObject("dm_format").Set("name", ext).Set("dos_extension", ext).Set("mime_type", "").Set("description", ext);
            return ext;
        }
    }
}
