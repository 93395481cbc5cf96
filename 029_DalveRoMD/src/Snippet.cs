namespace DalveRo.MD
{
    /// <summary>
    /// The snippet item.
    /// </summary>
    public class Snippet
    {
        /// <summary>
        /// These names are snippet file names, and Get(string) looks snippets up by them.
        /// </summary>
        public const string BulletedList = "bulleted_list.md";
        public const string NumberedList = "numbered_list.md";
        public const string TaskList = "task_list.md";
        public const string Table = "table.md";

        /// <summary>
        /// Gets the name of this snippet.
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// Gets or sets if this snippet is a block element. False if it is inline element.
        /// </summary>
        public bool IsBlock { get; internal set; }
        /// <summary>
        /// Gets the content (markdown) of this snippet.
        /// </summary>
        public string Markdown { get; internal set; }
        /// <summary>
        /// Gets the category of this snippet.
        /// </summary>
        public string Category { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Snippet"/> class.
        /// </summary>
        public Snippet()
        {
        }
    }
}
