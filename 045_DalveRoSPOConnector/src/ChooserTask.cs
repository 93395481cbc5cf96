namespace DalveRo.SPO.Connector {
    using System;
    using System.Linq;
    using DalveRo.Kit.Extensions;

    /// <summary>
    /// The editor's chooser task codes. The picker titles are keyed by these values.
    /// </summary>
    internal static class ChooserTask {
        public const long SelectFile = 3L;
        public const long FindFile = 4L;
        public const long ElementWithContentReference = 111;
        public const long GlossaryReference = 122;

        /// <summary>
        /// A select or find task is refined by a "application/x-dalvero-repo-subtask-NNN" mime type
        /// to its subtask (111 to 122); the last valid one wins, and without one it stays
        /// SelectFile. Every other task, or no mime types, is returned unchanged.
        /// </summary>
        public static long Convert(long task, dynamic mimeTypes) {
            if ((task != SelectFile && task != FindFile) || mimeTypes == null) {
                return task;
            }
            long subtask = SelectFile;
            while (mimeTypes.hasNext()) {
                string mimeType = (string)mimeTypes.next();
                if (mimeType.StartsWith("application/x-dalvero-repo-subtask-")) {
                    var last = mimeType.Split('-').Last();
                    new Action(() => {
                        long val = long.Parse(last);
                        if (val >= ElementWithContentReference && val <= GlossaryReference) {
                            subtask = val;
                        }
                    }).NoThrow(null);
                }
            }
            return subtask;
        }
    }
}
