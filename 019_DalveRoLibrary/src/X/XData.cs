/*
 * A shared null object for IXData: it reports no keys, returns an empty string for any key, and
 * matches nothing but itself by reference.
 */
using System.Collections.Generic;
using DalveRo.Library.Log;
using DalveRo.Library.Model;

namespace DalveRo.Library.X {
    /// <summary>
    /// IXDataのDummy実装クラス。
    /// </summary>
    public sealed class XData : IXData {
        public static IXData Dummy {
            get { return sDummy; }
        }

        /// <summary>
        /// Private so Dummy stays the only instance, which the reference check in Match relies on.
        /// </summary>
        private XData() {
        }

        public string this[string key] {
            get { return string.Empty; }
        }

        public IEnumerable<string> Keys {
            // A new empty array per call.
            get { return new string[] { }; }
        }

        public bool Contains(string key) {
            return false;
        }

        public bool Match(IXData data) { return object.ReferenceEquals(this, data); }

        public bool HasValue(string value, IStringMatcher matcher) { return false; }

        public bool HasValueContent(string key) { return false; }

        private static readonly IXData sDummy = new XData();
    }
}
