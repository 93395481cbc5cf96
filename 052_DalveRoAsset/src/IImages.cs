using System.Windows.Media.Imaging;
using DalveRo.Asset.Domain;

namespace DalveRo.Asset
{
    /// <summary>
    /// Image lookup: by name through the resolver, App by the keys in Assets, File by file format
    /// (e.g. "xml"). Each gives null for an image that does not exist.
    /// </summary>
    public interface IImages
    {
        BitmapImage this[string name] { get; }

        IImageSet App { get; }

        IImageSet File { get; }
    }
}
