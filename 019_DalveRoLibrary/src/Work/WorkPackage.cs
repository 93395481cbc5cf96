using System.Threading;

namespace DalveRo.Library.Work
{
	/// <summary>
	/// Hands the work a cancellation token without exposing the source that can cancel it.
	/// </summary>
	public sealed class WorkPackage : IWorkPackage
	{
		public WorkPackage(CancellationTokenSource tokenSource)
		{
			// Taken now: the unit disposes its source on Cancel and Finish, and a disposed source
			// hands out no token.
			fToken = tokenSource == null ? CancellationToken.None : tokenSource.Token;
		}

		/// <summary>
		/// A null source yields CancellationToken.None, which never signals cancellation.
		/// </summary>
		public CancellationToken Token { get { return fToken; } }

		// Members

		private readonly CancellationToken fToken;
	}
}
