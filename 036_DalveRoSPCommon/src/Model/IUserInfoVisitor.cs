/*
 * A visitor with one overload for each sign-in kind: credentials or forms.
 */
namespace DalveRo.SP.Common.Model
{
    public interface IUserInfoVisitor
    {
        void Visit(CredentialInfo credentials);
        void Visit(FormAuthInfo formAuth);
    }
}
