/*
 * Task codes for chooser calls; the long base type matches the long task parameter of the
 * ShowChooser methods.
 */
namespace DalveRo.SP.Connector.Model
{
    /// <summary>Constants used by <see cref="IConnector.ShowChooser(long, object, object, bool)"/>.
    /// </summary>
    internal enum ShowChooserTasks : long
    {
        Default = 0x0L,
        Open = 0x1L,
        Create = 0x2L,
        /// <summary>
        /// Has no title in ChooserTitles, so its dialog uses the Default title.
        /// </summary>
        SelectFile = 0x3L,
        ElementWithContentReference = 0x6fL,
        ContentReference = 0x70L,
        CrossReference = 0x71L,
        FileReference = 0x72L,
        RelatedLinkToTopic = 0x73L,
        RelatedLinkToFile = 0x74L,
        ImageReference = 0x75L,
        ObjectReference = 0x76L,
        FigureWithTitle = 0x77L,
        TopicReference = 0x78L,
        MapReference = 0x79L,
        GlossaryReference = 0x7aL
    }
}
