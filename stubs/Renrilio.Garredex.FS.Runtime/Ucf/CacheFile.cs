// Part of the Renrilio.Garredex.FS runtime stand-in: the client's cache file (garredex.ini), where
// the UCF agent notes the files it brings in: a get's as view files, a checkout's as working files
// (dropped again at checkin and cancelCheckout). Each object is a section of key=value lines:
//   [Garredex\Common\WorkingFiles]
//   [Garredex\Common\WorkingFiles\<object id>]
//   ObjName=...  Type=...  FileName=...  VStamp=...  DocbaseName=...  (User, UserName, Version)
// and the same under [Garredex\Common\ViewFiles]. The file is the one setting GARREDEX_INI names
// (environment variable, or appSettings key of the same name), else the client's default, made as
// 033's CacheDepot makes it: Garredex\garredex.ini in the user's profile (on Linux one file name
// holding a backslash); the connector's XMDS_Garredex_INI names the same file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Runtime.Ucf
{
    internal static class CacheFile
    {
        internal const string Setting = "GARREDEX_INI";
        private const string ViewFiles = @"Garredex\Common\ViewFiles";
        private const string WorkingFiles = @"Garredex\Common\WorkingFiles";
        private static readonly object sync = new object();

        public static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable(Setting) ?? ConfigurationManager.AppSettings[Setting]
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @"Garredex\garredex.ini");
            }
        }

        /// <summary>
        /// Notes the object's local file, replacing what the file held for the object in that
        /// section.
        /// </summary>
        public static void Record(DataObject dob, string file, bool working)
        {
            var lines = new List<string>
            {
                "ObjName=" + Value(dob, "object_name"), "Type=" + (dob.Type ?? Value(dob, "r_object_type")), "FileName=" + file,
                "VStamp=" + Value(dob, "i_vstamp"), "DocbaseName=" + dob.Identity?.RepositoryName, "Format=" + Value(dob, "a_content_type"),
                "Title=" + Value(dob, "title"), "Modified=" + Value(dob, "r_modify_date")
            };
            if (working)
            {
                lines.AddRange(new[] { "User=" + Value(dob, "r_lock_owner"), "UserName=" + Value(dob, "r_lock_owner"), "Version=" + Value(dob, "r_version_label") });
            }
            Update(working ? WorkingFiles : ViewFiles, dob.Identity?.GetValueAsString(), lines);
        }

        public static void RemoveWorking(IEnumerable<string> ids)
        {
            foreach (var id in ids)
            {
                Update(WorkingFiles, id, null);
            }
        }

        /// <summary>
        /// Drops the object's section (and the sections below it) and, given lines, puts a new
        /// one first in the section list.
        /// </summary>
        private static void Update(string section, string id, IList<string> lines)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            lock (sync)
            {
                var path = FilePath;
                var blocks = Read(path);
                var key = section + @"\" + id;
                blocks.RemoveAll(b => b.Key != null && (b.Key.Equals(key, StringComparison.OrdinalIgnoreCase)
                    || b.Key.StartsWith(key + @"\", StringComparison.OrdinalIgnoreCase)));
                if (lines == null && !File.Exists(path))
                {
                    return;
                }
                if (lines != null)
                {
                    var at = blocks.FindIndex(b => section.Equals(b.Key, StringComparison.OrdinalIgnoreCase));
                    if (at < 0)
                    {
                        blocks.Add(new KeyValuePair<string, List<string>>(section, new List<string>()));
                        at = blocks.Count - 1;
                    }
                    blocks.Insert(at + 1, new KeyValuePair<string, List<string>>(key, lines.ToList()));
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllLines(path, blocks.SelectMany(b => (b.Key == null ? new string[0] : new[] { "[" + b.Key + "]" }).Concat(b.Value)));
            }
        }

        /// <summary>
        /// The file's sections in order: the name between the brackets and the lines below it
        /// (lines before the first section under a null name).
        /// </summary>
        private static List<KeyValuePair<string, List<string>>> Read(string path)
        {
            var blocks = new List<KeyValuePair<string, List<string>>> { new KeyValuePair<string, List<string>>(null, new List<string>()) };
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                var text = line.Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    blocks.Add(new KeyValuePair<string, List<string>>(text.Substring(1, text.Length - 2), new List<string>()));
                }
                else
                {
                    blocks.Last().Value.Add(line);
                }
            }
            return blocks;
        }

        /// <summary>
        /// A repeating value's values joined with commas ("1.0,CURRENT").
        /// </summary>
        private static string Value(DataObject dob, string name)
        {
            var property = dob.Properties?.Get(name);
            var strings = property?.GetType().GetMethod("IterateValuesAsStrings");
            if (strings != null)
            {
                var values = new List<string>();
                for (var e = (IEnumerator)strings.Invoke(property, null); e.MoveNext();)
                {
                    values.Add(e.Current as string);
                }
                return string.Join(",", values);
            }
            return property?.GetValueAsString() ?? "";
        }
    }
}
