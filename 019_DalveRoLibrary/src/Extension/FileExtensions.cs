/*
 * File-system and path helpers. ToFileCatalog indexes files by base name and skips language
 * folders other than the current culture's. The property loaders read key=value lines from the
 * files in that catalog into a shared dictionary. Other helpers create, copy and delete files and
 * folders, serialize objects to JSON through DataContractJsonSerializer or Json.NET, and convert
 * between slash-style, URI and local paths.
 */
using System;
using System.Linq;
using System.Dynamic;
using System.Text;
using System.Diagnostics;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;


namespace DalveRo.Library.Extension
{
  public static class FileType
  {
    public static readonly string Doc = "Document";
    public static readonly string Image = "Image";
    public static readonly string Xml = "XML Document";
  }

  
	public static class FileExtensions
	{
    /// <summary>
    /// Only folders with exactly these lowercase names are treated as language folders, since the
    /// set uses the default case-sensitive comparer.
    /// </summary>
    private static readonly HashSet<string> Languages = new HashSet<string>
    {
      "en",
      "de",
      "fr",
      "ja"
    };


    /// <summary>
    /// Maps each file's name without extension to its path, searching all subdirectories. With
    /// culture de, a file in a fr folder is skipped and one in a de folder is kept. When two files
    /// share a base name, the one GetFiles returns first wins and the rest are dropped, so
    /// enumeration order decides which file is used.
    /// </summary>
    public static IDictionary<string, string> ToFileCatalog( this string baseDir, string fileFilter )
    {
      var catalog = new Dictionary<string, string>();

      var files = Directory.GetFiles( baseDir, fileFilter, SearchOption.AllDirectories );
      foreach ( var file in files )
      {
        var dirName = new DirectoryInfo( Path.GetDirectoryName( file ) ?? string.Empty ).Name;
        var culture = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;                           // e.g. en, de, fr, ja
        
        if ( Languages.Contains( dirName ) && !culture.MatchIgnoreCase( dirName ) )
        {
          continue;
        }

        var baseName = Path.GetFileNameWithoutExtension( file ) ?? string.Empty;
        if ( !catalog.ContainsKey( baseName ) ) catalog.Add( baseName, file );
      }

      return catalog;
    }


    public static void AddPropertiesFromFile( this IDictionary<string, string> properties, string propertyFile )
		{
			_CollectProperties( properties, propertyFile );
		}


    public static void AddPropertiesFromFile( this IDictionary<string, string> properties, string propertyFile, string prefix )
    {
      _CollectProperties( properties, propertyFile, prefix );
    }


		/// <summary>
		/// All files feed one dictionary, so a key repeated in any two files makes Add throw.
		/// </summary>
		public static void AddPropertiesFromDirectory( this IDictionary<string, string> properties, string baseDir, string fileFilter )
		{
      var catalog = baseDir.ToFileCatalog( fileFilter );
			foreach ( var item in catalog )
			{
        properties.AddPropertiesFromFile( item.Value );
			}
		}


    /// <summary>
    /// Each key gets its file's base name as a prefix, so a title key in Labels.txt becomes
    /// Labels_title and equal keys in different files no longer collide.
    /// </summary>
    public static void AddPropertiesFromDirectoryWithFilePrefix( this IDictionary<string, string> properties, string baseDir, string fileFilter )
    {
      var catalog = baseDir.ToFileCatalog( fileFilter );
      foreach ( var item in catalog )
      {
        var prefix = Path.GetFileNameWithoutExtension( item.Value );
        properties.AddPropertiesFromFile( item.Value, prefix );
      }
    }


		public static void EnsureFolder( this string folderPath )
		{
			if ( string.IsNullOrEmpty( folderPath ) ) return;

			if ( !Directory.Exists( folderPath ) )
			{
				Directory.CreateDirectory( folderPath );
			}
		}

    /// <summary>
    /// If the folder already exists, a Timestampfy variant of the name is created instead. The
    /// parameter is a value copy, so the caller never receives that new name.
    /// </summary>
    public static void EnsureUniqueFolder( this string folderPath )
		{
			if ( string.IsNullOrEmpty( folderPath ) ) return;

			if ( Directory.Exists( folderPath ) )
			{
				folderPath = folderPath.Timestampfy();
			}

			Directory.CreateDirectory( folderPath );
		}

