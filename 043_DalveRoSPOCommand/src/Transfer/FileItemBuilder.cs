/*
 * Walks outward from an entry file through local links in XML and Markdown files, rewrites those
 * links for the target site, and collects the files and folders that result. Build handles the
 * given file, then drains a queue of linked files, with a done list making sure each path is
 * handled once. _FixLinks records the file's folder and sends fixable files to the XML or Markdown
 * path. Both paths resolve each link against the file's folder, pass links outside the base path
 * to the outlier builder, patch the rest, queue the target, then save changed content to a
 * separate path and record a FileItem. CanFix and Nls are read during processing, so they need to
 * be set before Build. Base-path and link-resolution failures go into Errors and are also sent to
 * the report callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using DalveRo.SPO.App.Import;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Transfer;

namespace DalveRo.SPO.Command.Transfer {

  /// <summary>
  /// Holds the traversal state across Build calls, so one instance can gather items for several
  /// entry files without handling any file twice.
  /// </summary>
  internal sealed class FileItemBuilder: IPurgeable {
    public FileItemBuilder(Action<Object> report, ImportScheme scheme, IEnumerable<String> basePaths
        , IEnumerable<String> rootFolderPaths, String cmsBase, ILinkFixer linkFixer, OutlierBuilder outlierBuilder) {
      fReport      = report;
      fBasePaths   = basePaths;
      fScheme      = scheme;
      fCmsBase     = cmsBase;
      fLinkFixer   = linkFixer;
      fOutlierBuilder = outlierBuilder;

      fRootFolderPaths = rootFolderPaths;
      // Sorting in descending order puts a nested root ahead of its parent, so the prefix search
      // picks the deepest match; with roots "docs" and "docs/api", a file "docs/api/x.md" rebases
      // on "docs/api".
      fRebaseBasePaths = basePaths.Concat(rootFolderPaths).OrderByDescending(p => p).ToArray();
    } //FileItemBuilder

    public void Purge() {
      this.Nullify();
    } //Purge

    public Boolean CanFix { get; set; }

    /// <summary>
    /// An entry file already reached through an earlier file's links is skipped.
    /// </summary>
    public void Build(String filepath) {
      if (fDone.ContainsPath(filepath)) {
        return;
      }

      this._FixLinks(filepath);
      // Each _FixLinks call may enqueue more linked files, so the loop runs until no reachable
      // file is left unhandled.
      while (!fTodo.IsEmpty()) {
        this._FixLinks(fTodo.Dequeue());
      }
    } //Build

    public IEnumerable<PathItem> FolderItems => fFolderItems;

    public IEnumerable<FileItem> FileItems  => fFileItems.Release();
    public IEnumerable<Error>    Errors     => fErrors.Release();

    private void _FixLinks(String filepath) {
      // Marking the file done first keeps links back to it, including cycles, from queueing it
      // again.
      fDone.Add(filepath);

      var dirpath  = filepath.ParentPath();
      var basepath = this._BasePath(filepath);
      var rebasep  = this._RebaseBasePath(filepath);

      this._CollectFolderItem(dirpath, basepath);

      // A file that is not to be fixed is recorded with its original content and its links are not
      // followed.
      if (!this.CanFix || !fScheme.ShouldFixLinks(filepath)) {
        this._CollectFileItem(filepath);
        return;
      }

      // With no matching base path the file gets no FileItem; _BasePath has already logged the
      // error.
      if (!basepath.HasValue()) {
        return;
      }

      // XML files take the rebase root in relative mode and the base path otherwise, while
      // Markdown files take the base path only in URL mode.
      if (fScheme.IsXml(filepath)) {
        if (fScheme.IsRelativeMode) {
          this._FixXmlLinks(filepath, dirpath, rebasep);
        } else {
          this._FixXmlLinks(filepath, dirpath, basepath);
        }

      } else if (ImportScheme.IsMarkdown(filepath)) {
        if (fScheme.IsUrlMode) { 
          this._FixMarkdownLinks(filepath, dirpath, basepath);
        } else {
          this._FixMarkdownLinks(filepath, dirpath, rebasep);
        }
      }
    } //_FixLinks

    /// <summary>
    /// Searches the base paths in the order given, not the sorted rebase order, and logs an error
    /// when none is a prefix of the file.
    /// </summary>
    private String _BasePath(String filepath) {
      var result = fBasePaths.FirstOrDefault(p => filepath.HasPathPrefix(p));
      if (!result.HasValue()) {
        var error = String.Format(Nls.BaseNotFound, filepath);
        fErrors.Add(filepath, error);
        fReport(error);
      }
      return result;
    } //_BasePath

    private String _RebaseBasePath(String filepath)
      => fRebaseBasePaths.FirstOrDefault(p => filepath.HasPathPrefix(p));
    //_RebaseBasePath

    private void _CollectFolderItem(String dirpath, String basepath) {
      // A folder with an empty relative path is not recorded.
      var item = new PathItem(dirpath, basepath);
      if (!item.RelativePath.HasValue()) {
        return;
      }

      // Equal folders are recorded once, found by a linear scan using PathItem.Equals.
      var match = fFolderItems.FirstOrDefault(fi => fi.Equals(item));
      if (match == null) {
        fFolderItems.Add(item);
      }
    } //_CollectFolderItem

    /// <summary>
    /// contentPath names a rewritten copy; when it is null the FileItem points at the original
    /// file.
    /// </summary>
    private void _CollectFileItem(String filepath, String contentPath = null) {
      fReport(String.Format(Nls.FileProcessed, filepath));

      var  basepath = this._BasePath(filepath);
      if (!basepath.HasValue()) {
        return;
      }

      var  relPath  = basepath.MakeRelativePath(filepath);
      fFileItems.Add(new FileItem() {
        Id             = filepath.ToLowerInvariant()
      , Path           = filepath
      , ContentPath    = contentPath ?? filepath
      , ToRelativePath = relPath.AsUrl().EnsureNoAnyStartSlash()
      });
    } //_CollectFileItem

    /// <summary>
    /// Queues a linked file unless it is the linking file itself, is already waiting, or is already
    /// done.
    /// </summary>
    private void _CollectTodoItem(String filepath, String linkpath) {
      if (!filepath.MatchPath(linkpath)
          && !fTodo.ContainsPath(linkpath) 
          && !fDone.ContainsPath(linkpath)) {
        fTodo.Enqueue(linkpath);
      }
    } //_CollectTodoItem

    private void _FixXmlLinks(String filepath, String dirpath, String basepath) {
      var doc = this._LoadXml(filepath);
      if (doc == null) {
        return;
      }

      var attNames = fScheme.XmlLinkAttNames;
      var links    = fScheme.FindXmlLinkElements(doc);

      var contentModified = false;
      foreach (var link in links) {
        // The call comes before the || so that every link element is processed; with the flag
        // first, short-circuiting would skip all links after the first change.
        contentModified = this._FixXmlLink(filepath, dirpath, basepath, link, attNames) || contentModified;
      }

      var contentPath = this._SaveContent(filepath, doc, contentModified);
      this._CollectFileItem(filepath, contentPath);
    } //_FixXmlLinks

    /// <summary>
    /// Only malformed XML is caught; the file is then logged and left without a FileItem.
    /// </summary>
    private XDocument _LoadXml(String filepath) {
      try {
        return XDocument.Load(filepath);

      } catch (System.Xml.XmlException e) {
        fErrors.Add(filepath, e);
        fReport(e);
        return null;
      }
    } //_LoadXml

    private Boolean _FixXmlLink(String filepath, String dirpath, String basepath
        , XElement link, IEnumerable<String> attNames) {
      var result = false;
      // An exception for one attribute is reported and the loop goes on with the next attribute
      // name.
      foreach (var attName in attNames) {
        try {
          var linkdata = this._CreateLinkData(link, attName, filepath);
          if (linkdata == null) {
            continue;
          }

          var linkpath = this._Resolve(filepath, dirpath, linkdata.UnescapedLink);
          if (!linkpath.HasValue()) {
            continue;
          }
          var linkAtt = link.Attribute(attName);

          if (this._IsOutlier(basepath, linkpath)) {
            // In relative mode the outlier builder gets the file's own base path; in other modes
            // it gets null.
            var relativeBasepath = fScheme.IsRelativeMode ? this._BasePath(filepath) : null;
            result = this._HandleOutlier(relativeBasepath, linkAtt, linkdata, linkpath) || result;
            continue;
          }

          if (fScheme.IsRelativeMode) {
            // In relative mode only links that were written as absolute paths are rewritten,
            // relative to the root that contains the link; links already relative keep their text
            // but their targets are still queued.
            if (linkdata.OriginalAbsPath) {
              var rebasePath = this._RebaseBasePath(linkdata.Link);
              result = this._FixLinkAtt(rebasePath, linkAtt, linkdata, linkpath) || result;
            }

          } else {
            result = this._FixLinkAtt(basepath, linkAtt, linkdata, linkpath) || result;
          }
          this._CollectTodoItem(filepath, linkpath);

        } catch (Exception e) {
          this.fReport(e);
        }
      }

      return result;
    } //_FixXmlLink

    private LinkData _CreateLinkData(XElement link, String attName, String ownerPath) {
      var linkdata = new LinkData(link, attName, ownerPath);
      if (!_CheckLinkValue(linkdata.Link)) {
        return null;
      }
      return linkdata;
    } //_CreateLinkData

    /// <summary>
    /// Accepts only non-empty local paths; a value starting with "/" is treated as root-relative
    /// and left alone.
    /// </summary>
    private static Boolean _CheckLinkValue(String value) {
      if (!value.HasValue()) {
        return false;
      }

      if (!value.IsLocalPath()) {
        return false;
      }

      if (value.StartsWith("/")) {	//	root relative path
        return false;
      }

      return true;
    } //_CheckLinkValue

    private String _Resolve(String filepath, String dirpath, String linkValue) {
      // The link is resolved against the linking file's folder, and a target that does not exist
      // is logged and yields null.
      var linkpath = linkValue.MakeAbsoluteFilePath(dirpath);
      if (!linkpath.FileExists()) {
        var error = String.Format(Nls.LinkNotResolved, linkValue, filepath, linkpath);
        fErrors.Add(filepath, error);
        fReport(error);
        return null;
      }

      return linkpath.ToLocalFilePath();
    } //_Resolve

    private Boolean _IsOutlier(String basepath, String linkpath) {
      // A target outside the base path is an outlier; a warning is reported, but it is not added
      // to Errors.
      var result = !linkpath.IsRootedAt(basepath);
      if (result) {
        var warning = String.Format(Nls.BeyondScope, linkpath, basepath);
        fReport(warning);
      }
      return result;
    } //_IsOutlier

    private Boolean _HandleOutlier(String basepath, XAttribute linkAtt, LinkData linkdata
        , String linkpath) {
      var fix = fOutlierBuilder.FixXmlLink(basepath, linkAtt, linkdata, linkpath);
      if (fix == null) {
        return false;
      }
      fFileItems.Add(fix);
      return true;
    } //_HandleOutlier

    private Boolean _FixLinkAtt(String basepath, XAttribute linkAtt, LinkData linkdata
        , String linkpath) {
      String patch = null;

      // Relative mode writes the target's path relative to basepath in URL form; other modes let
      // the link fixer build the patch from the CMS base.
      if (fScheme.IsRelativeMode) {
        patch = basepath.MakeRelativePath(linkpath).ToUrlString(false);

      } else {
        patch = fLinkFixer.Patch(linkpath, basepath, fCmsBase);
      }

      // The attribute is changed only when the patch differs from the resolved path, and any
      // fragment from the original link is added back.
      if (!patch.MatchPath(linkpath)) {
        linkAtt.Value = patch.AppendFragment(linkdata.Fragment);
        return true;
      }
      return false;
    } //_FixLinkAtt

    private String _SaveContent(String filepath, XDocument doc, Boolean modified) {
      var result = filepath;
      // Unchanged documents keep their source path and nothing is written; changed ones go to the
      // scheme's content path, so the source file is never overwritten.
      if (modified) {
        result = fScheme.GetContentPath(filepath);
        doc.Save(result);
      }

      return result;
    } //_SaveContent

    private void _FixMarkdownLinks(String filepath, String dirpath, String basepath) {
      var doc = MarkdigDoc.Parse(filepath, true);

      var modified = false;
      // Markdown edits work on the raw text by character offset, so the text and the parse need to
      // come from the same file content.
      var builder = new StringBuilder(File.ReadAllText(filepath));

      var lastWhere = Int32.MaxValue; //.hack for Markdig re-ordering found links reversely 

      // Handling links from the end of the text backwards keeps earlier offsets valid: with links
      // at offsets 10 and 50, replacing the one at 50 with longer text does not move the one at
      // 10.
      foreach (var node in doc.Descendants().Reverse()) {
        try {
          var linkdata = this._CreateLinkData(node, filepath);
          if (linkdata?.Link == null) {
            continue;
          }

          // A link whose start is not below the last one handled would be out of order or
          // repeated, and would be skipped. A link without a URL span has a Where of -1 and is
          // skipped here; its link reference definition carries the URL span.
          if (linkdata.Where < 0) {
            continue;
          }
          if (linkdata.Where < lastWhere) {
            lastWhere = linkdata.Where;
          } else {
            continue;   //.hack for Markdig re-ordering found links reversely (loop with a strict decreasing index)
          }

          var link = linkdata.UnescapedLink;
          if (!_CheckLinkValue(link)) {
            continue;
          }

          var linkpath = this._Resolve(filepath, dirpath, link);
          if (!linkpath.HasValue()) {
            continue;
          }

          if (this._IsOutlier(basepath, linkpath)) {
            var relativeBasepath = fScheme.IsRelativeMode ? this._BasePath(filepath) : null;
            modified = this._HandleOutlier(relativeBasepath, builder, linkdata, linkpath) || modified;
            continue;
          }

          // Outside URL mode, Markdown links are followed but not rewritten.
          if (fScheme.IsUrlMode) {
            modified = this._FixMarkdownLink(builder, basepath, linkdata, linkpath) || modified;
          }
          this._CollectTodoItem(filepath, linkpath);

        } catch (Exception e) {
          this.fReport(e);
        }
      }

      var contentPath = this._SaveContent(filepath, builder, modified);
      this._CollectFileItem(filepath, contentPath);
    } //_FixMarkdownLinks

    /// <summary>
    /// Only inline links and link reference definitions give a LinkData; any other node gives null.
    /// </summary>
    private LinkData _CreateLinkData(Markdig.Syntax.MarkdownObject obj, String ownerPath) {
      String url = null;
      Markdig.Syntax.SourceSpan? span = null;

      if (obj is Markdig.Syntax.Inlines.LinkInline linkObj) {   //.as inline link [anchor](url)
        url  = linkObj.Url;
        span = linkObj.UrlSpan;
      } else if (obj is Markdig.Syntax.LinkReferenceDefinition defObj) {  //.as link reference definition [anchor]: url
        url  = defObj.Url;
        span = defObj.UrlSpan;
      }

      // Where is the start offset of the URL in the source text, or -1 when Markdig reports no URL
      // span.
      var where = !span.HasValue ? -1 : span.Value.Start;
      return url == null ? null : new LinkData(url, ownerPath, where);
    } //_CreateLinkData

    private Boolean _HandleOutlier(String basepath, StringBuilder content, LinkData linkdata, String linkpath) {
      var fix = fOutlierBuilder.FixMarkdownLink(basepath, content, linkdata, linkpath);
      if (fix == null) {
        return false;
      }
      fFileItems.Add(fix);
      return true;
    } //_HandleOutlier

    private Boolean _FixMarkdownLink(StringBuilder content, String basepath, LinkData linkdata, String linkpath) {
      // The fixer is used through its ILinkUrlFixer interface to get the target's URL form.
      var patch = (fLinkFixer as ILinkUrlFixer).PatchAsUrl(linkpath, basepath, fCmsBase);

      if (!patch.MatchPath(linkpath)) {
        // The original value is replaced only inside the span that starts at Where and runs
        // OriginalLength characters, so the same text elsewhere in the file stays as it is.
        content.Replace(linkdata.OriginalValue, patch, linkdata.Where, linkdata.OriginalLength);
        return true;
      }
      return false;
    } //_FixMarkdownLink

    /// <summary>
    /// Does the same job as the XML overload, writing the edited text instead of an XDocument.
    /// </summary>
    private String _SaveContent(String filepath, StringBuilder content, Boolean modified) {
      var result = filepath;
      if (modified) {
        result = fScheme.GetContentPath(filepath);
        File.WriteAllText(result, content.ToString());
      }

      return result;
    } //_SaveContent

    /// <summary>
    /// Message formats are looked up by member name at run time, so a missing entry fails only when
    /// that message is needed.
    /// </summary>
    public dynamic Nls { get; set; }

    /// <summary>
    /// fTodo holds linked files waiting to be handled and fDone every file already handled; the
    /// checks against them use ContainsPath rather than plain equality.
    /// </summary>
    private Queue<String>        fTodo       = new Queue<String>();
    private IList <String>       fDone       = new List<String>();
    private IList <PathItem>     fFolderItems= new List<PathItem>();
    private FileItemCollection   fFileItems  = new FileItemCollection();
    private ErrorCollection      fErrors     = new ErrorCollection();

    private ImportScheme           fScheme;
    private IEnumerable<String>    fBasePaths;
    private IEnumerable<String>    fRebaseBasePaths;
    private IEnumerable<String>    fRootFolderPaths;
    private String                 fCmsBase;
    private ILinkFixer             fLinkFixer;
    private OutlierBuilder         fOutlierBuilder;

    /// <summary>
    /// Receives both message strings and exception objects.
    /// </summary>
    private Action<Object>       fReport;
  } //class FileItemBuilder

} //namespace DalveRo.SPO.Command.Transfer
