using System.IO;
using System.Xml.Linq;
using DalveRo.Library.Extension;

namespace DalveRo.Library.Transfer.Core
{
    /// <summary>
    /// A file linked from outside the transfer scope goes to the destination's top folder under
    /// its own name, and the link is rewritten to point there.
    /// </summary>
    internal sealed class OutOfScopeTransferItemBuilder : IOutOfScopeTransferItemBuilder
    {
        private readonly ILinkPatcher fLinkPatcher;
        private readonly string fToLocation;

        public OutOfScopeTransferItemBuilder(ILinkPatcher linkPatcher, string toLocation)
        {
            fLinkPatcher = linkPatcher;
            fToLocation = toLocation;
        }

        public object PatchLink(string linkFilePath, string filePath, XElement link, string attrName, string linkValue, string fragment)
        {
            var relativeLocation = Path.GetFileName(linkFilePath);
            var item = new FileTransferItem
            {
                Id = linkFilePath.ToUpper(),
                FromLocation = linkFilePath,
                FromContentLocation = linkFilePath,
                ToRelativeLocation = relativeLocation
            };

            var patchedValue = fLinkPatcher.Patch(relativeLocation, fToLocation);
            var modified = !patchedValue.Match(linkValue);
            if (modified)
            {
                link.Attribute(attrName).Value = patchedValue.AppendFragment(fragment);
            }
            return new { Item = item, Modified = modified };
        }
    }
}
