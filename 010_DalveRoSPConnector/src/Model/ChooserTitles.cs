/*
 * Maps each chooser task to a localized dialog title. All titles are fetched from the localization
 * service once, in the constructor, and kept in a dictionary, so later lookups never call the
 * service again. Tasks without a stored title fall back to the Default title.
 */
using System.Collections.Generic;

using DalveRo.SP.Common.Service;

namespace DalveRo.SP.Connector.Model
{
    internal sealed class ChooserTitles
    {
        /// <summary>
        /// Filled only by the constructor; the Default entry must stay, since the indexer's
        /// fallback reads it directly.
        /// </summary>
        private readonly IDictionary<ShowChooserTasks, string> fTitles = new Dictionary<ShowChooserTasks, string>();

        public ChooserTitles(IL10NService l10NService)
        {
            fTitles[ShowChooserTasks.Default] = l10NService[NlsKey.DialogTitleChooserDefault];
            fTitles[ShowChooserTasks.Open] = l10NService[NlsKey.DialogTitleChooserOpen];
            fTitles[ShowChooserTasks.Create] = l10NService[NlsKey.DialogTitleChooserCreate];
            fTitles[ShowChooserTasks.ElementWithContentReference] = l10NService[NlsKey.DialogTitleChooserLinkWithContentReference];
            fTitles[ShowChooserTasks.ContentReference] = l10NService[NlsKey.DialogTitleChooserContentReference];
            fTitles[ShowChooserTasks.CrossReference] = l10NService[NlsKey.DialogTitleChooserCrossReference];
            fTitles[ShowChooserTasks.FileReference] = l10NService[NlsKey.DialogTitleChooserFileReference];
            fTitles[ShowChooserTasks.RelatedLinkToTopic] = l10NService[NlsKey.DialogTitleChooserRelatedLinkToTopic];
            fTitles[ShowChooserTasks.RelatedLinkToFile] = l10NService[NlsKey.DialogTitleChooserRelatedLinkToFile];
            fTitles[ShowChooserTasks.ImageReference] = l10NService[NlsKey.DialogTitleChooserImageReference];
            fTitles[ShowChooserTasks.ObjectReference] = l10NService[NlsKey.DialogTitleChooserObjectReference];
            fTitles[ShowChooserTasks.FigureWithTitle] = l10NService[NlsKey.DialogTitleChooserFigure];
            fTitles[ShowChooserTasks.TopicReference] = l10NService[NlsKey.DialogTitleChooserTopicReference];
            fTitles[ShowChooserTasks.MapReference] = l10NService[NlsKey.DialogTitleChooserMapReference];
            fTitles[ShowChooserTasks.GlossaryReference] = l10NService[NlsKey.DialogTitleChooserGlossaryReference];
        }

        /// <summary>
        /// Falls back to the Default title for any task not listed above, such as SelectFile, or
        /// for a long value cast to ShowChooserTasks that names no member.
        /// </summary>
        public string this[ShowChooserTasks task]
        {
            get
            {
                string title;
                return fTitles.TryGetValue(task, out title) ? title : fTitles[ShowChooserTasks.Default];
            }
        }
    }
}
