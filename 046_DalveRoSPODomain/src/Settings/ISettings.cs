/*
 * Declares a settings contract: get-only values for platform, logging, limits, check-in, search
 * and linking, plus methods to filter actions, clone, update from another instance, save and
 * sanitize.
 */
using System.Collections.Generic;
using DalveRo.Kit.Cms;
using DalveRo.SPO.Domain.Link;

namespace DalveRo.SPO.Domain.Settings
{
    public interface ISettings
    {
        Platform ConnectPlatform { get; }

        bool DisplayLocalTimeEnabled { get; }

        bool LoggingDebugEnabled { get; }

        ReferenceMode ReferenceMode { get; }

        int WorkSetRecentPathsMax { get; }

        int CreateRecentItemsMax { get; }

        bool CheckinSilentEnabled { get; }

        CmsVersionMode CheckinVersionDefault { get; }

        bool SearchKQLEnabled { get; }

        int SearchKQLSnippetLength { get; }

        int SearchRowLimit { get; }

        bool SchemeSyncEnabled { get; }

        bool ImportDebugEnabled { get; }

        bool PlatformFixed { get; }

        ILinkEncoder LinkEncoder { get; }

        IEnumerable<string> SelectActions(IEnumerable<string> actions);

        ISettings Clone();

        /// <summary>
        /// Takes another ISettings, so a Clone result can be changed and then passed back in to
        /// update this instance.
        /// </summary>
        void Update(ISettings settings);

        void Save();

        void Sanitize();
    }
}
