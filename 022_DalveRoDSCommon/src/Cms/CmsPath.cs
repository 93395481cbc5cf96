using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Cms {
    /// <summary>
    /// Represents a CMS path (with support for visit).
    /// </summary>
    public sealed class CmsPath {
        /// <summary>
        /// Segments only ever grow; nothing here removes one.
        /// </summary>
        private IList<string> fSegments = new List<string>();
        /// <summary>
        /// A cursor of -1 means visiting has not started; Next must be called before Current gives
        /// a segment.
        /// </summary>
        private int fCurrent = -1;

        /// <summary>
        /// Creates path.
        /// </summary>
        public CmsPath() {
        }

        /// <summary>
        /// Creates path.
        /// </summary>
        public CmsPath(IEnumerable<string> segments) {
            // Segments are copied in as given, with no empty-segment filtering, unlike Collect.
            fSegments.AddRange(segments);
        }

        /// <summary>
        /// Moves to the next path segment and returns true if succeeded.
        /// </summary>
        /// <returns>true if path segment exists; false, otherwise.</returns>
        public bool Next() {
            // Keeps advancing past the end, so Current stays null after the path is exhausted;
            // Reset restarts it.
            fCurrent++;
            return fCurrent < fSegments.Count;
        }

        /// <summary>
        /// Current path segment.
        /// </summary>
        /// <remarks>
        /// Current path segment can be null, if the path has been completely visited.
        /// </remarks>
        public string Current {
            get {
                // Null both before the first Next and after the last segment.
                if (fCurrent < 0 || fCurrent >= fSegments.Count)
                    return null;
                return fSegments[fCurrent];
            }
        }

        /// <summary>
        /// Resets path.
        /// </summary>
        public void Reset() {
            fCurrent = -1;
        }

        /// <summary>
        /// Adds the path segment to the collected path.
        /// </summary>
        /// <remarks>
        /// The segment is not added the collected path, if it is empty.
        /// </remarks>
        /// <param name="segment"></param>
        public void Collect(string segment) {
            // Empty segments are skipped so ToString never produces a double slash from them.
            if (segment.HasValue())
                fSegments.Add(segment);
        }

        /// <summary>
        /// Returns string representation of the path.
        /// </summary>
        public override string ToString() {
            // An empty path gives "/"; segments ["a","b"] give "/a/b".
            return "/" + string.Join("/", fSegments);
        }
    }
}
