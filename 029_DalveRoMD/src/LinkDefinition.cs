namespace DalveRo.MD
{
    /// <summary>
    /// A link reference definition of the document: "[Label]: Uri "Title"".
    /// </summary>
    public sealed class LinkDefinition
    {
        public string Label { get; set; }
        public string Uri { get; set; }
        public string Title { get; set; }

        /// <summary>How the link dialog lists it, e.g. "[home] http://x".</summary>
        public string DisplayString => $"[{Label}] {Uri}";
    }
}
