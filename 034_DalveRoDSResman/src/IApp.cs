/*
 * Application contract whose only member is Shutdown, taking no arguments.
 */
namespace DalveRo.DS.Resman {
	internal interface IApp {
		void Shutdown();
	}
}
