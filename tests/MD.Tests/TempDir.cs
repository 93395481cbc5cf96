/*
 * Creates a per-test folder named with an md_ prefix under the temp path. Write joins a relative
 * path to the folder, creates its parent folders and writes the text. Dispose deletes the tree,
 * ignoring errors.
 */
using System;
using System.IO;

namespace MD.Tests
{
    /// <summary>A fresh folder under the temp path, removed on Dispose.</summary>
    sealed class TempDir : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "md_" + Guid.NewGuid().ToString("N"));

        public TempDir() { Directory.CreateDirectory(Path); }

        public string Write(string relPath, string content)
        {
            var full = System.IO.Path.Combine(Path, relPath);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full));
            File.WriteAllText(full, content);
            return full;
        }

        public void Dispose() { try { Directory.Delete(Path, true); } catch { } }
    }
}