		/// <summary>
		/// File.Create returns an open stream; closing it at once releases the handle so the new
		/// empty file can be opened right away.
		/// </summary>
		public static void EnsureFile( this string filePath )
		{
			if ( string.IsNullOrEmpty( filePath ) ) return;

			if ( !File.Exists( filePath ) )
			{
				File.Create( filePath ).Close();
			}
		}

    /// <summary>
    /// Copies only top-level files, leaving existing destination files as they are; subfolders are
    /// not copied.
    /// </summary>
    public static void MergeFilesTo( this string srcFolderPath, string dstFolderPath )
    {
      EnsureFolder( dstFolderPath );

      var srcFolderInfo = new DirectoryInfo( srcFolderPath );

      foreach ( var srcFileInfo in srcFolderInfo.GetFiles() )
      {
        var srcFile = Path.Combine( srcFolderPath, srcFileInfo.Name );
        var dstFile = Path.Combine( dstFolderPath, srcFileInfo.Name );
        srcFile.CopyFileIfNotExists( dstFile );
      }
    }

    /// <summary>
    /// Returns the destination path, or empty when the source has no file name or the target
    /// already exists.
    /// </summary>
    public static string CopyFileToFolder( this string srcFilePath, string dstFolderPath )
    {
      return _CopyFileToFolder( srcFilePath, dstFolderPath, false );
    }

    public static string OverwriteFileInFolder( this string srcFilePath, string dstFolderPath )
    {
      return _CopyFileToFolder( srcFilePath, dstFolderPath, true );
    }

    public static void CopyFileIfNotExists( this string srcFilePath, string dstFilePath )
    {
      if ( !File.Exists( dstFilePath ) ) File.Copy( srcFilePath, dstFilePath, false );
    }

    /// <summary>
    /// Cuts fromBase off by its length alone, without comparing text, so a path shorter than
    /// fromBase throws. For example, /docs/a/b.txt with fromBase /docs/ keeps a/b.txt, which
    /// becomes a\b.txt appended to toBase.
    /// </summary>
    public static string RebaseToLocalPath( this string path, string fromBase, string toBase )
    {
      return toBase.EnsureEndBackSlash() + path.Substring( fromBase.Length )
        .Replace( '/', '\\' );
    }

    /// <summary>
    /// Returns empty for an empty path or null data. CreateNew fails if the file exists, and any
    /// such write failure sends the same bytes to the ToUniqueFilePath name, which is then
    /// returned.
    /// </summary>
    public static string SaveAsFile( this string filePath, byte[] data )        // return final filePath
    {
      if ( string.IsNullOrEmpty( filePath ) || data == null ) return string.Empty;

      try
      {
        using ( var output = new FileStream( filePath, FileMode.CreateNew, FileAccess.Write ) )
        {
          output.Write( data, 0, data.Length );
        }
      }
      catch ( Exception )
      {
        filePath = filePath.ToUniqueFilePath();

        using ( var output = new FileStream( filePath, FileMode.Create, FileAccess.Write ) )
        {
          output.Write( data, 0, data.Length );
        }
      }

      return filePath;
    }

		/// <summary>
		/// FileMode.Truncate requires the file to exist already; for a new file, call EnsureFile
		/// first.
		/// </summary>
		public static void ToJsonFile<T>( this T obj, string filepath, IEnumerable<Type> knownTypes = null ) where T : class
		{
			using ( var fs = new FileStream( filepath, FileMode.Truncate, FileAccess.Write ) )
			{
        var serializer = new DataContractJsonSerializer( typeof( T ), knownTypes );
				serializer.WriteObject( fs, obj );
			}
		}

    /// <summary>
    /// DataContract output is re-parsed by Json.NET so that writing the JObject produces indented
    /// UTF-8 text without a byte-order mark. The root must serialize to a JSON object, because an
    /// array root makes JObject.Parse throw.
    /// </summary>
    public static void ToFormattedJsonFile<T>( this T obj, string filepath, IEnumerable<Type> knownTypes = null ) where T : class
    {
      using ( var content = new MemoryStream() )
      using ( var sw = new StreamWriter( filepath, false, new UTF8Encoding( false ) ) )
      {
        var serializer = new DataContractJsonSerializer( typeof( T ), knownTypes );
        serializer.WriteObject( content, obj );
        var jsonString = JObject.Parse( Encoding.UTF8.GetString( content.ToArray() ) );
        sw.Write( jsonString );
      }
    }

