using System;
using System.IO;

namespace SPO.Tests
{
    /// <summary>A fresh folder under the temp path, removed on Dispose.</summary>
    sealed class TempDir : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "spo_" + Guid.NewGuid().ToString("N"));

        public TempDir() { Directory.CreateDirectory(Path); }

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose() { try { Directory.Delete(Path, true); } catch { } }
    }
}
