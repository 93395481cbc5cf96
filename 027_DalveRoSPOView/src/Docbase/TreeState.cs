using System.Collections.Generic;
using System.Linq;

namespace DalveRo.SPO.View.Docbase
{
    /// <summary>
    /// The open branches of a tree, each as a root-to-leaf path of ids, and the selected id.
    /// </summary>
    internal sealed class TreeState<T>
    {
        private readonly List<TPath<T>> fPaths = new List<TPath<T>>();

        public T SelectedId { get; set; }

        public IEnumerable<TPath<T>> Paths => fPaths;

        public void Collect(IEnumerable<T> path)
        {
            fPaths.Add(new TPath<T>(path));
        }
    }

    /// <summary>
    /// One recorded path, read a segment at a time: Next moves to the following segment and
    /// Reset rewinds to before the first.
    /// </summary>
    internal sealed class TPath<T>
    {
        private readonly T[] fSegments;
        private int fIndex = -1;

        public TPath(IEnumerable<T> segments)
        {
            fSegments = segments.ToArray();
        }

        public T Current => fSegments[fIndex];

        public bool Next()
        {
            if (fIndex + 1 >= fSegments.Length) { return false; }
            fIndex++;
            return true;
        }

        public void Reset()
        {
            fIndex = -1;
        }
    }
}
