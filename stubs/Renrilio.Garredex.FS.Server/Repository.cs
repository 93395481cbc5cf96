// Part of the document-server stand-in (the Renrilio.Garredex FS server can't be had): one
// repository kept in a folder. repository.xml holds users, formats, types and every object
// version with its attributes; content/ holds the content files. A folder without repository.xml
// is taken as a plain tree: its directories become cabinets and folders, its files documents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Schema;

namespace Renrilio.Garredex.FS.Server
{
    public sealed partial class Repository
    {
        public const string MetadataFile = "repository.xml";
        public const string ContentFolder = "content";
        public const string Current = "CURRENT";

        private readonly object sync = new object();
        private readonly List<RepoObject> objects = new List<RepoObject>();
        private readonly Dictionary<string, TypeDef> types = new Dictionary<string, TypeDef>(StringComparer.OrdinalIgnoreCase);
        private long nextId = 1;

        private Repository(string folder, string name)
        {
            Folder = Path.GetFullPath(folder);
            Name = name;
            foreach (var type in SystemTypes())
            {
                types[type.Name] = type;
            }
        }

        public string Folder { get; }
        public string Name { get; private set; }

        /// <summary>
        /// Every change goes through this lock; services and seeding may run side by side.
        /// </summary>
        public object Sync => sync;

        /// <summary>
        /// Opens the repository kept in folder (creating the folder if needed). The name applies
        /// to a new repository; a stored one keeps its own.
        /// </summary>
        public static Repository Open(string folder, string name = null)
        {
            var repository = new Repository(folder, name ?? Path.GetFileName(Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar)));
            Directory.CreateDirectory(repository.Folder);
            if (File.Exists(repository.MetadataPath))
            {
                repository.Load();
            }
            else
            {
                repository.ImportTree();
                repository.Save();
            }
            return repository;
        }

        private string MetadataPath => Path.Combine(Folder, MetadataFile);

        // Types

        public IEnumerable<TypeDef> Types => types.Values;

        public TypeDef Type(string name)
        {
            return name != null && types.TryGetValue(name, out var type) ? type : null;
        }

