/*
 * Turns a mixed list of input paths into the data for a transfer: the outermost folders become
 * roots, each root is walked on disk for its subfolders and files, and input file paths that lie
 * under no root are kept as they are. Run clears the reused lists, then _Collect runs its steps in
 * a fixed order, because every later step reads fRootFolderPaths and base paths also need the
 * input files. State lives in instance fields between calls, and the results are copied into a
 * Result.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Kit.Extensions;

#endregion

namespace DalveRo.Kit.Transfer
{
  /// <summary>
  /// Represents the class to analyze transferred file-paths.
  /// </summary>
  public sealed class Analyzer : IPurgeable
  {
    #region Nested classes

    /// <summary>
    /// Snapshot returned by Run; FileNames holds the file name of each entry of FilePaths, in the
    /// same order.
    /// </summary>
    public sealed class Result
    {
      public IEnumerable<PathItem> FolderItems { get; internal set; }
      public IEnumerable<string> FilePaths { get; internal set; }
      public IEnumerable<string> BasePaths { get; internal set; }
      public IEnumerable<string> RootFolderPaths { get; internal set; }
      public IEnumerable<string> FileNames { get; internal set; }
    }

    #endregion

    #region Members

    private object fNls;
    private Action<object> fReport = o => { };
    /// <summary>
    /// Input of the latest Run, enumerated by both the root step and the input-file step.
    /// </summary>
    private IEnumerable<string> fPaths;
    private IEnumerable<string> fInputFilePaths;
    private IEnumerable<string> fFilePaths;
    private IEnumerable<string> fBasePaths;
    /// <summary>
    /// These three lists are readonly and reused, so Run clears them before each run to keep
    /// results from piling up across runs.
    /// </summary>
    private readonly IList<string> fRootFolderPaths = new List<string>();
    private readonly IList<string> fFilePathsInFolders = new List<string>();
    private readonly IList<PathItem> fFolderItems = new List<PathItem>();

    #endregion

    #region Constructors

    public Analyzer(Action<object> report = null, object nls = null)
    {
      fReport = report;
      fNls = nls;
    }

    #endregion

    #region IPurgeable Members

    /// <summary>
    /// Drops the report callback and the nls object; the path lists are left as they are.
    /// </summary>
    public void Purge()
    {
      fReport = null;
      fNls = null;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// FolderItems and RootFolderPaths are copied with ToArray, and fFilePaths and fBasePaths are
    /// replaced rather than changed by later runs, so a returned Result keeps its values.
    /// </summary>
    public Result Run(IEnumerable<string> paths)
    {
      fPaths = paths;
      fRootFolderPaths.Clear();
      fFilePathsInFolders.Clear();
      fFolderItems.Clear();
      _Collect();
      _Normalize();

      return new Result
      {
        FolderItems = fFolderItems.ToArray(),
        FilePaths = fFilePaths ?? Enumerable.Empty<string>(),
        BasePaths = fBasePaths ?? Enumerable.Empty<string>(),
        RootFolderPaths = fRootFolderPaths.ToArray(),
        FileNames = fFilePaths?.Select(System.IO.Path.GetFileName)
                      .ToArray() ?? Enumerable.Empty<string>()
      };
    }

    #endregion

    #region Private methods

    private void _Collect()
    {
      _CollectRootFolderPaths();
      _CollectInputFilePaths();
      _CollectFolderItems();
      _CollectFilePathsInFolders();
      _CollectFilePaths();
      _CollectBasePaths();
    }

    private void _CollectRootFolderPaths()
    {
      // Descending order sorts each folder before any folder whose path is a prefix of it. A
      // folder is kept only when no folder still in the queue is a path prefix of it.
      var queue = new Queue<string>(fPaths
        .Where(p => p.IsDirPath())
        .OrderByDescending(p => p));

      // Example: "C:\c", "C:\a\b", "C:\a" in queue order; "C:\c" has no prefix left and is kept,
      // "C:\a\b" finds "C:\a" still queued and is dropped, "C:\a" is kept.
      while (queue.IsEmpty() == false)
      {
        string dirPath = queue.Dequeue();

        bool hasRoot = queue.Any(path => dirPath.HasPathPrefix(path));

        if (hasRoot == false)
          fRootFolderPaths.Add(dirPath);
      }
    }

    /// <summary>
    /// Paths under a root are left out here because the folder scan lists the files it finds under
    /// each root.
    /// </summary>
    private void _CollectInputFilePaths()
    {
      fInputFilePaths = fPaths.Where(path
        => !path.IsDirPath() && !fRootFolderPaths.Any(dp => path.HasPathPrefix(dp)))
        .ToArray();
    }

    /// <summary>
    /// Subfolders at any depth get the root's parent as base, so every relative path is taken from
    /// that parent and starts at the root folder.
    /// </summary>
    private IEnumerable<PathItem> _CollectFolderItems()
    {
      var collection = new List<PathItem>();

      foreach (string rootFolderPath in fRootFolderPaths)
      {
        DirectoryInfo rootFolderInfo = new DirectoryInfo(rootFolderPath);
        string parentPath = rootFolderPath.ParentPath();

        fFolderItems.Add(new PathItem(rootFolderPath, parentPath));

        foreach (DirectoryInfo dirInfo in _SubFolders(rootFolderInfo))
        {
          try
          {
            fFolderItems.Add(new PathItem(dirInfo.FullName, parentPath));
          }
          catch (UnauthorizedAccessException) { }
          catch (Exception) { }
        }
      }

      return collection;
    }

    /// <summary>
    /// Prepend puts each root before its subfolders, so files lying directly in the root are
    /// included too.
    /// </summary>
    private void _CollectFilePathsInFolders()
    {
      foreach (FileInfo fileInfo in fRootFolderPaths.Select(dp => new DirectoryInfo(dp))
                                                    .SelectMany(di => _SubFolders(di).Prepend(di))
                                                    .SelectMany(_Files))
      {
        try
        {
          fFilePathsInFolders.Add(fileInfo.FullName);
        }
        catch (UnauthorizedAccessException) { }
        catch (Exception) { }
      }
    }

    /// <summary>
    /// All folders below the given one; a folder that cannot be read is listed but not entered.
    /// </summary>
    private static IEnumerable<DirectoryInfo> _SubFolders(DirectoryInfo dirInfo)
    {
      DirectoryInfo[] subInfos;
      try
      {
        subInfos = dirInfo.GetDirectories();
      }
      catch (UnauthorizedAccessException) { subInfos = new DirectoryInfo[0]; }

      // Lazy depth-first walk: each child comes before its own descendants, and a child's folders
      // are read only when enumeration reaches it.
      return subInfos.SelectMany(di => _SubFolders(di).Prepend(di));
    }

    /// <summary>
    /// The files directly in the folder; none when it cannot be read.
    /// </summary>
    private static IEnumerable<FileInfo> _Files(DirectoryInfo dirInfo)
    {
      try
      {
        return dirInfo.GetFiles();
      }
      catch (UnauthorizedAccessException) { return new FileInfo[0]; }
    }

    /// <summary>
    /// Input files come first, then the files found under the roots.
    /// </summary>
    private void _CollectFilePaths()
    {
      fFilePaths = fInputFilePaths.Concat(fFilePathsInFolders)
        .ToArray();
    }

    /// <summary>
    /// No duplicates are removed: two input files in one folder add that folder twice.
    /// </summary>
    private void _CollectBasePaths()
    {
      IEnumerable<string> parentPathsOfRootPaths
        = fRootFolderPaths.Select(p => p.ParentPath());

      IEnumerable<string> parentPathsOfInputFilePaths
        = fInputFilePaths.Select(p => p.ParentPath());

      fBasePaths
        = parentPathsOfRootPaths
            .Concat(parentPathsOfInputFilePaths)
            .OrderByDescending(p => p)
            .ToArray();
    }

    private void _Normalize()
    {
    }

    #endregion
  }
}
