using System.Windows.Media.Imaging;

namespace DalveRo.Asset.Domain
{
    /// <summary>
    /// One set of images looked up by key.
    /// </summary>
    public interface IImageSet
    {
        BitmapImage this[string key] { get; }
    }
}
