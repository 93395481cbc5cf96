/*
 * Message announcing a new clipboard package, linked to the message that caused it.
 */
namespace DalveRo.SPO.Domain.Clipboard
{
    public sealed class ClipboardUpdated : Message
    {
        public ClipboardUpdated(Message src, ClipboardPackage pkg) : base(src)
        {
            Package = pkg;
        }

        public ClipboardPackage Package { get; }
    }
}
