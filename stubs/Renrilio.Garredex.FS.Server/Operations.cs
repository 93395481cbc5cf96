// Part of the document-server stand-in: the repository's write operations as the services call
// them (check-out, check-in with versions and labels, create, copy, move, update, delete).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Server
{
    public sealed partial class Repository
    {
        public RepoObject Checkout(RepoObject doc, string user)
        {
            lock (sync)
            {
                if (IsFolder(doc))
                {
                    throw new RepositoryException("DM_SYSOBJECT_E_CANT_CHECKOUT_FOLDER: " + doc.Name + " is a folder");
                }
                CheckNotLockedByOther(doc, user);
                if (doc.Get("r_lock_owner") == user)
                {
                    return doc;
                }
                doc.Set("r_lock_owner", user).Set("r_lock_date", Now()).Set("r_lock_machine", Environment.MachineName);
                Touch(doc, user);
                Save();
                return doc;
            }
        }

        public void CancelCheckout(RepoObject doc, string user)
        {
            lock (sync)
            {
                CheckLockedBy(doc, user);
                Unlock(doc);
                doc.Set("i_vstamp", (int.Parse(doc.Get("i_vstamp") ?? "0", CultureInfo.InvariantCulture) + 1).ToString(CultureInfo.InvariantCulture));
                Save();
            }
        }

        /// <summary>
        /// SAME_VERSION replaces the checked-out version in place; the other strategies add a new
        /// version (next major, else next minor) that takes the CURRENT label if makeCurrent.
        /// Symbolic labels move to the new version. Without new content the old one is kept.
        /// </summary>
        public RepoObject Checkin(RepoObject doc, string user, byte[] content, string format, IDictionary<string, IList<string>> props,
            VersionStrategy strategy, bool retainLock, IEnumerable<string> labels, bool makeCurrent)
        {
            lock (sync)
            {
                CheckLockedBy(doc, user);
                var symbolic = (labels ?? new string[0]).Where(l => !string.IsNullOrWhiteSpace(l) && !IsVersionNumber(l)).Distinct().ToList();
                makeCurrent |= symbolic.Remove(Current);
                RepoObject result;
                if (strategy == VersionStrategy.SAME_VERSION)
                {
                    result = doc;
                    result.Set("r_version_label", doc.GetAll("r_version_label").Concat(symbolic).Distinct().ToArray());
                }
                else
                {
                    result = doc.Clone();
                    objects.Add(result);
                    result.Set("r_object_id", NewId(doc.Type)).Set("i_antecedent_id", doc.Id).Set("r_creation_date", Now())
                          .Set("r_creator_name", user).Set("i_vstamp", "0");
                    var number = NextVersion(doc, strategy);
                    result.Set("r_version_label", new[] { number }.Concat(makeCurrent ? new[] { Current } : new string[0]).Concat(symbolic).ToArray());
                    if (makeCurrent)
                    {
                        RemoveLabel(doc.Get("i_chronicle_id"), Current, result);
                    }
                    if (content == null && doc.ContentFile != null)
                    {
                        WriteContent(result, ReadContent(doc), doc.Get("a_content_type"));
                    }
                    Unlock(doc);
                }
                foreach (var label in symbolic)
                {
                    RemoveLabel(doc.Get("i_chronicle_id"), label, result);
                }
                if (content != null)
                {
                    WriteContent(result, content, string.IsNullOrEmpty(format) ? doc.Get("a_content_type") : format);
                }
                SetProperties(result, props);
                if (!retainLock)
                {
                    Unlock(result);
                }
                Touch(result, user);
                Save();
                return result;
            }
        }

        /// <summary>
        /// A new object in the given folders (none for a cabinet), with content if given.
        /// </summary>
        public RepoObject Create(string type, string user, IDictionary<string, IList<string>> props, IList<RepoObject> parents,
            byte[] content, string format, bool checkout, IEnumerable<string> labels)
        {
            lock (sync)
            {
                var name = props != null && props.TryGetValue("object_name", out var names) ? names.FirstOrDefault() : null;
                if (string.IsNullOrEmpty(name))
                {
                    throw new RepositoryException("DM_SYSOBJECT_E_NO_NAME: a new object needs an object_name");
                }
                if (!IsA(type, "dm_cabinet") && parents.Count == 0)
                {
                    throw new RepositoryException("DM_SYSOBJECT_E_NO_FOLDER: " + name + " must be linked to a folder");
                }
                CheckFolderName(type, name, parents.FirstOrDefault());
                var o = NewSysObject(type, name, user, parents.FirstOrDefault());
                o.Set("i_folder_id", parents.Select(p => p.Id).ToArray());
                SetProperties(o, props);
                if (content != null)
                {
                    var declared = o.Get("a_content_type");
                    WriteContent(o, content, !string.IsNullOrEmpty(format) ? format : !string.IsNullOrEmpty(declared) ? declared : FormatFor(name));
                }
                o.Set("r_version_label", o.GetAll("r_version_label").Concat(labels ?? new string[0]).Distinct().ToArray());
                if (checkout)
                {
                    o.Set("r_lock_owner", user).Set("r_lock_date", Now()).Set("r_lock_machine", Environment.MachineName);
                }
                Save();
                return o;
            }
        }

        /// <summary>
        /// Copies an object into a folder as a new object (version 1.0); a folder is copied with
        /// its contents when deep. props override the copy's attributes.
        /// </summary>
        public RepoObject Copy(RepoObject source, RepoObject target, string user, IDictionary<string, IList<string>> props, bool deep)
        {
            lock (sync)
            {
                var name = props != null && props.TryGetValue("object_name", out var names) ? names.FirstOrDefault() : source.Name;
                CheckFolderName(source.Type, name, target);
                var copy = source.Clone();
                objects.Add(copy);
                string now = Now();
                copy.Set("r_object_id", NewId(source.Type)).Set("i_folder_id", target.Id).Set("i_cabinet_id", target.Get("i_cabinet_id")).Set("r_version_label", "1.0", Current)
                    .Set("owner_name", user).Set("r_creator_name", user).Set("r_creation_date", now).Set("i_vstamp", "0")
                    .Set("i_antecedent_id", new string[0]).Set("object_name", name);
                copy.Set("i_chronicle_id", copy.Id);
                copy.ContentFile = null;
                Unlock(copy);
                if (source.ContentFile != null)
                {
                    WriteContent(copy, ReadContent(source), source.Get("a_content_type"));
                }
                SetProperties(copy, props);
                if (IsFolder(source))
                {
                    copy.Set("r_folder_path", FolderPath(target) + "/" + copy.Name);
                    if (deep)
                    {
                        foreach (var child in Children(source.Id))
                        {
                            Copy(child, copy, user, null, true);
                        }
                    }
                }
                Touch(copy, user);
                Save();
                return copy;
            }
        }

        /// <summary>
        /// Relinks an object (all versions of a document) from one folder to another.
        /// </summary>
        public RepoObject Move(RepoObject o, RepoObject from, RepoObject to, string user)
        {
            lock (sync)
            {
                CheckNotLockedByOther(o, user);
                if (IsFolder(o))
                {
                    CheckFolderName(o.Type, o.Name, to);
                }
                foreach (var version in IsFolder(o) ? new[] { o } : Versions(o.Get("i_chronicle_id")))
                {
                    var links = version.GetAll("i_folder_id").ToList();
                    if (from == null || !links.Remove(from.Id))
                    {
                        links.Clear();
                    }
                    links.Add(to.Id);
                    version.Set("i_folder_id", links.Distinct().ToArray()).Set("i_cabinet_id", to.Get("i_cabinet_id"));
                }
                if (IsFolder(o))
                {
                    Repath(o, FolderPath(to) + "/" + o.Name);
                }
                Touch(o, user);
                Save();
                return o;
            }
        }

        public RepoObject Update(RepoObject o, string user, IDictionary<string, IList<string>> props)
        {
            lock (sync)
            {
                CheckNotLockedByOther(o, user);
                var name = props != null && props.TryGetValue("object_name", out var names) ? names.FirstOrDefault() : null;
                if (name != null && name != o.Name && IsFolder(o))
                {
                    var parent = ById(o.GetAll("i_folder_id").FirstOrDefault());
                    CheckFolderName(o.Type, name, parent);
                    Repath(o, (parent == null ? "" : FolderPath(parent)) + "/" + name);
                }
                SetProperties(o, props);
                Touch(o, user);
                Save();
                return o;
            }
        }

        /// <summary>
        /// Deletes a version, or every version; a folder only when empty unless deep.
        /// </summary>
        public void Delete(RepoObject o, string user, bool allVersions, bool deep)
        {
            lock (sync)
            {
                CheckNotLockedByOther(o, user);
                if (IsFolder(o))
                {
                    var children = Children(o.Id).ToList();
                    if (children.Count > 0 && !deep)
                    {
                        throw new RepositoryException("DM_FOLDER_E_DESTROY_NON_EMPTY: folder " + FolderPath(o) + " is not empty");
                    }
                    children.ForEach(child => Delete(child, user, true, true));
                    Remove(o);
                }
                else if (allVersions)
                {
                    Versions(o.Get("i_chronicle_id")).ToList().ForEach(Remove);
                }
                else
                {
                    Remove(o);
                    var latest = Versions(o.Get("i_chronicle_id")).LastOrDefault();
                    if (o.HasLabel(Current) && latest != null)
                    {
                        latest.Set("r_version_label", latest.GetAll("r_version_label").Concat(new[] { Current }).ToArray());
                    }
                }
                Save();
            }
        }

        /// <summary>
        /// Sets attributes the object's type has; a name it lacks is refused.
        /// </summary>
        internal void SetProperties(RepoObject o, IDictionary<string, IList<string>> props)
        {
            foreach (var pair in props ?? new Dictionary<string, IList<string>>())
            {
                if (Attribute(o.Type, pair.Key) == null)
                {
                    throw new RepositoryException("DM_API_E_BADATTRNAME: type " + o.Type + " has no attribute " + pair.Key);
                }
                o.Set(pair.Key, pair.Value.ToArray());
            }
        }

        private void Remove(RepoObject o)
        {
            objects.Remove(o);
            if (o.ContentFile != null && !objects.Any(other => other.ContentFile == o.ContentFile))
            {
                File.Delete(Path.Combine(Folder, o.ContentFile));
            }
        }

        private void Repath(RepoObject folder, string path)
        {
            var old = FolderPath(folder);
            foreach (var f in objects.Where(f => IsFolder(f)))
            {
                var p = FolderPath(f);
                if (p == old || p.StartsWith(old + "/", StringComparison.Ordinal))
                {
                    f.Set("r_folder_path", path + p.Substring(old.Length));
                }
            }
        }

        private void CheckFolderName(string type, string name, RepoObject parent)
        {
            var path = (parent == null ? "" : FolderPath(parent)) + "/" + name;
            if (IsA(type, "dm_folder") && objects.Any(f => IsFolder(f) && FolderPath(f) == path))
            {
                throw new RepositoryException("DM_FOLDER_E_PATH_EXISTS: " + path + " already exists");
            }
        }

        private void CheckNotLockedByOther(RepoObject o, string user)
        {
            var owner = o.Get("r_lock_owner");
            if (!string.IsNullOrEmpty(owner) && owner != user)
            {
                throw new RepositoryException("DM_SYSOBJECT_E_LOCKED: " + o.Name + " is checked out by " + owner);
            }
        }

        private void CheckLockedBy(RepoObject o, string user)
        {
            CheckNotLockedByOther(o, user);
            if (string.IsNullOrEmpty(o.Get("r_lock_owner")))
            {
                throw new RepositoryException("DM_SYSOBJECT_E_NOT_LOCKED: " + o.Name + " is not checked out");
            }
        }

        private static void Unlock(RepoObject o)
        {
            o.Set("r_lock_owner", "").Set("r_lock_date", new string[0]).Set("r_lock_machine", "");
        }

        private void RemoveLabel(string chronicleId, string label, RepoObject except)
        {
            foreach (var version in Versions(chronicleId).Where(v => v != except))
            {
                version.Set("r_version_label", version.GetAll("r_version_label").Where(l => l != label).ToArray());
            }
        }

        private static bool IsVersionNumber(string label)
        {
            return label.Length > 0 && char.IsDigit(label[0]);
        }

        private string NextVersion(RepoObject doc, VersionStrategy strategy)
        {
            var numbers = Versions(doc.Get("i_chronicle_id")).Select(v => v.GetAll("r_version_label").FirstOrDefault(IsVersionNumber))
                .Where(n => n != null).Select(n => n.Split('.').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray()).ToList();
            if (strategy == VersionStrategy.NEXT_MAJOR)
            {
                return (numbers.Max(n => n[0]) + 1) + ".0";
            }
            var own = doc.GetAll("r_version_label").First(IsVersionNumber).Split('.');
            return own[0] + "." + (int.Parse(own[1], CultureInfo.InvariantCulture) + 1);
        }
    }
}
