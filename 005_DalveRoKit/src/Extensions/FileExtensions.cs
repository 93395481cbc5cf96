using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DalveRo.Kit.Extensions;

/// <summary>
/// File-system helpers on path strings, property files and JSON files.
/// </summary>
public static class FileExtensions
{
    private static readonly char[] kSeparators = { '\\', '/' };

    private static readonly char[] kInvalidNameChars =
        Path.GetInvalidFileNameChars().Concat("<>:\"/\\|?*").Distinct().ToArray();

    /// <summary>
    /// Folder names treated as language folders; files under one of them other than the current
    /// culture's language are skipped.
    /// </summary>
    private static readonly HashSet<string> Languages = new HashSet<string> { "en", "de", "fr", "ja" };

    #region Catalogs and property files

    /// <summary>
    /// Maps each file's base name to its full path, searching all subfolders; on duplicate base
    /// names the first file found wins.
    /// </summary>
    public static IDictionary<string, string> ToFileCatalog(this string baseDir, string fileFilter)
    {
        var catalog = new Dictionary<string, string>();
        var culture = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

        foreach (var file in Directory.GetFiles(baseDir, fileFilter, SearchOption.AllDirectories))
        {
            var dirName = new DirectoryInfo(Path.GetDirectoryName(file) ?? string.Empty).Name;
            if (Languages.Contains(dirName) && !culture.MatchIgnoreCase(dirName)) continue;

            var baseName = Path.GetFileNameWithoutExtension(file) ?? string.Empty;
            if (!catalog.ContainsKey(baseName)) catalog.Add(baseName, file);
        }

        return catalog;
    }

    /// <summary>
    /// Adds the "name=value" lines of a file; blank lines are skipped and a duplicate name throws.
    /// </summary>
    public static void AddPropertiesFromFile(this IDictionary<string, string> properties, string propertyFile)
        => _CollectProperties(properties, propertyFile, string.Empty);

    /// <summary>
    /// Adds the lines of every matching file, each name prefixed with its file's base name and
    /// "_", e.g. "Title=..." in Dlg.txt gives "Dlg_Title".
    /// </summary>
    public static void AddPropertiesFromDirectoryWithFilePrefix(this IDictionary<string, string> properties, string baseDir, string fileFilter)
    {
        foreach (var item in baseDir.ToFileCatalog(fileFilter))
        {
            _CollectProperties(properties, item.Value, Path.GetFileNameWithoutExtension(item.Value));
        }
    }

    /// <summary>
    /// Sets the static properties of <paramref name="type"/>, private setters included, from the
    /// "name=value" lines of a property file; names the type lacks are ignored, and a missing
    /// file leaves the type as it is.
    /// </summary>
    public static void SetupStaticProperties(this string path, Type type)
    {
        foreach (var kv in _ReadProperties(path))
        {
            var prop = type.GetProperty(kv.Key, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (prop != null && prop.CanWrite) prop.SetValue(null, _Convert(kv.Value, prop.PropertyType));
        }
    }

    /// <summary>
    /// Sets the static fields of <paramref name="type"/> from the "name=value" lines of a
    /// property file, like <see cref="SetupStaticProperties"/>.
    /// </summary>
    public static void SetupStaticFields(this string path, Type type)
    {
        foreach (var kv in _ReadProperties(path))
        {
            var field = type.GetField(kv.Key, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null && !field.IsInitOnly && !field.IsLiteral) field.SetValue(null, _Convert(kv.Value, field.FieldType));
        }
    }

    #endregion

    #region JSON files

    public static object Read(this string path) => Json.Read(path);

    public static T Read<T>(this string path) where T : class, new() => Json.Read<T>(path);

    /// <summary>
    /// The object a JSON text holds.
    /// </summary>
    public static T ReadText<T>(this string json) where T : class, new() => Json.ReadText<T>(json);

    public static Exception Write(this string path, object obj) => Json.Write(path, obj);

    #endregion

    #region Existence and content

    public static bool FileExists(this string? path) => File.Exists(path) || File.Exists(path.ToLocalFilePath());

    public static bool FolderExists(this string? path) => Directory.Exists(path);

    public static bool IsDirPath(this string? path) => Directory.Exists(path);

    /// <summary>
    /// Creates an empty file, and its folder, when none exists.
    /// </summary>
    public static void EnsureFile(this string? filePath)
    {
        if (string.IsNullOrEmpty(filePath) || File.Exists(filePath)) return;

        Path.GetDirectoryName(Path.GetFullPath(filePath)).EnsureFolder();
        File.Create(filePath).Close();
    }

    public static void EnsureFolder(this string? folderPath)
    {
        if (string.IsNullOrEmpty(folderPath)) return;

        if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);
    }

