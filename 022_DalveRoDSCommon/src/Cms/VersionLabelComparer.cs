/*
 * Orders version labels so that CURRENT comes before every other label; all other labels are
 * compared ordinally by character code.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Common.Cms
{
    public sealed class VersionLabelComparer : IComparer<string>
    {
        #region IComparer<string> Members

        public int Compare(string x, string y)
        {
            if (x == Df.CURRENT && y != Df.CURRENT)
            {
                return -1;
            }
            if (x != Df.CURRENT && y == Df.CURRENT)
            {
                return 1;
            }

            // The comparison is ordinal, not numeric: 1.10 sorts before 1.2 because '1' is below
            // '2'. Two CURRENT labels compare equal here.
            return string.CompareOrdinal(x, y);
        }

        #endregion
    }
}
