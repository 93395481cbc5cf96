/*
 * Holds shared constants: work-set ID prefixes, row limits, version and copy-mode strings, and a
 * property that generates a new work-set ID on each read.
 */
namespace DalveRo.SPO.Domain
{
    public static class Constants
    {
        private static int sWorkSetSeed = 0;

        public const string WorkSetIdPrefix = "workset_";
        public const string WorkSet1 = WorkSetIdPrefix + "1";
        public const string WorkSet2 = WorkSetIdPrefix + "2";

        public const int MaxRowLimit = 5000;
        public const int RowLimit = 500;

        /// <summary>
        /// Each read increments the shared seed first, so the first read gives "workset_1", the
        /// same as WorkSet1, and the next gives "workset_2".
        /// </summary>
        public static string WorkSetId => WorkSetIdPrefix + ++sWorkSetSeed;

        public const string Major = "major";
        public const string Minor = "minor";

        public const string AsRef = "ref";
        public const string AsCopy = "copy";
        public const string AsPrompt = "";
    }
}
