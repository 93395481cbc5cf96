namespace DalveRo.Library.Transfer
{
    /// <summary>
    /// A local folder to create at the destination, under its path relative to the transfer scope.
    /// </summary>
    public sealed class PathItem
    {
        public PathItem(string absolutePath, string relativePath)
        {
            AbsolutePath = absolutePath;
            RelativePath = relativePath;
        }

        public string AbsolutePath { get; private set; }

        public string RelativePath { get; private set; }
    }
}