        public bool IsA(string type, string super)
        {
            for (var t = Type(type); t != null; t = Type(t.Super))
            {
                if (string.Equals(t.Name, super, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inherited attributes first, then the type's own.
        /// </summary>
        public IEnumerable<AttrDef> Attributes(string type)
        {
            var chain = new List<TypeDef>();
            for (var t = Type(type); t != null; t = Type(t.Super))
            {
                chain.Insert(0, t);
            }
            return chain.SelectMany(t => t.Attributes);
        }

        public AttrDef Attribute(string type, string name)
        {
            return Attributes(type).FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<TypeDef> SystemTypes()
        {
            AttrDef S(string n) => new AttrDef(n);
            AttrDef R(string n, DataType t = DataType.STRING) => new AttrDef(n, t, true);
            AttrDef T(string n, DataType t) => new AttrDef(n, t);
            yield return new TypeDef("dm_sysobject", null, new[]
            {
                T("r_object_id", DataType.OBJECT_ID), S("r_object_type"), S("object_name"), S("title"), S("subject"),
                R("authors"), R("keywords"), S("a_content_type"), T("r_content_size", DataType.INTEGER),
                T("r_creation_date", DataType.DATE), S("r_creator_name"), T("r_modify_date", DataType.DATE), S("r_modifier"),
                S("owner_name"), S("r_lock_owner"), T("r_lock_date", DataType.DATE), S("r_lock_machine"),
                T("i_chronicle_id", DataType.OBJECT_ID), T("i_antecedent_id", DataType.OBJECT_ID), T("i_vstamp", DataType.INTEGER),
                T("i_cabinet_id", DataType.OBJECT_ID), R("r_version_label"), R("i_folder_id", DataType.OBJECT_ID), T("i_has_folder", DataType.BOOLEAN),
                T("a_is_hidden", DataType.BOOLEAN), T("r_is_virtual_doc", DataType.INTEGER), T("r_link_cnt", DataType.INTEGER),
                S("log_entry"), S("a_category"), S("a_compound_architecture")
            });
            yield return new TypeDef("dm_folder", "dm_sysobject", new[] { R("r_folder_path") });
            yield return new TypeDef("dm_cabinet", "dm_folder", new[] { T("is_private", DataType.BOOLEAN) });
            yield return new TypeDef("dm_document", "dm_sysobject", new AttrDef[0]);
            yield return new TypeDef("dm_smart_list", "dm_sysobject", new[] { S("query_type") });
            yield return new TypeDef("dm_xml_config", "dm_sysobject", new AttrDef[0]);
            yield return new TypeDef("dm_user", null, new[]
            {
                T("r_object_id", DataType.OBJECT_ID), S("r_object_type"), S("user_name"), S("user_os_name"),
                S("user_login_name"), S("user_address"), S("default_folder"), S("user_password")
            });
            yield return new TypeDef("dm_format", null, new[]
            {
                T("r_object_id", DataType.OBJECT_ID), S("r_object_type"), S("name"), S("dos_extension"), S("description"), S("mime_type")
            });
            yield return new TypeDef("dm_type", null, new[]
            {
                T("r_object_id", DataType.OBJECT_ID), S("name"), S("super_name"), S("type_name"), S("label_text"), T("attr_count", DataType.INTEGER),
                R("attr_name"), R("attr_type", DataType.INTEGER), R("attr_repeating", DataType.BOOLEAN)
            });
            yield return new TypeDef("dmr_containment", null, new[]
            {
                T("r_object_id", DataType.OBJECT_ID), S("r_object_type"), T("parent_id", DataType.OBJECT_ID),
                T("component_id", DataType.OBJECT_ID), T("order_no", DataType.INTEGER)
            });
        }

        // Objects

        /// <summary>
        /// A snapshot of all objects, all versions included.
        /// </summary>
        public List<RepoObject> Objects
        {
            get { lock (sync) return objects.ToList(); }
        }

        public RepoObject ById(string id)
        {
            lock (sync) return objects.FirstOrDefault(o => o.Id == id);
        }

        /// <summary>
        /// The current version at a path: /Cabinet/Folder/name.
        /// </summary>
        public RepoObject ByPath(string path)
        {
            lock (sync)
            {
                var trimmed = path.TrimEnd('/');
                var folder = objects.FirstOrDefault(o => o.GetAll("r_folder_path").Contains(trimmed));
                if (folder != null)
                {
                    return folder;
                }
                int cut = trimmed.LastIndexOf('/');
                var parent = cut > 0 ? ByPath(trimmed.Substring(0, cut)) : null;
                var name = trimmed.Substring(cut + 1);
                return parent == null ? null : Children(parent.Id).FirstOrDefault(o => o.Name == name);
            }
        }

        /// <summary>
        /// Current versions linked into a folder.
        /// </summary>
        public IEnumerable<RepoObject> Children(string folderId)
        {
            lock (sync) return objects.Where(o => IsCurrent(o) && o.GetAll("i_folder_id").Contains(folderId)).ToList();
        }

        public IEnumerable<RepoObject> Versions(string chronicleId)
        {
            lock (sync) return objects.Where(o => o.Get("i_chronicle_id") == chronicleId).ToList();
        }

        /// <summary>
        /// Sysobjects count as current when they carry the CURRENT label; other objects always.
        /// </summary>
        public bool IsCurrent(RepoObject o)
        {
            return !o.Has("r_version_label") || o.HasLabel(Current);
        }

        public bool IsFolder(RepoObject o)
        {
            return IsA(o.Type, "dm_folder");
        }

        public string FolderPath(RepoObject folder)
        {
            return folder.Get("r_folder_path");
        }

        public byte[] ReadContent(RepoObject o)
        {
            return o.ContentFile == null ? null : File.ReadAllBytes(Path.Combine(Folder, o.ContentFile));
        }

        public RepoObject User(string name)
        {
            lock (sync) return objects.FirstOrDefault(o => o.Type == "dm_user" && string.Equals(o.Get("user_name"), name, StringComparison.OrdinalIgnoreCase));
        }

        public RepoObject Format(string name)
        {
            lock (sync) return objects.FirstOrDefault(o => o.Type == "dm_format" && o.Get("name") == name);
        }

        /// <summary>
        /// The format whose extension a file name carries, or null.
        /// </summary>
        public RepoObject FormatOfFile(string fileName)
        {
            var ext = Path.GetExtension(fileName).TrimStart('.');
            lock (sync) return objects.FirstOrDefault(o => o.Type == "dm_format" && string.Equals(o.Get("dos_extension"), ext, StringComparison.OrdinalIgnoreCase));
        }

        // Building blocks

        internal string NewId(string type)
        {
            string tag = IsA(type, "dm_cabinet") ? "0c" : IsA(type, "dm_folder") ? "0b" : IsA(type, "dm_document") ? "09"
                : type == "dm_user" ? "11" : type == "dm_format" ? "27" : type == "dmr_containment" ? "05" : "08";
            return tag + "000001" + (nextId++).ToString("x8");
        }

        internal static string Now()
        {
            return DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
        }

        internal RepoObject NewObject(string type)
        {
            if (Type(type) == null)
            {
                throw new RepositoryException("DM_API_E_NO_TYPE: type " + type + " does not exist");
            }
            var o = new RepoObject().Set("r_object_id", NewId(type)).Set("r_object_type", type);
            objects.Add(o);
            return o;
        }

        internal RepoObject NewSysObject(string type, string name, string owner, RepoObject parent)
        {
            var o = NewObject(type);
            string now = Now();
            o.Set("object_name", name).Set("owner_name", owner).Set("r_creator_name", owner).Set("r_modifier", owner)
             .Set("r_creation_date", now).Set("r_modify_date", now).Set("i_chronicle_id", o.Id).Set("i_vstamp", "0")
             .Set("r_version_label", "1.0", Current).Set("i_has_folder", "true").Set("a_is_hidden", "false")
             .Set("r_lock_owner", "").Set("r_is_virtual_doc", "0")
             .Set("i_folder_id", parent == null ? new string[0] : new[] { parent.Id })
             .Set("i_cabinet_id", parent == null ? o.Id : parent.Get("i_cabinet_id"));
            if (IsFolder(o))
            {
                o.Set("r_folder_path", (parent == null ? "" : FolderPath(parent)) + "/" + name);
            }
            return o;
        }

        /// <summary>
        /// Stores bytes as the object's content (a file named by its id) and records format and size.
        /// </summary>
        internal void WriteContent(RepoObject o, byte[] bytes, string format)
        {
            var ext = Format(format)?.Get("dos_extension") ?? format;
            var relative = Path.Combine(ContentFolder, o.Id + (string.IsNullOrEmpty(ext) ? "" : "." + ext));
            Directory.CreateDirectory(Path.Combine(Folder, ContentFolder));
            File.WriteAllBytes(Path.Combine(Folder, relative), bytes);
            o.ContentFile = relative;
            o.Set("a_content_type", format ?? "").Set("r_content_size", bytes.Length.ToString(CultureInfo.InvariantCulture));
        }

        internal void Touch(RepoObject o, string user)
        {
            o.Set("r_modify_date", Now()).Set("r_modifier", user)
             .Set("i_vstamp", (int.Parse(o.Get("i_vstamp") ?? "0", CultureInfo.InvariantCulture) + 1).ToString(CultureInfo.InvariantCulture));
        }

        // Persistence

        public void Save()
        {
            lock (sync)
            {
                var root = new XElement("repository", new XAttribute("name", Name), new XAttribute("nextId", nextId));
                foreach (var type in types.Values.Where(t => !SystemTypes().Any(s => s.Name == t.Name)))
                {
                    root.Add(new XElement("type", new XAttribute("name", type.Name), new XAttribute("super", type.Super ?? ""),
                        type.Attributes.Select(a => new XElement("attribute", new XAttribute("name", a.Name),
                            new XAttribute("type", a.Type), new XAttribute("repeating", a.Repeating), new XAttribute("label", a.Label),
                            a.Values.Select(v => new XElement("value", v))))));
                }
                foreach (var o in objects)
                {
                    var element = new XElement("object");
                    if (o.ContentFile != null)
                    {
                        element.Add(new XAttribute("content", o.ContentFile));
                    }
                    foreach (var name in o.Names)
                    {
                        var list = o.GetAll(name);
                        element.Add(list.Count == 0 ? new XElement("attr", new XAttribute("name", name), new XAttribute("empty", true))
                            : (object)list.Select(v => new XElement("attr", new XAttribute("name", name), v)));
                    }
                    root.Add(element);
                }
                var temp = MetadataPath + ".tmp";
                new XDocument(root).Save(temp);
                if (File.Exists(MetadataPath))
                {
                    File.Delete(MetadataPath);
                }
                File.Move(temp, MetadataPath);
            }
        }

        private void Load()
        {
            var root = XDocument.Load(MetadataPath).Root;
            Name = (string)root.Attribute("name");
            nextId = (long)root.Attribute("nextId");
            foreach (var type in root.Elements("type"))
            {
                var attrs = type.Elements("attribute").Select(a => new AttrDef((string)a.Attribute("name"),
                    (DataType)Enum.Parse(typeof(DataType), (string)a.Attribute("type")), (bool)a.Attribute("repeating"),
                    (string)a.Attribute("label"), a.Elements("value").Select(v => v.Value).ToArray()));
                types[(string)type.Attribute("name")] = new TypeDef((string)type.Attribute("name"),
                    string.IsNullOrEmpty((string)type.Attribute("super")) ? null : (string)type.Attribute("super"), attrs);
            }
            foreach (var element in root.Elements("object"))
            {
                var o = new RepoObject { ContentFile = (string)element.Attribute("content") };
                foreach (var group in element.Elements("attr").GroupBy(a => (string)a.Attribute("name")))
                {
                    o.Set(group.Key, group.Where(a => a.Attribute("empty") == null).Select(a => a.Value).ToArray());
                }
                objects.Add(o);
            }
        }

        /// <summary>
        /// Directories become cabinets (top level) and folders, files become documents of the
        /// format their extension names (a format is made per extension). Owner is the first user,
        /// if any.
        /// </summary>
        private void ImportTree()
        {
            foreach (var dir in Directory.GetDirectories(Folder).Where(d => Path.GetFileName(d) != ContentFolder))
            {
                ImportDirectory(dir, null);
            }
        }

        private void ImportDirectory(string dir, RepoObject parent)
        {
            var folder = parent == null ? AddCabinet(Path.GetFileName(dir)) : AddFolder(FolderPath(parent) + "/" + Path.GetFileName(dir));
            foreach (var file in Directory.GetFiles(dir))
            {
                AddDocument(FolderPath(folder), Path.GetFileName(file), File.ReadAllBytes(file));
            }
            foreach (var sub in Directory.GetDirectories(dir))
            {
                ImportDirectory(sub, folder);
            }
        }
    }
}
