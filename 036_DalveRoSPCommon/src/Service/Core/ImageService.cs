/*
 * Loads PNG images by key from the host image directory on first request and caches them by name,
 * so each name is loaded at most once per instance. The Blank key, and any image that fails to
 * load, return one shared empty bitmap. A failure is logged and cached like a success, so the same
 * name is not retried.
 */
using DalveRo.Library.Log;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace DalveRo.SP.Common.Service.Core
{
    internal sealed class ImageService : IImageService
    {
        #region Public.Methods

        public ImageService(IHostService hostService, IXLogger logger)
        {
            if (hostService == null) 
                throw new ArgumentNullException("hostService");
            if (logger == null) 
                throw new ArgumentNullException("logger");

            fImageDir = hostService.ImageDir;
            fLogger = logger;
        }

        public BitmapImage this[ImageKey imageKey]
        {
            get
            {
                return imageKey == ImageKey.Blank ? fEmptyImage : _FindOrCreateImage(imageKey.ToString());
            }
        }
    
        #endregion Public.Methods

        #region Private.Methods

        BitmapImage _FindOrCreateImage(string imageName)
        {
            _EnsureImageLoaded(imageName);
            return fImages[imageName];
        }

        void _EnsureImageLoaded(string imageName)
        {
            if (fImages.ContainsKey(imageName))
                return;

            BitmapImage image;
            try
            {
                // The path is plain concatenation, so the image directory must end with a
                // separator: a directory "C:/img/" and a key named Foo give "C:/img/Foo.png". A
                // relative result makes the Uri constructor throw, which lands in the catch.
                image = new BitmapImage(new Uri(fImageDir + imageName + ".png"));
                // Freezing makes the WPF bitmap read-only, so it can be shared across threads.
                image.Freeze();
            }
            catch (Exception ex)
            {
                image = fEmptyImage;
                fLogger.Error(ex);
            }

            // Storing the empty bitmap on failure means later requests for this name skip the load
            // and the log.
            fImages[imageName] = image;
        }

        #endregion Private.Methods

        #region Private.Variables

        readonly string fImageDir;
        readonly IXLogger fLogger;

        readonly BitmapImage fEmptyImage = new BitmapImage();
        readonly IDictionary<string, BitmapImage> fImages = new Dictionary<string, BitmapImage>();

        #endregion Private.Variables
    }
}
