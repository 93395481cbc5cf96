/*
 * Empty message signalling that copy options are settled and copying may start.
 */
namespace DalveRo.DS.Organize
{
    internal sealed class CopyReady
    {
    }
}
