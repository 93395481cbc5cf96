/*
 * Shell controller contract whose only member is ShutDown.
 */
namespace DalveRo.SP.Module.Shell
{
    internal interface IShellController
    {
        void ShutDown();
    }
}
