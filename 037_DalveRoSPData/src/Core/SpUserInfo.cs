/*
 * Immutable pair of a user id and login name. The id is matched by equality and the login name
 * through the Match extension.
 */
namespace DalveRo.SP.Data.Core {
	using DalveRo.Library.Extension;
	using DalveRo.SP.Data.Internal;

	internal sealed class SpUserInfo : ISpUserInfo {
		private readonly int fId;
		private readonly string fLoginName;

		public SpUserInfo(int id, string loginName) {
			fId = id;
			fLoginName = loginName;
		}

		public int Id {
			get {
				return fId;
			}
		}

		public bool MatchById(int id) {
			return fId == id;
		}

		public bool MatchByName(string name) {
			return fLoginName.Match(name);
		}
	}//class
}//ns
