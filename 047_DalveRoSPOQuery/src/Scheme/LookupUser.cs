/*
 * Holds a user lookup as id, name and email, built either from a SharePoint FieldUserValue or from
 * separate values.
 */
using Microsoft.SharePoint.Client;

namespace DalveRo.SPO.Query.Scheme
{
    internal sealed class LookupUser
    {
        public LookupUser(FieldUserValue user)
        {
            // The lookup id and lookup value become Id and Name.
            Id = user.LookupId;
            Name = user.LookupValue;
            Email = user.Email;
        }

        public LookupUser(int id, string name, string email)
        {
            Id = id;
            Name = name;
            Email = email;
        }

        public int Id { get; }

        public string Name { get; }

        public string Email { get; }
    }
}
