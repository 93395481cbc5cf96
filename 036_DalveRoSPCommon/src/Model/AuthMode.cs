namespace DalveRo.SP.Common.Model
{
    /// <summary>
    /// How the user signs in; matches the two IUserInfoVisitor overloads.
    /// </summary>
    public enum AuthMode
    {
        Credential,
        Form,
    }
}
