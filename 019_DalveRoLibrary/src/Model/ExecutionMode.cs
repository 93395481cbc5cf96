namespace DalveRo.Library.Model
{
	public enum ExecutionMode
	{
		/// <summary>
		/// Whether an operation runs synchronously or asynchronously.
		/// </summary>
		Sync,
		Async
	}
}
