/*
 * Declares PreviewContext, whose context argument defaults to null when callers omit it.
 */
namespace DalveRo.Kit
{
    public interface IContextAware
    {
        void PreviewContext( object context = null );
    }
}
