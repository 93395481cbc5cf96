namespace DalveRo.MD.Dita
{
    /// <summary>
    /// A qualified XML name: namespace URI, local part and the prefixed name as written.
    /// </summary>
    public sealed class QName
    {
        public QName(string namespaceUri, string localPart, string displayName = null)
        {
            NamespaceURI = namespaceUri ?? string.Empty;
            LocalPart = localPart;
            DisplayName = displayName ?? localPart;
        }

        public string NamespaceURI { get; }
        public string LocalPart { get; }
        public string DisplayName { get; }
    }
}
