/*
 * Carries the options of one SharePoint action as a plain settable bag: comment, version mode,
 * source and target locations, and arbitrary key/value extras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Extension;
using System.Diagnostics.CodeAnalysis;

namespace DalveRo.SP.Common.Model {
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class SpActionInfo {
        public string Comment { get; set; }
        public VersionMode VersionMode { get; set; }
        public bool RetainLockRequested { get; set; }

        public string NewName { get; set; }
        /// <summary>
        /// Splits the new name on '/' into its path segments.
        /// </summary>
        public string[] NewNameTokens { get { return NewName.Tokenize('/'); } }
        public string ModifiedName { get; set; }
        public bool HasFromLocation { get { return !string.IsNullOrEmpty(FromLocation); } }
        public string FromLocation { get; set; }
        public string ToLocation { get; set; }
        public bool OverWritable { get; set; }
        public bool Publishable { get; set; }
        public string FromWebLocation { get; set; }
        public string ToWebLocation { get; set; }

        public object Source { get; set; }
        public IEnumerable<string> LocalItems { get; set; }
        public IEnumerable<KeyValuePair<string, object>> KeyValues { get; set; }

        /// <summary>
        /// Both web locations must be non-empty and equal ignoring case. If either one is missing,
        /// the action is never treated as same-web.
        /// </summary>
        public bool FromSameWeb { get { return !string.IsNullOrEmpty(FromWebLocation) && !string.IsNullOrEmpty(ToWebLocation) && FromWebLocation.MatchIgnoreCase(ToWebLocation); } }

        public T GetValue<T>(string name) {
            if (KeyValues == null) { return default(T); }
            // An absent key yields a null Value, which returns the default; the
            // key match is case-sensitive.
            var value = KeyValues.FirstOrDefault(kv => kv.Key.Equals(name)).Value;
            // The stored object is cast, not converted, so a boxed int requested as long throws
            // InvalidCastException.
            return value == null ? default(T) : (T)value;
        }
    }
}
