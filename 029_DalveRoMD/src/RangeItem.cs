/*
 * A named span of offsets with optional text fields and a key/value bag that is created on first
 * Set. Its containment tests let the range collections keep only nested items. BlockItem and
 * InlineItem add no members and only mark the kind of range.
 */
using System.Collections.Generic;

namespace DalveRo.MD
{
    public class RangeItem
    {
        public RangeItem(MarkdownName name, int start, int end)
        {
            Name = name;
            
            StartOffset = start;
            EndOffSet = end;
        }

        public MarkdownName Name { get; private set; }

        public int StartOffset { get; private set; }

        public int EndOffSet { get; private set; }

        /// <summary>
        /// For example, start 5 and end 12 give 7; the constructor does not check the order, so end
        /// below start gives a negative length.
        /// </summary>
        public int Length { get { return EndOffSet - StartOffset; } }

        public string Description { get; set; }

        public string Data { get; set; }

        private IDictionary<string, object> fDict;

        public void Set(string key, object val)
        {
            if (fDict == null)
            {
                fDict = new Dictionary<string, object>();
            }

            // Setting an existing key replaces its value.
            fDict[key] = val;
        }

        public T Get<T>(string key, T dflt = default(T))
        {
            if (fDict == null) return dflt;
            if (!fDict.ContainsKey(key)) return dflt;

            // A missing key or an empty bag returns dflt, but a stored value of another type, such
            // as a boxed int read as bool, throws InvalidCastException.
            return (T)fDict[key];
        }

        public bool Contains(int start, int end)
        {
            // Both ends are inclusive, so an identical span counts as contained, and the
            // collections accept duplicates.
            return (start >= StartOffset) && (EndOffSet >= end);
        }

        public bool Contains(RangeItem rng)
        {
            return Contains(rng.StartOffset, rng.EndOffSet);
        }
    }

    class BlockItem : RangeItem
    {
        public BlockItem(MarkdownName name, int start, int end) : base(name, start, end) { }
    }

    class InlineItem : RangeItem
    {
        public InlineItem(MarkdownName name, int start, int end) : base(name, start, end) { }
    }
}
