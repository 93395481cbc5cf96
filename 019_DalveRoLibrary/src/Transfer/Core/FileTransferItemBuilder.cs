/*
 * Builds the list of files to transfer, starting from one XML file and following link attributes
 * breadth-first through fTodoQueue until no new linked files remain. For each file, _PatchLinks
 * records its folder and decides whether to parse it. A parsed file has links inside the scope
 * rewritten by the link patcher, while links outside the scope go to the out-of-scope builder. A
 * modified document is saved to a temp copy that becomes the item's content source. Items and
 * errors pile up across Build calls and are drained by TakeItems and TakeErrors, so those are
 * called after Build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;

namespace DalveRo.Library.Transfer.Core {
  using Exception = System.Exception;
  using Path = System.IO.Path;
  using String = System.String;

  internal sealed partial class FileTransferItemBuilder {
    private readonly TransferConfig                fConfig;
    private readonly IEnumerable< String >         fScopeFolderPaths;
    private readonly List< PathItem >              fFolderPathItems = new List< PathItem >();
    private readonly ILinkPatcher                  fLinkPatcher;
    private readonly IOutOfScopeTransferItemBuilder fOutOfScopeBuilder;
    private readonly Queue< String >               fTodoQueue = new Queue< String >();
    /// <summary>
    /// Files already patched or collected; lookups ignore case, so paths that differ only in letter
    /// case count as one file.
    /// </summary>
    private readonly HashSet< String >             fDoneQueue = new HashSet< String >( StringComparer.CurrentCultureIgnoreCase );

    private readonly IFileTransferItemCollection   fTransferItems = new FileTransferItemCollection();
    /// <summary>
    /// Not readonly because TakeErrors swaps in a fresh list each time it hands out the current
    /// one.
    /// </summary>
    private List< FileTransferItemError >          fErrors        = new List< FileTransferItemError >();

    public FileTransferItemBuilder( TransferConfig config, IEnumerable< String > scopeFolderPaths
                                  , ILinkPatcher linkPatcher, IOutOfScopeTransferItemBuilder outOfScopeBuilder ) {
      fConfig          = config;
      fScopeFolderPaths = scopeFolderPaths;
      fLinkPatcher     = linkPatcher;
      fOutOfScopeBuilder = outOfScopeBuilder;
    }

    /// <summary>
    /// The start file is handled first, then each linked file it queues, and so on; a file is
    /// queued only when it is not already queued or done, so each path is normally handled once.
    /// </summary>
    public void Build( String filePath ) {
      _PatchLinks( filePath );
      while( !fTodoQueue.IsEmpty() )
        _PatchLinks( fTodoQueue.Dequeue() );
    }

    public IEnumerable< PathItem > FolderPathItems {
      get { return fFolderPathItems; }
    }

    public IEnumerable< IFileTransferItem > TakeItems() {
      return fTransferItems.TakeItems();
    }

    /// <summary>
    /// Each error is returned by exactly one call; a later call gets only errors added since.
    /// </summary>
    public IEnumerable< FileTransferItemError > TakeErrors() {
      var results = fErrors;
      fErrors     = new List< FileTransferItemError >();
      return results;
    }

    private void _PatchLinks( String filePath ) {
      // Resolve the file's local path and scope path
      var localBase = _QueryLocalBase( filePath );
      var scopeBase = _QueryScopeBase( filePath );
      // The folder is recorded before the parse decision, so files that are copied as they are
      // still contribute their folder.
      _CollectFolderPathItems( localBase, scopeBase );

      if( !_ShouldParseFile( filePath ) ) {
        // A file that is not parsed is collected unchanged, and its links are neither patched nor
        // followed.
        fDoneQueue.Add( filePath ); // Note: do not inspect this file again
        _CollectTransferItem( filePath );
        return;
      };

      // Lookup for links in the file
      var doc = _LoadXmlDocument( filePath );
      if( doc == null ) return;
      // When the document fails to load or the scope base is empty, the method returns without
      // marking the file done or collecting a transfer item for it.
      if( String.IsNullOrEmpty( scopeBase ) ) return;

      bool modified = false;
      var linkElems = fConfig.LinkElementSelector.FindElementsIn( doc );
      foreach( var link in linkElems ) {
        if( _PatchLink( filePath, localBase, scopeBase, link ) ) modified = true;
      }
      
      // Save the patched file
      fDoneQueue.Add( filePath ); // Note: do not inspect this file again
      var contentPath = _SavePatchedDoc( filePath, modified, doc );
      _CollectTransferItem( filePath, scopeBase, contentPath );
    }

    /// <summary>
    /// Records the file's folder relative to the scope base without a trailing backslash; an empty
    /// result (the folder is the scope base itself) and paths already recorded, compared without
    /// case, are skipped.
    /// </summary>
    private void _CollectFolderPathItems( String localBase, String scopeBase ) {
      // Collect folder path
      var relativePath = scopeBase.MakeRelativeFilePath( localBase ).EnsureNoEndBackSlash();
      if( !String.IsNullOrEmpty( relativePath )
          && fFolderPathItems.FirstOrDefault( fp => fp.RelativePath.MatchIgnoreCase( relativePath ) ) == null )
        fFolderPathItems.Add( new PathItem( localBase, relativePath ) );
    }
    private Boolean _ShouldParseFile( String filePath ) {
      // Links are only patched in LinksInScope mode, and only in files whose extension, including
      // the dot, is in XmlFileExts.
      return
        fConfig.LinkUpdateMode == LinkUpdateMode.LinksInScope &&
        fConfig.XmlFileExts.Contains( Path.GetExtension( filePath ) );
    }

    private XDocument _LoadXmlDocument( String filePath ) {
      try {
        // The DTD is parsed, but with no XmlResolver no external DTD or entity is fetched.
        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
        using( var reader = XmlReader.Create( filePath, settings ) )
          return XDocument.Load( reader );
      }
      catch( XmlException e ) {
        fErrors.Add( new FileTransferItemError { Id = filePath, Exception = e } );
        return null;
      }
    }

    private static String _QueryLocalBase( String filePath ) {
      return Path.GetDirectoryName( filePath ).EnsureEndBackSlash();
    }

    /// <summary>
    /// Each configured attribute on the element is checked in turn, and the element counts as
    /// modified if any one of them was rewritten.
    /// </summary>
    private Boolean _PatchLink( String filePath, String localBase, String scopeBase, XElement link ) {
      bool modified = false;

      foreach( var attrName in fConfig.LinkAttrNames ) {
        // Lookup for links in the document
        var value = _ResolveLinkValue( link, attrName );
        // An empty or non-local link value yields a null path and is skipped; the fragment is kept
        // apart so it can be put back after patching.
        var linkValue = value.Item1; if( String.IsNullOrEmpty( linkValue ) ) continue;
        var fragment  = value.Item2;

        // Get the linked file
        var linkFilePath = _ResolveLinkedFilePath( filePath, linkValue, localBase );
        if( String.IsNullOrEmpty( linkFilePath ) ) continue;

        // Handle links beyond the scope
        if( _IsLinkedFileBeyondScope( scopeBase, linkFilePath, filePath ) ) {
          if( _HandleOutOfScopeLink( linkFilePath, filePath, link, attrName, linkValue, fragment ) )
            modified = true;
          continue;
        }

        // Patch the link
        if( _DoPatchLink( scopeBase, linkFilePath, linkValue, link, attrName, fragment ) ) modified = true;

        // Collect for further pathing, if the linked file is not done
        _CollectTodoItem( filePath, linkFilePath );
      }
      return modified;
    }

    private static Tuple< String, String > _ResolveLinkValue( XElement link, String attrName ) {
      var value   = link.AttrString( attrName );
      var url     = value.ToFilePathWithoutFragment();
      // The path is null when the value without its fragment is empty or IsLocalPath reports
      // false.
      var path    = String.IsNullOrEmpty( url ) || !url.IsLocalPath() ? null : url;
      var fragment = value.QueryFragment();
      return new Tuple< String, String >( path, fragment );
    }

    private String _ResolveLinkedFilePath( String filePath, String linkValue, String localBase ) {
      // A relative link is resolved against the linking file's folder; if no file exists there, an
      // error keyed by the linking file is logged with the raw link text.
      var linkFilePath = linkValue.MakeAbsoluteFilePath( localBase );
      if( !linkFilePath.FileExists() ) {
        fErrors.Add( new FileTransferItemError { Id = filePath, Message = String.Format( "File '{0}' not found.", linkValue ) } );
        return null;
      }

      return linkFilePath;
    }

    private Boolean _IsLinkedFileBeyondScope( String scopeBase, String linkLocalPath, String filePath ) {
      return !linkLocalPath.IsRootedAt( scopeBase );
    }

    private Boolean _HandleOutOfScopeLink( String linkFilePath, String filePath, XElement link
                                         , String attrName, String linkValue, String fragment ) {
      // The result is bound at run time and must expose Item and Modified members, otherwise a
      // runtime binder exception is thrown here.
      dynamic o = fOutOfScopeBuilder.PatchLink( linkFilePath, filePath, link, attrName, linkValue, fragment );
      fTransferItems.Add( o.Item );
      return o.Modified;
    }

    private Boolean _DoPatchLink( String scopeBase, String linkLocalPath, String linkValue
                                , XElement link, String attrName, String fragment ) {
      var patchedValue = fLinkPatcher.Patch( linkLocalPath, scopeBase, fConfig.ToLocation );
      // The attribute is rewritten only when the patched value differs from the current link, with
      // the fragment appended again (for example "#intro").
      if( !patchedValue.Match( linkValue ) ) {
        link.Attribute( attrName ).Value = patchedValue.AppendFragment( fragment );
        return true;
      }

      return false;
    }

    private void _CollectTodoItem( String filePath, String linkFilePath ) {
      // Skips self-links and files already waiting or done, so that cycles between files end.
      if( !filePath      .MatchIgnoreCase( linkFilePath ) &&
          !fTodoQueue.ContainsIgnoreCase( linkFilePath )  &&
          !fDoneQueue.ContainsIgnoreCase( linkFilePath ) )
        fTodoQueue.Enqueue( linkFilePath );
    }

    /// <summary>
    /// Unmodified files transfer from their own path; a modified document is written to a random
    /// file name in the temp folder, and the source file stays as it was.
    /// </summary>
    private static String _SavePatchedDoc( String filePath, Boolean modified, XDocument doc ) {
      var contentPath = filePath;
      if( modified ) {
        contentPath = Path.GetTempPath().AddPathSeg( Path.GetRandomFileName() );
        doc.Save( contentPath );
      }

      return contentPath;
    }

    private void _CollectTransferItem( String filePath
                                     , String scopeBase = null
                                     , String contentPath = null )
    {
      // The unparsed-file branch passes no scope base, so it is looked up here.
      if( String.IsNullOrEmpty( scopeBase ) )
        scopeBase = _QueryScopeBase( filePath );
      var item = new FileTransferItem {
          Id                 = filePath.ToUpper()
        , FromLocation       = filePath
        , FromContentLocation = contentPath ?? filePath
        , ToRelativeLocation = scopeBase.MakeRelativePath( filePath )
      };
      fTransferItems.Add( item );
    }
  }
}
