namespace DalveRo.SPO.Domain
{
    public enum Credential
    {
        Windows,
        FormsBased
    }

    public enum Platform
    {
        Online,
        OnPremise,
        /// <summary>
        /// Any is -1, outside the 0 and 1 values of the real platforms.
        /// </summary>
        Any = -1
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