		public static T FromJsonFile<T>( this string filepath, IEnumerable<Type> knownTypes = null ) where T : class
		{
			using ( var fs = new FileStream( filepath, FileMode.Open, FileAccess.Read ) )
			{
        var serializer = new DataContractJsonSerializer( typeof( T ), knownTypes );
				return serializer.ReadObject( fs ) as T;
			}
		}


    /// <summary>
    /// Json.NET writes indented output and omits null-valued properties; Truncate again needs an
    /// existing file.
    /// </summary>
    [SuppressMessage( "Microsoft.Usage", "CA2202:Do not dispose objects multiple times" )]
    public static void ToJsonFile2<T>( this T obj, string filepath ) where T : class
    {
      using ( var stream = File.Open( filepath, FileMode.Truncate, FileAccess.Write ) )
      using ( var sw = new StreamWriter( stream ) )
      using ( var writer = new JsonTextWriter( sw ) )
      {
        writer.Formatting = Newtonsoft.Json.Formatting.Indented;

        var serializer = new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore };
        serializer.Serialize( writer, obj );
      }
    }
    
    /// <summary>
    /// Converters such as JsonCreationConverter let an interface-typed property be created as a
    /// concrete class.
    /// </summary>
    public static T FromJsonFile2<T>( this string filepath, params JsonConverter[] converters ) where T : class
    {
      var json = File.ReadAllText( filepath );

      return JsonConvert.DeserializeObject<T>( json, converters );
    }

		public static void RemoveFile( this string filePath )
		{
			if ( string.IsNullOrEmpty( filePath ) ) return;

			if ( File.Exists( filePath ) )
			{
				File.Delete( filePath );
			}
		}

		public static void BackupFile( this string filePath )
		{
			if ( string.IsNullOrEmpty( filePath ) ) return;

			if ( File.Exists( filePath ) )
			{
				File.Copy( filePath, filePath + ".bak", true );
			}
		}


		/// <summary>
		/// Reads from the stream's current position to its end in 16 KB chunks; the input is
		/// neither rewound nor disposed.
		/// </summary>
		public static byte[] ReadAll( this Stream input )
		{
			byte[] buffer = new byte[16 * 1024];
			using ( MemoryStream ms = new MemoryStream() )
			{
				int read;
				while ( ( read = input.Read( buffer, 0, buffer.Length ) ) > 0 )
				{
					ms.Write( buffer, 0, read );
				}
				return ms.ToArray();
			}
		}


		/// <summary>
		/// Keeps the folder itself. Files or subfolders that fail to delete are skipped silently,
		/// so the folder may not end up empty.
		/// </summary>
		public static void DeleteAll( this string folderPath )
		{
			if ( !Directory.Exists( folderPath ) ) return;

			var directoryInfo = new DirectoryInfo( folderPath );

			foreach ( var fileInfo in directoryInfo.GetFiles() )
			{
				try
				{
					fileInfo.Delete();
				}
				catch
				{
				}
			}

			foreach ( var subDirectoryInfo in directoryInfo.GetDirectories() )
			{
				try
				{
					subDirectoryInfo.Delete( true );
				}
				catch
				{
				}
			}
		}


		public static void SelectFile( this string filePath )
		{
			if ( string.IsNullOrEmpty( filePath ) ) return;

			if ( File.Exists( filePath ) )
			{
				Process.Start( "explorer.exe", string.Format( "/select, \"{0}\"", filePath ) );
			}
		}

    public static void OpenFolder( this string folderPath )
    {
      if ( string.IsNullOrEmpty( folderPath ) ) return;

      if ( Directory.Exists( folderPath ) )
      {
        Process.Start( folderPath );
      }
    }

		/// <summary>
		/// Simple extension removed "."
		/// eg: .txt -> txt
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static string GetSimpleExtension( string fileName )
		{
			return ( Path.GetExtension( fileName ) ?? "" ).Replace( ".", "" );
		}


