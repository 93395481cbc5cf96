/*
 * Operation controller contract whose only member is ShutDown.
 */
namespace DalveRo.SP.Module.Operation
{
    internal interface IOperationController
    {
        void ShutDown();
    }
}
