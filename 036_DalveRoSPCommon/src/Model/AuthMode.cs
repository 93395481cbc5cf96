namespace DalveRo.SP.Common.Model
{
    /// <summary>
    /// How the user signs in; matches the two IUserInfoVisitor overloads.
    /// </summary>
    public enum AuthMode
    {
        Credential,
        Form,

        // Names the login view and the stored logins use: Windows sign-in with a user name and
        // password, or forms sign-in.
        Windows = Credential,
        Wcm = Credential,
        CAML = Credential,
        Web = Form,
    }
}
