/*
 * String-keyed string store behind IXData. Reads of missing keys give an empty string, writes are
 * internal, and Match compares whole contents.
 */
namespace DalveRo.SP.Data.Model {
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using DalveRo.Library.X;

	internal sealed class SpData : IXData {
		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.IsNullOrEmpty(System.String)", Justification = "MS-defined constant string is OK")]
		public string this[string key] {
			get {
				var value = string.Empty;
				// A null key is looked up as the empty string, so reading never throws and an
				// absent key reads as empty.
				if(!fStorage.TryGetValue(key ?? string.Empty, out value)) {
					return string.Empty;
				}
				return value;
			}
			internal set {
				// The setter maps no null key, so the dictionary throws ArgumentNullException on a
				// null key, and an existing key is overwritten.
				fStorage[key] = value;
			}
		}

		public IEnumerable<string> Keys {
			get {
				return fStorage.Keys;
			}
		}

		//NOTE: the getter/setter key is not checked, don't have to follow Microsoft's constant string
		[SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.String.IsNullOrEmpty(System.String)", Justification = "MS-defined constant string is OK")]
		public bool Contains(string key) {
			// Null or empty keys report false here, even though the indexer can store an empty
			// key.
			return !string.IsNullOrEmpty(key) && this.Keys.Contains(key);
		}

		public bool Match(IXData newData) {
			var spData = newData as SpData;
			// Only another SpData, or this same instance, can match. Any other IXData returns
			// false.
			return ReferenceEquals(this, newData) || (spData != null && spData.Match(this.fStorage));
		}

		public bool HasValue(string value, Library.Model.IStringMatcher matcher) {
			// Scans every value in the store, passing each stored value first and the searched
			// value second to the matcher.
			return this.Keys.Select(key => this[key]).Any((val) => matcher.Match(val, value));
		}

		public bool HasValueContent(string key) {
			return !string.IsNullOrEmpty(this[key]);
		}

		public bool Match(System.Collections.Generic.IDictionary<string, string> storage) {
      // Equal key counts plus no pair of this store missing from the other means the contents are
      // the same. For example, {a:1} against {a:2} has equal counts, but the pair a:1 is not
      // found, so the result is false.
      return storage != null 
			        && fStorage.Keys.Count == storage.Keys.Count 
			        && !fStorage.Except(storage).Any();
		}

		private readonly IDictionary<string, string> fStorage = new Dictionary<string, string>();
	}//class
}//ns
