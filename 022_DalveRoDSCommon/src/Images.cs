/*
 * Loads and caches WPF bitmap icons from a folder by name. The indexer turns a name into a file
 * path, loads it once and caches the result, null included, so a missing file is tried only once.
 * Two nested views wrap names in format or type subfolder patterns and delegate to this cache, and
 * TypeIcon picks an icon for a CMS object through them with fallbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Log;


namespace DalveRo.DS.Common
{
    internal sealed class Images : IImages, IDisposable
    {
        private string fPath;
        private IXLogger fLogger;
        /// <summary>
        /// Has no source; it is what TypeIcon returns for a null object.
        /// </summary>
        private BitmapImage fBlank = new BitmapImage();
        /// <summary>
        /// Keyed by the full image name; a null value records a failed load.
        /// </summary>
        private Dictionary<string, BitmapImage> fImages = new Dictionary<string, BitmapImage>();


        public Images(string path, IXLogger logger)
        {
            fPath = path;
            fLogger = logger;
            // Both views hold this instance, so they fill one shared cache.
            Formats = new FormatImages(this);
            Types = new TypeImages(this);
        }


        public void Dispose()
        {
            if (fImages != null)
            {
                fImages.Clear();
            }
            Formats = null;
            Types = null;
            fBlank = null;
            fImages = null;
            fLogger = null;
        }
        public BitmapImage this[string key]
        {
            get
            {
                // Null or empty keys return null without touching the cache.
                return !key.HasValue() ? null : _FindOrCreateImage(key);
            }
        }
        public IImages Formats { get; private set; }
        public IImages Types { get; private set; }
        public BitmapImage TypeIcon(ICmsObject obj)
        {
            if (obj == null)
            {
                return Blank;
            }
            switch (obj.BaseType)
            {
                case CmsType.Cabinet:
                    return Types["dm_cabinet"];
                case CmsType.Folder:
                    return Types["dm_folder"];
                case CmsType.Vdm:
                    return Types["vdoc"];
            }
            // Each lookup yields null for an empty name or a failed load, so the chain falls back
            // from the format icon to the type icon to the document type icon.
            return Formats[obj.Format] ?? Types[obj.Type] ?? Types["dm_document"];
        }


        private BitmapImage _FindOrCreateImage(string imageName)
        {
            _EnsureImageLoaded(imageName);
            return fImages[imageName];
        }
        private void _EnsureImageLoaded(string imageName)
        {
            if (fImages.ContainsKey(imageName))
            {
                return;
            }

            BitmapImage img;
            try
            {
                var imageFileName = imageName;
                // A name without a dot gets ".gif": "format\f_pdf_32" becomes that name plus .gif
                // under fPath; a name with any dot is used as given.
                if (imageFileName.IndexOf(".") < 0)
                {
                    imageFileName += ".gif";
                }
                img = new BitmapImage(new Uri(Path.Combine(fPath, imageFileName)));
                // Freezing makes the bitmap read-only so it can be shared across threads.
                img.Freeze();
            }
            catch (Exception )
            {
                // Any failure, including a path the Uri constructor rejects, is cached as null.
                img = null;
            }
            fImages[imageName] = img;
        }


        public BitmapImage Blank { get { return fBlank; } }


        // Nested classes


        private sealed class TypeImages : IImages
        {
            private IImages fImages;


            public TypeImages(IImages images)
            {
                fImages = images;
            }
            public BitmapImage this[string key]
            {
                get
                {
                    if (!key.HasValue()) {
                        return null;
                    }
                    // Key "dm_folder" becomes "type\t_dm_folder_32", which the outer cache turns
                    // into a .gif path.
                    var name = string.Format(@"type\t_{0}_32", key);
                    return fImages[name];
                }
            }
            /// <summary>
            /// Formats is null here, so holders of this view reach only type icons, and TypeIcon
            /// always returns the blank image.
            /// </summary>
            public IImages Formats { get { return null; } }
            public IImages Types { get { return this; } }
            public BitmapImage Blank { get { return fImages.Blank; } }
            public BitmapImage TypeIcon(ICmsObject obj)
            {
                return fImages.Blank;
            }
        }
        private sealed class FormatImages : IImages
        {
            private IImages fImages;


            public FormatImages(IImages images)
            {
                fImages = images;
            }
            public BitmapImage this[string key]
            {
                get
                {
                    if (!key.HasValue())
                    {
                        return null;
                    }
                    var name = string.Format(@"format\f_{0}_32", key);
                    return fImages[name];
                }
            }
            public IImages Formats { get { return this; } }
            public IImages Types { get { return null; } }
            public BitmapImage Blank { get { return fImages.Blank; } }
            public BitmapImage TypeIcon(ICmsObject obj)
            {
                return fImages.Blank;
            }
        }
    }
}
