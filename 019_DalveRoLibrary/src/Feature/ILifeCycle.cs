using Microsoft.Practices.Prism;

namespace DalveRo.Library.Feature
{
    /// <summary>
    /// A part that is initialized, switched active, reset, closed and shut down by its owner.
    /// </summary>
    public interface ILifeCycle : IInitializable, IActiveAware, IResetable, IClosable, ICloseAware, IShutDown
    {
    }
}
