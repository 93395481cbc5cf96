/*
 * The identity of a cached item, keyed by NixPath, with match and container tests.
 */
namespace DalveRo.SP.Common.Model
{
    public interface ICacheId
    {
        string NixPath { get; }
        bool Match(ICacheId other);
        bool IsInContainer(string containerPath);
    }
}
