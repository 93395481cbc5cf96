/*
 * Two shell states. LoginReady is the first member, so it is the enum's default.
 */
namespace DalveRo.SP.Module.Shell.Common
{
    internal enum ShellViewState
    {
        LoginReady,
        MainView
    }
}
