/*
 * Holds transfer items with no duplicate Ids until they are taken, and models a per-file error
 * whose message falls back to its exception. The error reporter groups errors by Id in sorted
 * order and writes them to a text file with a unique name in the temp folder. It then opens that
 * file in Notepad.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Library.Extension;

namespace DalveRo.Library.Transfer.Core {
  using Exception = System.Exception;
  using Path = System.IO.Path;
  using String = System.String;

  internal sealed class FileTransferItemCollection : IFileTransferItemCollection {
    public void Add( IFileTransferItem item ) {
      if( item == null ) return;
      // A null item is ignored, and an item whose Id matches one already held is dropped; each add
      // scans the whole list.
      if( !fItems.Any( i => i.Id.Match( item.Id ) ) )
        fItems.Add( item );
    }

    public void AddRange( IEnumerable< IFileTransferItem > items ) {
      items.ForEach( Add );
    }

    public IEnumerable< IFileTransferItem > TakeItems() {
      // Copies the items before clearing, so the caller keeps them and the next take starts empty.
      var results = fItems.ToArray();
      fItems.Clear();
      return results;
    }

    private readonly List< IFileTransferItem > fItems = new List< IFileTransferItem >();
  }

  internal sealed class FileTransferItemError {
    public String Id          { get; set; }
    private String fMessage    = String.Empty;
    public String Message     {
      // An explicit message wins, then the exception's message, then an empty string.
      get { return !String.IsNullOrEmpty( fMessage )
                     ? fMessage : Exception != null ? Exception.Message : String.Empty; }
      set { fMessage = value; }
    }
    public Exception Exception { get; set; }
  }

  internal sealed class FileTransferItemErrorReporter {
    public void Report( IEnumerable< FileTransferItemError > errors ) {
      var report = _CreateReport( errors );
      var path   = _WriteReport( report );

      _DisplayReport( path );
    }

    private static IEnumerable< String > _CreateReport( IEnumerable< FileTransferItemError > errors ) {
      // For two errors on "a.xml", the lines are "a.xml", one "  --  " line per message, then a
      // blank separator line.
      var groups  = from e in errors group e by e.Id into g orderby g.Key select g;
      var records = new List< String >();
      foreach( var failureGroup in groups ) {
        records.Add( failureGroup.Key );

        records.AddRange( from error in failureGroup
                          select "  --  " + error.Message );

        records.Add( String.Empty );
      }

      return records;
    }

    private static String _WriteReport( IEnumerable< String > records ) {
      String path = _ReportPath;
      var stream = new StreamWriter( path );
      // The finally block closes the writer even if a write throws.
      try {
        foreach( var line in records )
          stream.WriteLine( line );
      }
      finally {
        stream.Close();
      }

      return path;
    }

    private static String _ReportPath {
      get {
        return Path.GetTempPath()
          .AddPathSeg( "xmsp_import_log.txt".ToUniqueFilePath() );
      }
    }

    private static void _DisplayReport( string filePath ) {
      // No window is opened when the file is missing, and the process is started without waiting
      // for it.
      if( !File.Exists( filePath ) ) return;
      var startInfo = new System.Diagnostics.ProcessStartInfo
                      {
                        FileName   = "notepad.exe"
                      , Arguments = filePath
                      };
      System.Diagnostics.Process.Start( startInfo );
    }
  }
}
