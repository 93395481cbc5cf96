namespace DalveRo.DS.Common.Models
{
	/// <summary>
	/// Pairs a repository object id with its local file path.
	/// </summary>
	public sealed class DfDoc
	{
		/// <summary>
		/// Gets or sets the object identifier.
		/// </summary>
		/// <value>
		/// The object identifier.
		/// </value>
		public string ObjectId { get; set; }

		/// <summary>
		/// Gets or sets the file path.
		/// </summary>
		/// <value>
		/// The file path.
		/// </value>
		public string FilePath { get; set; }
	}
}