    public static void RemoveFile(this string? filePath)
    {
        if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath)) File.Delete(filePath);
    }

    /// <summary>
    /// Deletes the files and subfolders of a folder but keeps the folder; items that cannot be
    /// deleted are skipped.
    /// </summary>
    public static void DeleteAll(this string? folderPath)
    {
        if (!Directory.Exists(folderPath)) return;

        var info = new DirectoryInfo(folderPath);
        foreach (var file in info.GetFiles())
        {
            try { file.Delete(); } catch { }
        }
        foreach (var dir in info.GetDirectories())
        {
            try { dir.Delete(true); } catch { }
        }
    }

    public static void ClearFolder(this string? folderPath) => folderPath.DeleteAll();

    /// <summary>
    /// Empties an existing file.
    /// </summary>
    public static void ClearContent(this string? filePath)
    {
        if (File.Exists(filePath)) File.WriteAllText(filePath, string.Empty);
    }

    public static void MarkReadOnly(this string filePath)
        => File.SetAttributes(filePath, File.GetAttributes(filePath) | FileAttributes.ReadOnly);

    public static DateTime ModifiedTime(this string filePath) => File.GetLastWriteTime(filePath);

    /// <summary>
    /// The most recently written file of the folder; null when it has none or does not exist.
    /// </summary>
    public static FileInfo? LatestFile(this string dirPath)
    {
        var info = new DirectoryInfo(dirPath);
        return info.Exists ? info.GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault() : null;
    }

    /// <summary>
    /// True when the file exists and is unchanged since <paramref name="timestamp"/> (a value of
    /// <see cref="ModifiedTime"/>).
    /// </summary>
    public static bool IsLatest(this string filePath, DateTime timestamp)
        => File.Exists(filePath) && File.GetLastWriteTime(filePath) == timestamp;

    /// <summary>
    /// Once a folder holds more than <paramref name="maxCount"/> files, deletes the oldest so the
    /// newest <paramref name="keepCount"/> remain.
    /// </summary>
    public static void KeepLatest(this string folderPath, int keepCount, int maxCount)
    {
        if (!Directory.Exists(folderPath)) return;

        var files = new DirectoryInfo(folderPath).GetFiles("*", SearchOption.AllDirectories);
        if (files.Length <= maxCount) return;

        foreach (var file in files.OrderByDescending(f => f.LastWriteTimeUtc).Skip(keepCount))
        {
            file.Attributes &= ~FileAttributes.ReadOnly;
            file.Delete();
        }
    }

    /// <summary>
    /// Tries to create a file in the folder; failure gives false, or throws when asked.
    /// </summary>
    public static bool IsDirectoryWritable(this string dirPath, bool throwIfFails)
    {
        try
        {
            using (File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
            {
                return true;
            }
        }
        catch
        {
            if (throwIfFails) throw;
            return false;
        }
    }

    /// <summary>
    /// Reads the rest of a stream; the stream stays open.
    /// </summary>
    public static byte[] ReadAll(this Stream input)
    {
        using (var ms = new MemoryStream())
        {
            input.CopyTo(ms);
            return ms.ToArray();
        }
    }

    public static void SaveFile(this string filePath, byte[] data) => File.WriteAllBytes(filePath, data);

    /// <summary>
    /// Copies a folder tree, leaving files that already exist in the target as they are.
    /// </summary>
    public static void CopyFolderToIf(this string srcDir, string dstDir)
    {
        if (!Directory.Exists(srcDir)) return;

        Directory.CreateDirectory(dstDir);
        foreach (var file in Directory.GetFiles(srcDir))
        {
            var target = Path.Combine(dstDir, Path.GetFileName(file));
            if (!File.Exists(target)) File.Copy(file, target);
        }
        foreach (var dir in Directory.GetDirectories(srcDir))
        {
            dir.CopyFolderToIf(Path.Combine(dstDir, Path.GetFileName(dir)));
        }
    }

    #endregion

    #region Names and extensions

    /// <summary>
    /// The extension without its dot, e.g. "txt" for "a.txt".
    /// </summary>
    public static string GetSimpleExtension(this string? fileName) => (Path.GetExtension(fileName) ?? string.Empty).TrimStart('.');

    public static string FileExt(this string? fileName) => fileName.GetSimpleExtension();

    public static string FileExtInvariant(this string? fileName) => fileName.GetSimpleExtension().ToLowerInvariant();

    /// <summary>
    /// The FileType of a path or of a bare extension such as "png".
    /// </summary>
    public static string ToFileType(this string? path)
    {
        var ext = path.GetSimpleExtension();
        if (ext.Length == 0 && path != null && path.IndexOfAny(kSeparators) < 0) ext = path;

        switch (ext.ToLowerInvariant())
        {
            case "xml":
            case "dita":
            case "ditamap":
                return FileType.Xml;
            case "md":
            case "markdown":
                return FileType.Markdown;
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

    /// <summary>
    /// Adds the extension (given with or without its dot) unless the name already has it.
    /// </summary>
    public static string EnsureFileExt(this string fileName, string? ext)
    {
        if (!ext.HasValue()) return fileName;

        var dotExt = "." + ext!.TrimStart('.');
        return fileName.EndsWith(dotExt, StringComparison.OrdinalIgnoreCase) ? fileName : fileName + dotExt;
    }

    /// <summary>
    /// The name with each character that a file name cannot hold replaced by "_".
    /// </summary>
    public static string EnsureValidFSName(this string name)
        => new string(name.Select(c => kInvalidNameChars.Contains(c) ? '_' : c).ToArray());

    /// <summary>
    /// A path for the file's name in <paramref name="dir"/> that no file holds yet, e.g.
    /// "a_1.xml" when "a.xml" exists there.
    /// </summary>
    public static string GetUniqueFilePath(this string filePath, string dir)
    {
        var name = Path.GetFileNameWithoutExtension(filePath);
        var ext = Path.GetExtension(filePath);
        var path = Path.Combine(dir, name + ext);

        for (var n = 1; File.Exists(path); n++)
        {
            path = Path.Combine(dir, $"{name}_{n}{ext}");
        }

        return path;
    }

    #endregion

    #region Relative and absolute paths

    /// <summary>
    /// A "file:" URL becomes its local path; anything else is returned as given.
    /// </summary>
    public static string? ToLocalFilePath(this string? path)
        => path != null && path.StartsWith("file:", StringComparison.OrdinalIgnoreCase)
           && Uri.TryCreate(path, UriKind.Absolute, out var uri) && uri.IsFile
            ? uri.LocalPath
            : path;

    /// <summary>
    /// The path of <paramref name="source"/> relative to <paramref name="baseFrom"/>. A base
    /// that ends in a separator is a folder, any other base a file whose folder counts: "C:\x\"
    /// or "C:\x\doc.xml" with "C:\x\top\a.xml" give "top\a.xml", and "..\b\c.xml" for
    /// "C:\b\c.xml". Empty for the base folder itself; a folder keeps its trailing separator.
    /// </summary>
    public static string MakeRelativePath(this string baseFrom, string source)
    {
        if (string.IsNullOrEmpty(baseFrom)) throw new ArgumentNullException(nameof(baseFrom));
        if (string.IsNullOrEmpty(source)) throw new ArgumentNullException(nameof(source));

        var basePath = baseFrom.ToLocalFilePath()!;
        var from = _Segments(basePath);
        if (basePath.IndexOfAny(kSeparators, basePath.Length - 1) < 0 && from.Length > 0)
            from = from.Take(from.Length - 1).ToArray();

        var target = source.ToLocalFilePath()!;
        var to = _Segments(target);

        var common = 0;
        while (common < from.Length && common < to.Length
               && string.Equals(from[common], to[common], StringComparison.OrdinalIgnoreCase))
        {
            common++;
        }

        // Nothing in common (another drive or host): there is no relative path.
        if (common == 0) return source;

        var sep = Path.DirectorySeparatorChar.ToString();
        var relative = string.Join(sep, Enumerable.Repeat("..", from.Length - common).Concat(to.Skip(common)));
        return relative.Length > 0 && target.IndexOfAny(kSeparators, target.Length - 1) >= 0 ? relative + sep : relative;
    }

    public static string MakeRelativeFilePath(this string baseFrom, string source) => baseFrom.MakeRelativePath(source);

    /// <summary>
    /// Resolves a relative path against a folder; URLs and UNC paths are returned as given.
    /// </summary>
    public static string MakeAbsoluteFilePath(this string relativePath, string basePath)
    {
        if (relativePath.IsUriPath()) return relativePath;

        return Path.GetFullPath(Path.Combine(_ToDirectorySeparator(basePath), _ToDirectorySeparator(relativePath)));
    }

    /// <summary>
    /// Moves a path from one base to another, e.g. "/sites/a/Docs/x/y.xml" from "/sites/a/Docs"
    /// to "C:\out" gives "C:\out\x\y.xml"; the path must start with <paramref name="fromBase"/>.
    /// </summary>
    public static string RebaseToLocalPath(this string path, string fromBase, string toBase)
        => toBase.TrimEnd(kSeparators) + Path.DirectorySeparatorChar
           + _ToDirectorySeparator(path.Substring(fromBase.Length)).TrimStart(Path.DirectorySeparatorChar);

    /// <summary>
    /// True when the path lies in or below <paramref name="root"/>.
    /// </summary>
    public static bool IsRootedAt(this string? path, string? root) => path.ToLocalFilePath().HasPathPrefix(root.ToLocalFilePath());

    /// <summary>
    /// Makes a relative link of a document in <paramref name="srcDir"/> relative to
    /// <paramref name="tgtDir"/>, keeping its query and fragment; null when the value is no
    /// relative local path (a URL, a rooted path or a bare fragment).
    /// </summary>
    public static string? RebaseLocalPathUri(this string value, string srcDir, string tgtDir)
    {
        if (!_SplitLocalLink(value, out var path, out var rest) || Path.IsPathRooted(path)) return null;

        var absPath = Path.GetFullPath(Path.Combine(srcDir, path));
        return tgtDir.AsDirPath().MakeRelativePath(absPath).ToUrlString(true) + rest;
    }

    /// <summary>
    /// Turns a local link of a document in <paramref name="srcDir"/> (or, without one,
    /// <paramref name="tgtDir"/>) into an absolute "file:" URL, keeping its query and fragment;
    /// null when the value is no local path.
    /// </summary>
    public static string? FixLocalPathUri(this string value, string? srcDir, string tgtDir)
    {
        if (!_SplitLocalLink(value, out var path, out var rest)) return null;

        var absPath = Path.GetFullPath(Path.Combine(srcDir.HasValue() ? srcDir : tgtDir, path));
        return new Uri(absPath).AbsoluteUri + rest;
    }

    #endregion

    #region Private

    private static string[] _Segments(string path) => path.Split(kSeparators, StringSplitOptions.RemoveEmptyEntries);

    private static string _ToDirectorySeparator(string? path)
        => path.IsUriPath() ? path! : (path ?? string.Empty).Replace('/', Path.DirectorySeparatorChar);

    /// <summary>
    /// Splits a link into its unescaped local path and its "?query#fragment" rest; false for URLs
    /// with a scheme and for bare fragments.
    /// </summary>
    private static bool _SplitLocalLink(string value, out string path, out string rest)
    {
        var idx = value.IndexOfAny(new[] { '?', '#' });
        path = Uri.UnescapeDataString(idx >= 0 ? value.Substring(0, idx) : value);
        rest = idx >= 0 ? value.Substring(idx) : string.Empty;

        var hasScheme = Regex.IsMatch(path, @"^[A-Za-z][A-Za-z0-9+.-]+:");
        return path.Length > 0 && !hasScheme && !path.StartsWith(@"\\");
    }

    private static IEnumerable<KeyValuePair<string, string>> _ReadProperties(string path)
    {
        var properties = new Dictionary<string, string>();
        if (path.HasValue() && File.Exists(path)) properties.AddPropertiesFromFile(path);
        return properties;
    }

    private static object? _Convert(string value, Type type)
        => type == typeof(string) ? value : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);

    private static void _CollectProperties(IDictionary<string, string> properties, string propertyFile, string prefix)
    {
        foreach (var line in File.ReadAllLines(propertyFile))
        {
            // A line without '=' gives an empty value; text after a second '=' stays in the value.
            if (!line.HasValue()) continue;

            var parts = line.Split('=');
            var name = parts[0].Trim();
            if (prefix.HasValue()) name = prefix + "_" + name;

            properties.Add(name, string.Join("=", parts.Skip(1)).Trim());
        }
    }

    #endregion
}
