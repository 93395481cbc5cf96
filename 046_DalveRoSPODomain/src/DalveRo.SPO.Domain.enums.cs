namespace DalveRo.SPO.Domain
{
    public enum Credential
    {
        Windows,
        FormsBased,

        // Other names the parts use: Windows sign-in carries a token, forms-based sign-in a cookie.
        FormBased = FormsBased,
        Token = Windows,
        Cookie = FormsBased
    }

    public enum Platform
    {
        Online,
        OnPremise,
        /// <summary>
        /// Any is -1, outside the 0 and 1 values of the real platforms.
        /// </summary>
        Any = -1,

        // Other names the parts use for OnPremise.
        Premise = OnPremise,
        OnPremises = OnPremise
    }

    public enum ReferenceMode
    {
        Url,
        ServerRelativePath,
        NixPath,
        AbsolutePath,
        RelativePath
    }
}
