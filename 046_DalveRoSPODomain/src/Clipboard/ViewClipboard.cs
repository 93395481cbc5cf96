/*
 * Message asking to show a clipboard package for a site; the site is passed on its own and is not
 * read from the package.
 */
namespace DalveRo.SPO.Domain.Clipboard
{
    using DalveRo.SPO.Domain.Cms;

    public sealed class ViewClipboard : Message
    {
        public ViewClipboard(Message src, CmsSite site, ClipboardPackage pkg) : base(src)
        {
            Site = site;
            Package = pkg;
        }

        public CmsSite Site { get; }
        public ClipboardPackage Package { get; }
    }
}
