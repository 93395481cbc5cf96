namespace DalveRo.DS.Common.Events
{
	/// <summary>
	/// Names the checkout folder for query caching.
	/// </summary>
	public sealed class QueryCacheInfo
	{
		/// <summary>
		/// Gets or sets the name of the checkout folder.
		/// </summary>
		/// <value>
		/// The name of the checkout folder.
		/// </value>
		public string CheckoutFolder { get; set; }
	}
}