		public static string ToFileType( this string filePath )
		{            
			// Matching is case-sensitive, so Photo.PNG falls through to the default and is
			// reported as a document.
			switch ( GetSimpleExtension( filePath ) )
			{
				case "xml":
        case "dita":
        case "ditamap":
					return FileType.Xml;

				case "gif":
				case "png":
				case "bmp":
				case "tif":
				case "tga":
				case "jpg":
				case "jpeg":
				case "svg":
				case "cgm":
					return FileType.Image;

				default:
					return FileType.Doc;
			}
		}

    public static string MakeRelativeFilePath( this string baseFrom, string source )
    {
      var path = baseFrom.MakeRelativePath( source );
      return path.ToDirectorySeparator();
    }

		/// <summary>
		/// Both inputs must be absolute, since new Uri throws on relative strings; the result uses
		/// forward slashes and is unescaped. A base without a trailing separator counts as a file:
		/// C:\a\b with C:\a\b\c.txt gives b/c.txt, while C:\a\b\ gives c.txt.
		/// </summary>
		public static string MakeRelativePath( this string baseFrom, string source )
		{
			if ( string.IsNullOrEmpty( baseFrom ) ) throw new ArgumentNullException( "baseFrom" );
			if ( string.IsNullOrEmpty( source ) ) throw new ArgumentNullException( "source" );

			var uri1 = new Uri( baseFrom );
			var uri2 = new Uri( source );
			var relative = uri1.MakeRelativeUri( uri2 );
			return Uri.UnescapeDataString( relative.ToString() );
		}

		/// <summary>
		/// URI and UNC paths come back unchanged; others are combined with the base and normalized,
		/// which resolves .. segments.
		/// </summary>
		public static string MakeAbsoluteFilePath( this string relativePath, string basePath )
		{
			if ( relativePath.IsUriPath() ) return relativePath;

      var dsRelativePath = relativePath.ToDirectorySeparator();
      var dsBasePath = basePath.ToDirectorySeparator();

      return Path.GetFullPath( Path.Combine( dsBasePath, dsRelativePath ) );
		}

		public static string ToDirectorySeparator( this string path )
		{
			if ( path.IsUriPath() ) return path;

      path = path ?? string.Empty;
      return path.Replace( '/', Path.DirectorySeparatorChar );
		}


    /// <summary>
    /// Yields the text after # only when there is exactly one #: a.xml#t1 gives t1, while a.xml and
    /// a.xml#t1#x give empty.
    /// </summary>
    public static string QueryFragment( this string path )
    {
      var segs = ( path ?? string.Empty ).Split( '#' );
      return segs.Length == 2 ? segs[ 1 ] : string.Empty;
    }

    /// <summary>
    /// If the fragment has no content, the path is returned as given, with any old fragment kept;
    /// otherwise the old fragment is replaced, so a.xml#old with new gives a.xml#new.
    /// </summary>
    public static string AppendFragment( this string path, string fragment )
    {
      var pathWithoutFragment = path.ToPathWithoutFragment();
      return fragment.HasContent() ? string.Join( "#", pathWithoutFragment, fragment ) : path;
    }

    public static string ToPathWithoutFragment( this string path )
    {
      path = path ?? string.Empty;
      var segs = path.Split( '#' );
      return segs[ 0 ];
    }

    public static string ToFilePathWithoutFragment( this string path )
    {
      return path.ToPathWithoutFragment().ToDirectorySeparator();
    }


    public static bool IsLocalPath( this string path )
    {
      return !path.StartsWithIgnoreCase( "http://" ) && !path.StartsWithIgnoreCase( "https://" );
    }


    public static bool IsUriPath( this string path )
    {
      return path.IsLocalPath()
        ? path.StartsWithIgnoreCase( "file://" ) || path.StartsWithIgnoreCase( @"\\" )
        : true;
    }

    public static bool FileExists( this string path )
    {
      return File.Exists( path ) || File.Exists( path.ToLocalPath() );
    }


    public static string ToLocalPath( this string fileUrl )
    {
      var url = fileUrl ?? string.Empty;
      
      if ( url.StartsWithIgnoreCase( "file:///" ) )
      {
       var uri = new Uri( url );
        return uri.LocalPath;
      }
      else return url;
    }


    public static string ToLocalName( this string url )
    {
      if ( string.IsNullOrEmpty( url ) ) return string.Empty;

      try
      {
        var uri = new Uri(url);

        return uri.Host + uri.LocalPath.EnsureNoEndSlash().Replace( '/', '_' );
      }
      catch ( Exception )
      {
        return url.Replace( ':', '_' ).Replace( '/', '_' );
      }
    }

