/*
 * Reads an INI-style cache file line by line and fills an EditCache and a ViewCache from three
 * kinds of blocks: inline-descendant entries, working files and view files. Build calls Reset on
 * both caches, and then _Parse walks the file. When a line opens a per-object block, a dedicated
 * parser takes over the shared StreamReader and consumes that block's lines. It hands back the
 * first line it does not recognise, or null at end of file, and _Parse re-examines that line
 * instead of reading a new one, so a header that ends one block is not lost. Working-file and
 * view-file blocks can chain into a nested sub-block for the same object id: shared roots or
 * alternate paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Cache
{
    /// <summary>
    /// Set of <see cref="EditCache"/> and <see cref="ViewCache"/> loader.
    /// </summary>
    internal sealed class CacheBuilder
    {
        /// <summary>
        /// Ctor; with the given <paramref name="path"/> to the cache(garredex.ini).
        /// </summary>
        public CacheBuilder(string path)
        {
            // Only the path is stored here; the file is not opened until Build.
            fPath = path;
        }

        /// <summary>
        /// Build cache data to the given <paramref name="editCache"/>.
        /// </summary>
        public void Build(EditCache editCache, ViewCache viewCache)
        {
            // Reset is called on both caches before parsing. The block parsers write into the
            // instances it returns, which are kept in fields so every parser can reach them.
            fEditCache = editCache.Reset();
            fViewCache = viewCache.Reset();
            _Parse();
        }

        void _Parse()
        {
            // File.OpenText reads the file as UTF-8 text. A missing file throws
            // FileNotFoundException out of Build.
            using (StreamReader sr = File.OpenText(fPath)) {
                string s = sr.ReadLine();
                while (s != null) {
                    // Matching is by prefix, ignoring case. Section headers end in ']' while
                    // per-object lines continue with '\', so a header never matches its own line
                    // prefix. Lines matching nothing, such as blank lines or other sections, fall
                    // through to the read at the bottom.
                    if (_StartsWith(s, Sect_InlineDescendents))
                        fSection = Section.InlineDescendents;
                    else if (_StartsWith(s, Line_InlineDescendent)) {
                        _Assert(Section.InlineDescendents);
                        // The block parser has already read past this line. continue skips the
                        // ReadLine below so the returned line is dispatched again, and a null
                        // return ends the loop.
                        s = _Parse_Line_InlineDescendents(sr, s);
                        continue;
                    }
                    else if (_StartsWith(s, Sect_WorkingFiles))
                        fSection = Section.WorkingFiles;
                    else if (_StartsWith(s, Line_WorkingFile)) {
                        _Assert(Section.WorkingFiles);
                        // Lines under a working file's SharedByDocument sub-section also begin
                        // with Line_WorkingFile, so the working-file parser consumes them itself;
                        // otherwise they would land here as new working files.
                        s = _Parse_Line_WorkingFile(sr, s);
                        continue;
                    }
                    else if (_StartsWith(s, Sect_ViewFiles))
                        fSection = Section.ViewFiles;
                    else if (_StartsWith(s, Line_ViewFile)) {
                        _Assert(Section.ViewFiles);
                        s = _Parse_Line_ViewFile(sr, s);
                        continue;
                    }
                    // Reached only for section headers and unrecognised lines; block lines never
                    // fall through to this read.
                    s = sr.ReadLine();
                }
            }
        }

        /// <summary>
        /// Takes the object id from the header, then registers each following RootID= line through
        /// AddInlineDescendents(rootId, docId). The first line that is not a RootID= line ends the
        /// block and is returned.
        /// </summary>
        string _Parse_Line_InlineDescendents(StreamReader sr, string s)
        {
            // The 35-character prefix is followed by exactly ObjectIdLength characters. If fewer
            // than 16 characters follow, Substring throws ArgumentOutOfRangeException.
            string docId = _Substring(s, Line_InlineDescendent, ObjectIdLength);
            string t = string.Empty;
            while ((t = sr.ReadLine()) != null) {
                if (_StartsWith(t, RootID)) {
                    string riId = _Substring(t, RootID, ObjectIdLength);
                    fEditCache.AddInlineDescendents(riId, docId);
                }
                else
                    return t;
            }
            // null tells _Parse that the file ended inside this block.
            return null;
        }

        /// <summary>
        /// Fills an EditCacheLine from the Name=value lines that follow, in any order; a repeated
        /// attribute overwrites the earlier value. The first other line ends the block and is
        /// returned, except this object's own SharedByDocument header, which hands over to
        /// _Parse_Line_SharedByDocument.
        /// </summary>
        string _Parse_Line_WorkingFile(StreamReader sr, string s)
        {
            string docId = _Substring(s, Line_WorkingFile, ObjectIdLength);
            // share is the exact sub-section header for this document; for example, docId X gives
            // '[Garredex\Common\WorkingFiles\X\SharedByDocument]'.
            string share = string.Format(Sect_SharedByDocument, docId);
            EditCacheLine cacheLine = new EditCacheLine() { ObjId = docId };
            // The line is added to the cache before its attributes are read, so the cache holds it
            // even if the file ends right after the header.
            fEditCache.Add(cacheLine);

            string t = string.Empty;
            while ((t = sr.ReadLine()) != null) {
                // No attribute prefix is a prefix of another; for example, 'User=' does not match
                // 'UserName=' because of the '='. So the order of these tests does not change the
                // result.
                if (_StartsWith(t, Attr_ObjName))
                    cacheLine.ObjName = _Substring(t, Attr_ObjName);
                else if (_StartsWith(t, Attr_Type))
                    cacheLine.Type = _Substring(t, Attr_Type);
                else if (_StartsWith(t, Attr_FileName))
                    cacheLine.FileName = _Substring(t, Attr_FileName);
                else if (_StartsWith(t, Attr_VStamp))
                    cacheLine.VStamp = _Substring(t, Attr_VStamp).ToInt(0);
                else if (_StartsWith(t, Attr_FolderPath))
                    cacheLine.FolderPath = _Substring(t, Attr_FolderPath);
                else if (_StartsWith(t, Attr_DocbaseId))
                    cacheLine.DocbaseId = _Substring(t, Attr_DocbaseId);
                else if (_StartsWith(t, Attr_DocbaseName))
                    cacheLine.DocbaseName = _Substring(t, Attr_DocbaseName);
                else if (_StartsWith(t, Attr_DocbrokerName))
                    cacheLine.DocbrokerName = _Substring(t, Attr_DocbrokerName);
                else if (_StartsWith(t, Attr_DomainName))
                    cacheLine.DomainName = _Substring(t, Attr_DomainName);
                else if (_StartsWith(t, Attr_User))
                    cacheLine.User = _Substring(t, Attr_User);
                else if (_StartsWith(t, Attr_Format))
                    cacheLine.Format = _Substring(t, Attr_Format);
                else if (_StartsWith(t, Attr_FormatDescription))
                    cacheLine.FormatDescription = _Substring(t, Attr_FormatDescription);
                else if (_StartsWith(t, Attr_Title))
                    cacheLine.Title = _Substring(t, Attr_Title);
                else if (_StartsWith(t, Attr_CreatedAsLocalCopy))
                    cacheLine.CreatedAsLocalCopy = _Substring(t, Attr_CreatedAsLocalCopy).ToBoolean();
                else if (_StartsWith(t, Attr_KeepLocalFile))
                    cacheLine.KeepLocalFile = _Substring(t, Attr_KeepLocalFile).ToBoolean();
                else if (_StartsWith(t, Attr_Modified))
                    cacheLine.Modified = _Substring(t, Attr_Modified);
                else if (_StartsWith(t, Attr_UserName))
                    cacheLine.UserName = _Substring(t, Attr_UserName);
                else if (_StartsWith(t, Attr_Version))
                    cacheLine.Version = _Substring(t, Attr_Version);
                else if (_StartsWith(t, share))
                    return _Parse_Line_SharedByDocument(sr, t, docId, cacheLine);
                else
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Collects the root ids listed under one working file's SharedByDocument sub-section into
        /// cacheLine.RootIds. The list is created only when the first entry appears, so a working
        /// file with no entries keeps RootIds null. The header in s was already matched and is not
        /// examined again.
        /// </summary>
        string _Parse_Line_SharedByDocument(StreamReader sr, string s, string objId, EditCacheLine cacheLine)
        {
            string share = string.Format(Line_SharedByDocument, objId);
            string t = string.Empty;
            while ((t = sr.ReadLine()) != null) {
                if (_StartsWith(t, share)) {
                    // The 16-character root id directly follows the per-document prefix built
                    // above.
                    string rootId = _Substring(t, share, ObjectIdLength);
                    if (cacheLine.RootIds == null)
                        cacheLine.RootIds = new List<string>();
                    cacheLine.RootIds.Add(rootId);
                }
                else
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Works like the working-file parser but fills a ViewCacheLine, and it may take the line
        /// back out of fViewCache while parsing. This happens when FileName is empty, or when
        /// IsCandidate is false after DocbaseName is read. A removed line is still filled by the
        /// remaining attribute lines of its block.
        /// </summary>
        string _Parse_Line_ViewFile(StreamReader sr, string s)
        {
            string docId = _Substring(s, Line_ViewFile, ObjectIdLength);
            // altp is this object's Alternate FilePaths header, built from the same docId.
            string altp = string.Format(Sect_AltFiles, docId);
            ViewCacheLine cacheLine = new ViewCacheLine() { ObjId = docId };
            fViewCache.Add(cacheLine);

            string t = string.Empty;
            while ((t = sr.ReadLine()) != null) {
                if (_StartsWith(t, Attr_ObjName))
                    cacheLine.ObjName = _Substring(t, Attr_ObjName);
                else if (_StartsWith(t, Attr_Type))
                    cacheLine.Type = _Substring(t, Attr_Type);
                else if (_StartsWith(t, Attr_FileName)) {
                    cacheLine.FileName = _Substring(t, Attr_FileName);
                    if (!cacheLine.FileName.HasValue())
                        fViewCache.Remove(cacheLine);
                }
                else if (_StartsWith(t, Attr_VStamp))
                    cacheLine.VStamp = _Substring(t, Attr_VStamp).ToInt(0);
                else if (_StartsWith(t, Attr_FolderPath))
                    cacheLine.FolderPath = _Substring(t, Attr_FolderPath);
                else if (_StartsWith(t, Attr_DocbaseId))
                    cacheLine.DocbaseId = _Substring(t, Attr_DocbaseId);
                else if (_StartsWith(t, Attr_DocbaseName)) {
                    cacheLine.DocbaseName = _Substring(t, Attr_DocbaseName);
                    // IsCandidate is evaluated at the moment DocbaseName is read, so only
                    // attributes that appear earlier in the block can affect it.
                    if (!cacheLine.IsCandidate)
                        fViewCache.Remove(cacheLine);
                }
                else if (_StartsWith(t, Attr_DocbrokerName))
                    cacheLine.DocbrokerName = _Substring(t, Attr_DocbrokerName);
                else if (_StartsWith(t, Attr_DomainName))
                    cacheLine.DomainName = _Substring(t, Attr_DomainName);
                else if (_StartsWith(t, Attr_User))
                    cacheLine.User = _Substring(t, Attr_User);
                else if (_StartsWith(t, Attr_Format))
                    cacheLine.Format = _Substring(t, Attr_Format);
                else if (_StartsWith(t, Attr_FormatDescription))
                    cacheLine.FormatDescription = _Substring(t, Attr_FormatDescription);
                else if (_StartsWith(t, Attr_Title))
                    cacheLine.Title = _Substring(t, Attr_Title);
                else if (_StartsWith(t, Attr_Modified))
                    cacheLine.Modified = _Substring(t, Attr_Modified);
                else if (_StartsWith(t, Attr_Checksum))
                    cacheLine.Checksum = _Substring(t, Attr_Checksum).ToLong(0);
                else if (_StartsWith(t, Attr_ContentIdentifier))
                    cacheLine.ContentIdentifier = _Substring(t, Attr_ContentIdentifier);
                else if (_StartsWith(t, altp))
                    return _Parse_Line_AltFiles(sr, t, cacheLine);
                else
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Reads only the one line after the Alternate FilePaths header, and its pieces split on
        /// '&lt;' become AltFilePaths. With two or more pieces, the first is cut to start one
        /// character before its first ':'. For example, 'P=C:\a' gives IndexOf(':') = 3, idx = 2,
        /// and 'C:\a'. A single piece is stored uncut.
        /// </summary>
        string _Parse_Line_AltFiles(StreamReader sr, string s, ViewCacheLine cacheLine)
        {
            string[] parts = sr.ReadLine().SplitWith('<');
            if (parts.Length > 1) {
                string s0 = parts[0];
                int idx = s0.IndexOf(":") - 1;
                if (idx > 0)
                    parts[0] = s0.Substring(idx);
            }
            cacheLine.AltFilePaths = parts;
            // The next line is returned unexamined so _Parse dispatches it.
            return sr.ReadLine();
        }

        bool _StartsWith(string s, string t)
        {
            // Ordinal, case-insensitive comparison, so 'objname=' matches Attr_ObjName too.
            return s.StartsWith(t, StringComparison.OrdinalIgnoreCase);
        }

        void _Assert(Section section)
        {
        }

        /// <summary>
        /// With len 0, returns the whole remainder after the prefix, trimmed; otherwise returns
        /// exactly len characters after it, trimmed. For example, _Substring("Type= doc ", "Type=")
        /// gives "doc".
        /// </summary>
        string _Substring(string s, string from, int len = 0)
        {
            if (len == 0)
                return s.Substring(from.Length).Trim();
            return s.Substring(from.Length, len).Trim();
        }


        /// <summary>
        /// Cache file path.
        /// </summary>
        string fPath;

        /// <summary>
        /// Contoller of updating <see cref="EditCache"/>.
        /// </summary>
        EditCache fEditCache;

        /// <summary>
        /// Contoller of updating <see cref="ViewCache"/>.
        /// </summary>
        ViewCache fViewCache;

        /// <summary>
        /// Current section in parsing.
        /// </summary>
        Section fSection;


        #region of Inner Class

        /// <summary>
        /// Records which section header _Parse saw last.
        /// </summary>
        enum Section
        {
            None,
            InlineDescendents,
            WorkingFiles,
            ViewFiles
        }

        const string Sect_InlineDescendents = @"[Garredex\Common\InlineDescendents]";

        const string Line_InlineDescendent = @"[Garredex\Common\InlineDescendents\";

        const string RootID = "RootID=";

        const string Sect_WorkingFiles = @"[Garredex\Common\WorkingFiles]";

        const string Line_WorkingFile = @"[Garredex\Common\WorkingFiles\";

        const string Sect_SharedByDocument = @"[Garredex\Common\WorkingFiles\{0}\SharedByDocument]";

        const string Line_SharedByDocument = @"[Garredex\Common\WorkingFiles\{0}\SharedByDocument\";

        const string Sect_ViewFiles = @"[Garredex\Common\ViewFiles]";

        const string Line_ViewFile = @"[Garredex\Common\ViewFiles\";

        const string Sect_AltFiles = @"[Garredex\Common\ViewFiles\{0}\Alternate FilePaths]";

        // Using on both Working and View files
        const string Attr_ObjName = "ObjName=";

        const string Attr_Type = "Type=";

        const string Attr_FileName = "FileName=";

        const string Attr_VStamp = "VStamp=";

        const string Attr_FolderPath = "FolderPath=";

        const string Attr_DocbaseId = "DocbaseId=";

        const string Attr_DocbaseName = "DocbaseName=";

        const string Attr_DocbrokerName = "DocbrokerName=";

        const string Attr_DomainName = "DomainName=";

        const string Attr_User = "User=";

        const string Attr_Format = "Format=";

        const string Attr_FormatDescription = "FormatDescription=";

        const string Attr_Title = "Title=";

        // Using only working files
        const string Attr_CreatedAsLocalCopy = "CreatedAsLocalCopy=";

        const string Attr_KeepLocalFile = "KeepLocalFile=";

        const string Attr_Modified = "Modified=";

        const string Attr_UserName = "UserName=";

        const string Attr_Version = "Version=";

        // Using only view files
        const string Attr_Checksum = "Checksum=";

        const string Attr_ContentIdentifier = "ContentIdentifier=";

        /// <summary>
        /// Every object id read from a block header, a SharedByDocument line or a RootID line is
        /// cut to this many characters.
        /// </summary>
        const int ObjectIdLength = 16;

        #endregion
    }
}
