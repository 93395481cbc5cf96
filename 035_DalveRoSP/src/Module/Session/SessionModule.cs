/*
 * Registers the session controller as one shared instance and the login view and view model as
 * types.
 */
using DalveRo.Wpf.Library.Base;

namespace DalveRo.SP.Module.Session
{
	internal sealed class SessionModule : ModuleBase
	{
		public override void Initialize()
		{
			RegisterSingleton<ISessionController, SessionController>();
			RegisterType<LoginView>();
			RegisterType<ILoginViewModel, LoginViewModel>();
		}
	}
}
