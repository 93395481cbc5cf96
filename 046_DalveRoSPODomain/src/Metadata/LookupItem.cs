/*
 * Holds a lookup value as an integer ID plus display text; identity is the ID alone, so equal IDs
 * mean equal items and equal hashes.
 */
using System;

namespace DalveRo.SPO.Domain.Metadata
{
    public sealed class LookupItem : IEquatable<LookupItem>
    {
        public LookupItem(string s, string display)
        {
            // If s does not parse as an int, nothing is assigned: LookupId stays 0 and Display
            // null even when display is given, while "12" with "Alpha" gives ID 12.
            if (int.TryParse(s, out int id))
            {
                LookupId = id;
                Display = display;
            }
        }

        public LookupItem(int lookupId, string display)
        {
            LookupId = lookupId;
            Display = display;
        }

        /// <summary>
        /// LookupValue ID
        /// </summary>
        public int LookupId { get; }

        /// <summary>
        /// LookupValue.LookupValue, the display string
        /// </summary>
        public string Display { get; }

        public bool Equals(LookupItem other)
        {
            if (other == null) { return false; }
            // Display is ignored here, so (5, "A") equals (5, "B").
            return LookupId == other.LookupId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LookupItem);
        }

        public override int GetHashCode()
        {
            return LookupId.GetHashCode();
        }
    }
}
