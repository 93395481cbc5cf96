/*
 * Keeps groups, users and per-group user lists as id and title pairs, adding an entry only when no
 * matching one exists, and clears them whole or by group id.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Models;
namespace DalveRo.SPO.Query.Scheme {
internal sealed class UserGroups {List<NamedValue> _Grps=new List<NamedValue>();List<NamedValue> _Usrs=new List<NamedValue>();Dictionary<int,List<NamedValue>> _Ugrps=new Dictionary<int,List<NamedValue>>();public UserGroups() {}
/// <summary>
/// A scope with no per-group list yields an empty sequence.
/// </summary>
public IEnumerable<NamedValue> Groups=>_Grps;public IEnumerable<NamedValue> Users=>_Usrs;public IEnumerable<NamedValue> GetUsers(int scope) {return _Ugrps.ContainsKey(scope)?_Ugrps[scope]:Enumerable.Empty<NamedValue>();
}public void AddGroup(int id,string title) {
if(_Grps.FirstOrDefault(g =>g.Name==id.ToString())==null) {_Grps.Add(new NamedValue(id.ToString(),title));}}
/// <summary>
/// Duplicates are found by comparing Value with the title, while groups and per-group users compare
/// Name with the id text.
/// </summary>
public void AddUser(int id,string title,string email) {if(_Usrs.FirstOrDefault(u =>u.Value==title)==null) {_Usrs.Add(new NamedValue(id.ToString(),title));}}
public void AddUserPerGroup(int gid,int id,string title,string email) {if(!_Ugrps.ContainsKey(gid)) {_Ugrps.Add(gid,new List<NamedValue>());}
List<NamedValue> users=_Ugrps[gid];if(users.FirstOrDefault(u =>u.Name==id.ToString())==null) {users.Add(new NamedValue(id.ToString(),title));}}
public void ClearGroups() {_Grps.Clear();}public void ClearUsers() {_Usrs.Clear();}
public void ClearUserGroup(int gid) {if(_Ugrps.ContainsKey(gid)) {_Ugrps.Remove(gid);}}
}}
