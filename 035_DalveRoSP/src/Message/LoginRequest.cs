/*
 * Carries the connection details and the started work package that together form one login
 * request.
 */
using DalveRo.Library.Work;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Message
{
	internal sealed class LoginRequest : ILoginRequest
	{
		public ConnectionInfo ConnectionInfo { get; set; }

		public IWorkPackage WorkPackage { get; set; }
	}
}
