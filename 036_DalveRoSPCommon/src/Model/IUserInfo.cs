/*
 * A sign-in identity with user, domain and login names, a password and a mode; Accept dispatches
 * to a visitor by credential type.
 */
namespace DalveRo.SP.Common.Model
{
    public interface IUserInfo
    {
        string UserName { get; }
        string DomainName { get; }
        string LoginName { get; }
        string Password { get; }
        AuthMode AuthMode { get; }
        bool IsValid { get; }
        void Accept(IUserInfoVisitor visitor);
    }
}
