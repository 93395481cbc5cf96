/*
 * An indexer that returns the WPF bitmap for an image key.
 */
namespace DalveRo.SP.Common.Service
{
    public interface IImageService
    {
        System.Windows.Media.Imaging.BitmapImage this[ImageKey imageKey] { get;}
    }
}
