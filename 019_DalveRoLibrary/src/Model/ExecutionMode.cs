namespace DalveRo.Library.Model
{
	public enum ExecutionMode
	{
		/// <summary>
		/// Whether an operation runs synchronously or asynchronously.
		/// </summary>
		Sync,
		Async,

		// Names the SP data provider uses for the same modes.
		Serial = Sync,
		Parallel = Async
	}
}
