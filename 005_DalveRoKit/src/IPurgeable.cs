/*
 * Declares a single parameterless Purge call, the same shape that IPubSub declares.
 */
namespace DalveRo.Kit
{
    public interface IPurgeable
    {
        void Purge();
    }
}