    public static bool IsRootedAt( this string path, string root )
    {
      var localPath = path.ToLocalPath().ToUpper();
      var localRoot = root.ToLocalPath().ToUpper();
      return localPath.StartsWithIgnoreCase( localRoot );
    }


    /// <summary>
    /// Inserts an underscore and the Timestampfy value before the extension. A name ending in _v
    /// plus the extension keeps that ending, so report_v.pdf becomes report_v_T_v.pdf, with T as
    /// the timestamp.
    /// </summary>
    public static string ToUniqueFilePath( this string filePath )
    {
      var dirPath = Path.GetDirectoryName( filePath ) ?? string.Empty;
      var baseName = Path.GetFileNameWithoutExtension( filePath ) ?? string.Empty;
      var timestamp = string.Empty.Timestampfy();
      var ext = Path.GetExtension( filePath );

      var extVersion = "_v" + ext;
      if ( filePath.EndsWithIgnoreCase( extVersion ) ) ext = extVersion;

      filePath = Path.Combine( dirPath, baseName ) + "_" + timestamp.ToString( CultureInfo.InvariantCulture ) + ext;

      return filePath;
    }


    /// <summary>
    /// Leading slashes are stripped first, because Path.Combine treats a rooted segment such as /b
    /// as absolute and discards everything before it.
    /// </summary>
    public static string AddPathSeg( this string path, string seg )
    {
      return Path.Combine( path, seg.EnsureNoAnyStartSlash() );
    }

    public static string AddPathSeg( this string path, string seg1, string seg2 )
    {
      return Path.Combine( path, seg1.EnsureNoAnyStartSlash(), seg2.EnsureNoAnyStartSlash() );
    }

    public static string AddPathSeg( this string path, string seg1, string seg2, string seg3 )
    {
      return Path.Combine( path, seg1.EnsureNoAnyStartSlash(), seg2.EnsureNoAnyStartSlash(), seg3.EnsureNoAnyStartSlash() );
    }


    public static string AddFolderSeg( this string path, string seg )
    {
      return path.AddPathSeg( seg ).EnsureEndBackSlash();
    }

    public static string AddFolderSeg( this string path, string seg1, string seg2 )
    {
      return path.AddPathSeg( seg1, seg2 ).EnsureEndBackSlash();
    }

    public static string AddFolderSeg( this string path, string seg1, string seg2, string seg3 )
    {
      return path.AddPathSeg( seg1, seg2, seg3 ).EnsureEndBackSlash();
    }


		#region private methods

		/// <summary>
		/// Splits each non-empty line at its first = into a key and a value, both trimmed; later =
		/// signs stay in the value, and a line without = gets an empty value. For example, url =
		/// a=b with prefix Labels adds Labels_url with value a=b. There is no comment syntax, and a
		/// duplicate key makes Add throw.
		/// </summary>
		private static void _CollectProperties( IDictionary<string, string> properties, string propertyFile, string prefix = "" )
		{
			var lines = File.ReadAllLines( propertyFile );
			foreach ( var line in lines )
			{
				if ( !line.HasContent() ) continue;

        var name = !string.IsNullOrEmpty( prefix )
          ? string.Join( "_", new [] { prefix, line.Split( '=' )[0].Trim() } )
          : line.Split( '=' )[0].Trim();
        var value = string.Join( "=", line.Split( '=' ).Skip( 1 ).ToArray() );
				properties.Add( name.Trim(), value.Trim() );
			}
		}

    /// <summary>
    /// Without overwrite, an existing target returns empty and nothing is copied. After copying,
    /// the existence check decides between returning the path and returning empty.
    /// </summary>
    private static string _CopyFileToFolder( this string srcFilePath, string dstFolderPath, bool overwrite )
    {
      var filename = Path.GetFileName( srcFilePath );
      if ( string.IsNullOrEmpty( filename ) ) return string.Empty;

      var dstFilePath = Path.Combine( dstFolderPath, filename );
      if ( !overwrite && File.Exists( dstFilePath ) ) return string.Empty;

      File.Copy( srcFilePath, dstFilePath, overwrite );

      return File.Exists( dstFilePath ) ? dstFilePath : string.Empty;
    }
		#endregion
	}
}
