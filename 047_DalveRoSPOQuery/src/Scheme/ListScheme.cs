/*
 * Keeps list settings copied from a CMS data record and turns its versioning flags into a single
 * version scheme. The constructor sets Id before calling Update, so its own record always passes
 * Update's id check. Update copies the site, web, root folder and flag values by key. From
 * compares the stored site URL with another site, ignoring the URL scheme, and Data exposes a
 * subset of the fields.
 */
using Newtonsoft.Json;
using XSource = DalveRo.SPO.Domain.Cms.ICmsData;
using DalveRo.Kit.Cms;
using DalveRo.SPO.Domain.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Query.Scheme
{
    internal sealed class ListScheme
    {
        public ListScheme()
        {
        }

        public ListScheme(XSource data)
        {
            Id = data.Id;
            Update(data);
        }

        public void Update(XSource data)
        {
            // Data for a different id is ignored, so a scheme only ever refreshes from its own
            // record.
            if (Id != data.Id)
                return;

            Id = data.Id;
            SiteUrl = data["SiteUrl"];
            WebId = data["ParentWeb.Id"];
            WebRelativeUrl = data["ParentWebUrl"];
            RootFolderPath = data["RootFolder.ServerRelativeUrl"];
            CheckoutForced = data["ForceCheckout"].ToBoolean();
            VersionEnabled = data["EnableVersioning"].ToBoolean();
            MinorVersionEnabled = data["EnableMinorVersions"].ToBoolean();
            CreateFolderEnabled = data["EnableFolderCreation"].ToBoolean();
        }

        [JsonProperty]
        public CmsId Id { get; private set; }

        [JsonProperty]
        public string SiteUrl { get; private set; }

        [JsonProperty]
        public string WebId { get; private set; }

        [JsonProperty]
        public string WebRelativeUrl { get; private set; }

        [JsonProperty]
        public string RootFolderPath { get; private set; }

        [JsonProperty]
        public bool CheckoutForced { get; private set; }

        [JsonProperty]
        public bool VersionEnabled { get; private set; }

        [JsonProperty]
        public bool MinorVersionEnabled { get; private set; }

        [JsonProperty]
        public bool CreateFolderEnabled { get; private set; }

        [JsonIgnore]
        public CmsVersionScheme VersionScheme
        {
            get
            {
                // Minor versioning takes precedence over major. With both flags set the scheme is
                // Minor, with only versioning it is Major, and otherwise it is None.
                if (MinorVersionEnabled)
                    return CmsVersionScheme.Minor;
                if (VersionEnabled)
                    return CmsVersionScheme.Major;
                return CmsVersionScheme.None;
            }
        }

        public bool From(CmsSite site)
        {
            // Wraps the stored URL in a CmsSite so both sides are compared without their schemes,
            // which lets http and https forms of one site match.
            var siteUrl = new CmsSite(SiteUrl);
            return siteUrl.SiteUrlNoScheme.MatchUrl(site.SiteUrlNoScheme);
        }

        /// <summary>
        /// A new anonymous object is built on each read, and it leaves out the flags.
        /// </summary>
        public object Data => new
        {
            Id, SiteUrl, WebId, WebRelativeUrl, RootFolderPath
        };
    }
}
