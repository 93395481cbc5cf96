/*
 * Application settings stored as JSON under dotted keys, with derived properties that turn raw
 * stored values into typed ones. Reference mode strings become a ReferenceMode and a link encoder,
 * the check-in string becomes a CmsVersionMode, and the row limit is range-checked. Sanitize pulls
 * out-of-range numbers back to defaults or bounds. Save runs it before writing to FilePath, and
 * Update runs it on the source before passing it to the base Update.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Link;

namespace DalveRo.SPO.Domain.Settings
{
    public sealed class Settings : DataBag<Settings>, ISettings
    {
        [JsonProperty("connect.platform")]
        public Platform ConnectPlatform { get; set; } = Platform.Any;

        [JsonProperty("logging.debug.enabled")]
        public bool LoggingDebugEnabled { get; set; }

        [JsonProperty("display.localtime.enabled")]
        public bool DisplayLocalTimeEnabled { get; set; } = true;

        [JsonProperty("reference.mode")]
        public string ReferenceModeValue { get; set; }

        [JsonProperty("workset.recent_paths.max")]
        public int WorkSetRecentPathsMax { get; set; } = 4;

        /// <summary>
        /// Matching ignores case, and null is treated as empty; null, empty or any unknown text
        /// falls back to ServerRelativePath, while for example IdMode gives Url.
        /// </summary>
        [JsonIgnore]
        public ReferenceMode ReferenceMode
        {
            get
            {
                switch ((ReferenceModeValue ?? string.Empty).ToLowerInvariant())
                {
                    case "idmode":
                        return ReferenceMode.Url;
                    case "absolutemode":
                        return ReferenceMode.AbsolutePath;
                    case "nixmode":
                        return ReferenceMode.NixPath;
                    case "relativemode":
                        return ReferenceMode.RelativePath;
                    default:
                        return ReferenceMode.ServerRelativePath;
                }
            }
        }

        [JsonProperty("create.recent_items.max")]
        public int CreateRecentItemsMax { get; set; } = 20;

        [JsonProperty("checkin.version.default")]
        public string CheckinVersionDefaultValue { get; set; } = "minor";

        [JsonProperty("checkin.silent.enabled")]
        public bool CheckinSilentEnabled { get; set; }

        [JsonProperty("search.kql.enabled")]
        public bool SearchKQLEnabled { get; set; }

        [JsonProperty("search.kql.snippet_length")]
        public int SearchKQLSnippetLength { get; set; } = 1024;
        
        [JsonProperty("search.rowlimit")]
        public int SearchRowLimitValue { get; set; } = Constants.RowLimit;

        /// <summary>
        /// Values from 1 to Constants.MaxRowLimit pass through; zero, negatives or anything above
        /// the maximum give Constants.RowLimit.
        /// </summary>
        [JsonIgnore]
        public int SearchRowLimit
        {
            get { return SearchRowLimitValue > 0 && SearchRowLimitValue <= Constants.MaxRowLimit ? SearchRowLimitValue : Constants.RowLimit; }
        }

        [JsonProperty("dnd.ref_or_copy")]
        public string DndRefOrCopy { get; set; }

        [JsonProperty("scheme.sync.enabled")]
        public bool SchemeSyncEnabled { get; set; }

        [JsonProperty("import.debug.enabled")]
        public bool ImportDebugEnabled { get; set; }

        [JsonProperty("actions.excluded")]
        public List<string> ActionsExcluded { get; set; } = new List<string>();

        /// <summary>
        /// Unlike ReferenceModeValue, CheckinVersionDefaultValue is read here without a null guard,
        /// so it must not be null; minor and major match in any case, and anything else gives None.
        /// </summary>
        [JsonIgnore]
        public CmsVersionMode CheckinVersionDefault
        {
            get
            {
                switch (CheckinVersionDefaultValue.ToLowerInvariant())
                {
                    case "minor":
                        return CmsVersionMode.Minor;
                    case "major":
                        return CmsVersionMode.Major;
                    default:
                        return CmsVersionMode.None;
                }
            }
        }

        [JsonIgnore]
        public string FilePath { get; set; }

        [JsonIgnore]
        public bool PlatformFixed
        {
            get { return ConnectPlatform != Platform.Any; }
        }

        [JsonIgnore]
        public ILinkEncoder LinkEncoder
        {
            // Builds a new encoder on every read, following the ReferenceMode mapping above.
            get
            {
                switch (ReferenceMode)
                {
                    case ReferenceMode.Url:
                        return new IdLinkEncoder();
                    case ReferenceMode.AbsolutePath:
                        return new AbsoluteLinkEncoder();
                    case ReferenceMode.NixPath:
                        return new NixLinkEncoder();
                    case ReferenceMode.RelativePath:
                        return new RelativePathLinkEncoder();
                    default:
                        return new ServerPathLinkEncoder();
                }
            }
        }

        public IEnumerable<string> SelectActions(IEnumerable<string> actions)
        {
            // Except compares with the default string comparer, so exclusion is case-sensitive,
            // and it also drops duplicates: [a, b, a] with b excluded gives [a].
            return actions.Except(ActionsExcluded).ToArray();
        }

        public void Save()
        {
            // Sanitizing first keeps out-of-range values out of the file.
            Sanitize();
            Json.Write(FilePath, this);
        }

        public void Update(ISettings other)
        {
            // Only another Settings is taken, and any other ISettings implementation is ignored;
            // the source is sanitized in place before its values reach the base Update.
            if (other is Settings src)
            {
                src.Sanitize();
                base.Update(src);
            }
        }

        public void Sanitize()
        {
            // Kept within 1..16, with a low fallback of 4: 0 or -3 become 4, 20 becomes 16, and 9
            // stays 9.
            if (WorkSetRecentPathsMax <= 0)
                WorkSetRecentPathsMax = 4;
            else if (WorkSetRecentPathsMax > 16)
                WorkSetRecentPathsMax = 16;

            // Stores the range-checked limit back, so a stored 0 becomes Constants.RowLimit; a
            // snippet length of zero or less is reset to 1024 below.
            SearchRowLimitValue = SearchRowLimit;
            
            if (SearchKQLSnippetLength <= 0)
                SearchKQLSnippetLength = 1024;
        }

        ISettings ISettings.Clone()
        {
            return Clone<ISettings>();
        }
    }
}
