namespace DalveRo.DS.Common.Models
{
	#region FetchStatus
	/// <summary>
	/// Paging state of a query: the next page starts at NextIndex and holds up to ChunkSize rows;
	/// HasMore says whether another fetch is worth doing.
	/// </summary>
	public sealed class FetchStatus
	{
		/// <summary>
		/// Gets or sets the where.
		/// </summary>
		/// <value>
		/// The where.
		/// </value>
		public string Where { get; set; }

		/// <summary>
		/// Gets or sets the query identifier.
		/// </summary>
		/// <value>
		/// The query identifier.
		/// </value>
		public string QueryId { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="FetchStatus"/> has more.
		/// </summary>
		/// <value>
		///   <c>true</c> if has more; otherwise, <c>false</c>.
		/// </value>
		public bool HasMore { get; set; }

		/// <summary>
		/// Gets or sets the size of the chunk.
		/// </summary>
		/// <value>
		/// The size of the chunk.
		/// </value>
		public long ChunkSize { get; set; }

		/// <summary>
		/// Gets or sets the index of the next.
		/// </summary>
		/// <value>
		/// The index of the next.
		/// </value>
		public long NextIndex { get; set; }

		/// <summary>
		/// Gets or sets the total.
		/// </summary>
		/// <value>
		/// The total.
		/// </value>
		public long Total { get; set; }
	}
	#endregion
}
