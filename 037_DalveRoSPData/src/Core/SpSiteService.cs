/*
 * Holds the logger and image key service for site operations. The constructor rejects null for
 * either one, and the private setters keep both fixed and non-null afterwards.
 */
namespace DalveRo.SP.Data.Core {
	using System;
	using DalveRo.Library.Log;
	using DalveRo.SP.Common.Service;
	using XInSiteService = DalveRo.SP.Data.Internal.ISpSiteService;

	internal sealed class SpSiteService : XInSiteService {
		public SpSiteService(IXLogger logger, IImageKeyService imageKeyService) {
			if(logger == null) {
				throw new ArgumentNullException("logger");
			}

			if(imageKeyService == null) {
				throw new ArgumentNullException("imageKeyService");
			}

			this.Logger = logger;
			this.ImageKeyService = imageKeyService;
		}

		public IXLogger Logger {
			get;
			private set;
		}

		public IImageKeyService ImageKeyService {
			get;
			private set;
		}
	}//class
}//ns
