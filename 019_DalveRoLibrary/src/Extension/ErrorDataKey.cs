namespace DalveRo.Library.Extension
{
    /// <summary>
    /// Keys of the entries added to Exception.Data to tell what failed.
    /// </summary>
    public static class ErrorDataKey
    {
        public const string Target = "Target";
        public const string Message = "Message";
    }
}
