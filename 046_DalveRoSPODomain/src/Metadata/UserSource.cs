/*
 * User source settings: a user-or-group flag and a scope, where scope 0 makes AllUser true.
 */
namespace DalveRo.SPO.Domain.Metadata {
  public sealed class UserSource {
    public UserSource(bool user_group, int scope) {
      UserOrGroup = user_group;
      Scope = scope;
    }

    public bool UserOrGroup { get; }
    public int Scope { get; }
    public bool AllUser { get { return Scope == 0; } }
  }
}
