/*
 * Keeps the per-site data and log file locations in step with the current site. A site-location
 * event from the pub/sub triggers _Initialize. That method either clears the manifest paths or
 * sets up the site's data folder and manifest paths. It then always points the logger at a site
 * log file and finally publishes DataConfigUpdatedEvent, so listeners are notified only after
 * every path is set.
 */
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.SP.Common.Event;

namespace DalveRo.SP.Common.Model {
    public sealed class SpDataConfig : ISpDataConfig {
        public SpDataConfig(IXLogger logger, IPubSub pubsub, string spResDataDir, string spCmsDir) {
            fLogger = logger;
            fPubSub = pubsub;
            fSpResDataDir = spResDataDir;
            fSpCmsDir = spCmsDir;
            _SubscribeEvents();
        }

        public string DisplayManifest { get; private set; }
        public string GeneralManifest { get; private set; }
        public string SearchManifest { get; private set; }
        public string TemplateManifest { get; private set; }
        public string UserManifest { get; private set; }
		
        private void _OnSiteLocationAcquired(SiteLocationAcquiredEvent evt) { _Initialize(evt.SiteLocation); }

        private void _SubscribeEvents() {
            fPubSub.Subscribe<SiteLocationAcquiredEvent>(_OnSiteLocationAcquired);
        }

        private void _Initialize(string siteLocation) {
            // A repeat of the current site is ignored. The field starts as null, so a first event
            // with a null site does nothing, while a first event with an empty string resets the
            // paths and publishes.
            if (fSiteLocation == siteLocation) {
                return;
            }
            fSiteLocation = siteLocation ?? string.Empty;
            if (string.IsNullOrEmpty(fSiteLocation)) {
                _Reset();
            } else {
                _InitializeData();
            }
            _InitializeLogFolder();
            fPubSub.Publish(new DataConfigUpdatedEvent());
        }

        private void _Reset() {
            fSpDataDir = string.Empty;
            DisplayManifest = string.Empty;
            GeneralManifest = string.Empty;
            SearchManifest = string.Empty;
            TemplateManifest = string.Empty;
            UserManifest = string.Empty;
        }

        private void _InitializeData() {
            _InitializeDataFolder();
            _InitializeDataFilePaths();
        }

        private void _InitializeDataFolder() {
            // The CMS directory is joined by plain concatenation, so it must end in a separator.
            // Resource data files are merged into the new folder before the manifest paths point
            // at it.
            fSpDataDir = (fSpCmsDir + fSiteLocation.ToLocalName() + "\\Data").CreatePathToAppData().EnsureEndBackSlash();
            fSpResDataDir.MergeFilesTo(fSpDataDir); 
        }

        private void _InitializeDataFilePaths() {
            DisplayManifest = fSpDataDir + "display.xml";
            GeneralManifest = fSpDataDir + "general.xml";
            SearchManifest = fSpDataDir + "search.xml";
            TemplateManifest = fSpDataDir + "template.xml";
            UserManifest = fSpDataDir + "user.xml";
        }

        private void _InitializeLogFolder() {
            var dir = fSpCmsDir.AddPathSeg(fSiteLocation.ToLocalName(), "Log").CreatePathToAppData();
            // With no site, the log file is a fixed xmsp.log; with a site, the file name gets a
            // timestamp.
            var fileName = string.IsNullOrEmpty(fSiteLocation) ? "xmsp.log" : "xmsp.log".TimestampfyFileName();
            fLogger.FilePath = dir.AddPathSeg(fileName);
        }

        private readonly IXLogger fLogger;
        private readonly IPubSub fPubSub;
        private readonly string fSpResDataDir;
        private readonly string fSpCmsDir;
        private string fSiteLocation;
        private string fSpDataDir;
    }
}
