/*
 * For each link path seen for the first time, creates a FileItem flagged as beyond scope and gives
 * it a file name that is unique against the names already used. It then rewrites the link in an
 * XML attribute or a Markdown buffer to point at that name. A path seen before yields null, so
 * each outlier item is produced at most once per builder. The new link is relative to the owning
 * file when a base path is given; otherwise it comes from the link fixer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Transfer;

namespace DalveRo.SPO.Command.Transfer
{
    /// <summary>Holds and creates items that are referenced but beyond the boundaries of the current scope</summary>
    internal sealed class OutlierBuilder
    {
        private readonly string fCmsBase;
        private readonly ILinkFixer fLinkFixer;
        /// <summary>
        /// Names taken so far, seeded from the constructor and compared case-insensitively, so
        /// "A.txt" and "a.TXT" collide.
        /// </summary>
        private readonly HashSet<string> fUsedNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Maps each handled link path to its assigned CMS name; its keys decide whether a link
        /// path is new.
        /// </summary>
        private readonly IDictionary<string, string> fDone = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        public OutlierBuilder(string cmsBase, ILinkFixer linkFixer, IEnumerable<string> usedNames)
        {
            fCmsBase = cmsBase;
            fLinkFixer = linkFixer;
            fUsedNames.AddRange(usedNames);
        }

        public FileItem FixXmlLink(string basepath, XAttribute linkAtt, LinkData linkdata, string linkpath)
        {
            var (item, cmsName) = _CreateItem(linkpath);
            if (item == null)
            {
                return null;
            }
            var fixd = _FixLink(basepath, linkAtt, linkdata, linkpath, cmsName);
            // The item is recorded in fDone before the link is rewritten, so a null result here
            // still marks the path as handled.
            return fixd ? item : null;
        }

        public FileItem FixMarkdownLink(string basepath, StringBuilder content, LinkData linkdata, string linkpath)
        {
            var (item, cmsName) = _CreateItem(linkpath);
            if (item == null)
            {
                return null;
            }
            var fixd = _FixLink(basepath, content, linkdata, linkpath, cmsName);
            return fixd ? item : null;
        }

        private ValueTuple<FileItem, string> _CreateItem(string linkpath)
        {
            if (fDone.ContainsKey(linkpath))
            {
                return (null, null);
            }

            var cmsName = _CreateUniqueName(linkpath);

            var item = new FileItem();
            item.Id = linkpath.ToLowerInvariant();
            item.Path = linkpath;
            item.ContentPath = linkpath;
            item.ToRelativePath = cmsName;
            item.BeyondScope = true;
            fDone.Add(linkpath, cmsName);
            return (item, cmsName);
        }

        private string _CreateUniqueName(string linkpath)
        {
            var filename = Path.GetFileNameWithoutExtension(linkpath);
            var extension = Path.GetExtension(linkpath);
            var name = filename + extension;
            var i = 1;
            // Appends a counter starting at 2: if "doc.pdf" and "doc2.pdf" are taken, the name
            // becomes "doc3.pdf". The loop stops after trying "doc1000.pdf" and keeps that name
            // whether or not it is taken.
            while (fUsedNames.Contains(name) && (i < 1000))
            {
                name = filename + (++i) + extension;
            }
            fUsedNames.Add(name);
            return name;
        }

        private bool _FixLink(string basepath, XAttribute linkAtt, LinkData linkdata, string linkpath, string cmsName)
        {
            if (!cmsName.HasValue())
            {   //should never happen
                return false;
            }

            var result = (string)null;
            if (basepath.HasValue())
            {
                var itemPath = Path.Combine(basepath, cmsName);
                // The new link is the path from the owning file to cmsName placed directly under
                // basepath, in URL form.
                result = linkdata.OwnerPath.MakeRelativePath(itemPath).ToUrlString(false);
            }
            else
            {
                result = fLinkFixer.Patch(cmsName, fCmsBase);
            }
            // The attribute is rewritten only if the new link differs from the original path, and
            // the original fragment is reattached.
            if (!result.MatchPath(linkpath))
            {
                linkAtt.Value = result.AppendFragment(linkdata.Fragment);
                return true;
            }
            return false;
        }

        private bool _FixLink(string basepath, StringBuilder content, LinkData linkdata, string linkpath, string cmsName)
        {
            if (!cmsName.HasValue())
            {   //should never happen
                return false;
            }

            var result = (string)null;
            if (basepath.HasValue())
            {
                var itemPath = Path.Combine(basepath, cmsName);
                result = linkdata.OwnerPath.MakeRelativePath(itemPath).ToUrlString(false);
            }
            else
            {
                // Markdown links without a base path get an absolute URL, whereas XML links get
                // the link-value form from Patch.
                result = (fLinkFixer as ILinkUrlFixer).PatchAsAbsUrl(cmsName, fCmsBase);
            }

            if (!result.MatchPath(linkpath))
            {
                // Replaces only within the recorded position and length of the original link, so
                // other occurrences of the same text in the buffer stay unchanged.
                content.Replace(linkdata.OriginalValue, result, linkdata.Where, linkdata.OriginalLength);
                return true;
            }
            return false;
        }
    }
}
