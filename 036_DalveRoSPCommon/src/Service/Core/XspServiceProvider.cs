/*
 * Bundles the logger, images, localized text and help behind one provider, and keeps the library
 * resolver private. The resolver is disposed together with the provider. The other services are
 * exposed as passed in and are not disposed here.
 */
using DalveRo.Library;
using DalveRo.Library.Log;
using System;

namespace DalveRo.SP.Common.Service.Core
{
    sealed class XspServiceProvider : IXspServiceProvider, IDisposable
    {
        #region Public.Methods

        public XspServiceProvider(ILibraryResolver resolver, IXLogger logger, IImageService images, IL10NService display, IHelpService help)
        {
            Resolver = resolver;
            Logger = logger;
            Images = images;
            Display = display;
            Help = help;
        }

        public IXLogger Logger { get; private set; }

        public IImageService Images { get; private set; }

        public IL10NService Display { get; private set; }

        public IHelpService Help { get; private set; }

        #endregion Public.Methods

        #region IDisposable Members

        public void Dispose()
        {
            // Only the resolver is disposed. Because the container hands out one shared resolver,
            // disposing it here ends it for every other holder too.
            Resolver.Dispose();
        }

        #endregion

        #region Private.Properties

        private ILibraryResolver Resolver { get; set; }

        #endregion Private.Properties
    }
}
