using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using DalveRo.Asset.Domain;

namespace DalveRo.Asset
{
    /// <summary>
    /// Loads images once and caches them, failures included (as null). Names go through
    /// _ResolvePathCore, which a subclass may point at its own images; App and File always read
    /// this assembly's images.
    /// </summary>
    public class Images : IImages
    {
        public Images()
        {
            App = new ImageSet(key => _Load(_AssetUri(key)));
            File = new ImageSet(format => _Load(_AssetUri(format?.ToLowerInvariant())));
        }

        public BitmapImage this[string name] => string.IsNullOrEmpty(name) ? null : _Load(_ResolvePathCore(name));

        public IImageSet App { get; }

        public IImageSet File { get; }

        /// <summary>
        /// The pack URI of an image name; by default the PNG of that name in this assembly.
        /// </summary>
        protected virtual string _ResolvePathCore(string imagePath)
        {
            return _AssetUri(imagePath);
        }

        private static string _AssetUri(string name)
        {
            return string.IsNullOrEmpty(name) ? null : string.Format(AssetUri, name);
        }

        private BitmapImage _Load(string uri)
        {
            if (uri == null)
            {
                return null;
            }
            lock (fCache)
            {
                if (!fCache.TryGetValue(uri, out var image))
                {
                    try
                    {
                        image = new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
                        // Frozen images can be shared across threads.
                        image.Freeze();
                    }
                    catch (Exception)
                    {
                        image = null;
                    }
                    fCache[uri] = image;
                }
                return image;
            }
        }

        private const string AssetUri = "pack://application:,,,/DalveRo.Asset;component/Images/{0}.png";

        private readonly Dictionary<string, BitmapImage> fCache = new Dictionary<string, BitmapImage>();

        private sealed class ImageSet : IImageSet
        {
            public ImageSet(Func<string, BitmapImage> load)
            {
                fLoad = load;
            }

            public BitmapImage this[string key] => fLoad(key);

            private readonly Func<string, BitmapImage> fLoad;
        }
    }
}
