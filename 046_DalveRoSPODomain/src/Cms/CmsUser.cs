/*
 * Immutable user record holding an id, a login name and a title, which can also be built from a
 * dynamic object.
 */
namespace DalveRo.SPO.Domain.Cms
{
    using System;

    [Serializable]
    public sealed class CmsUser : IEquatable<CmsUser>
    {
        public CmsUser(String userId, String loginName, String title)
        {
            UserId = userId;
            LoginName = loginName;
            Title = title;
        }
        public String UserId { get; }
        public String LoginName { get; }
        public String Title { get; }

        public bool Equals(CmsUser other)
        {
            if (other == null)
                return false;

            // Title is ignored, so two users with the same id and login but different titles
            // compare equal.
            return UserId == other.UserId && LoginName == other.LoginName;
        }

        public static CmsUser Create(dynamic data)
        {
            // Each member is looked up by name at runtime and converted with ToString, so a
            // missing member or a null value throws here.
            return new CmsUser(
                userId: data.UserId.ToString(),
                loginName: data.LoginName.ToString(),
                title: data.Title.ToString()
                );
        }
    }
}
