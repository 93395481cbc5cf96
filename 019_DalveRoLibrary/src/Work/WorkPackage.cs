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
			fTokenSource = tokenSource;
		}

		/// <summary>
		/// A null source yields CancellationToken.None, which never signals cancellation.
		/// </summary>
		public CancellationToken Token { get { return fTokenSource == null ? CancellationToken.None : fTokenSource.Token; } }

		// Members

		private readonly CancellationTokenSource fTokenSource;
	}
}
