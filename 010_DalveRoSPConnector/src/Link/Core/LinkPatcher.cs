using DalveRo.Library.Extension;
using DalveRo.Library.Transfer;
using DalveRo.SP.Connector.Link;
using DalveRo.SP.Connector.Link.Core;

namespace DalveRo.SP.Connector.Link.Core
{
    // DalveRo resolves file path like '../../a.jpg' upon check-in. See XMAP::ResourceManager::Patch(). So, to enable
    // the proper link update between DalveRo functionality and SP connector, the user-defined file path should be
    // rendered relative to the document file.
    internal sealed class LinkPatcher : ILinkPatcher
    {
        private readonly IAdapterHooks fAdapterHook;
        private readonly ILinkConverter fLinkConverter;

        public LinkPatcher(ILinkConverter linkConverter, IAdapterHooks adapterHook)
        {
            fLinkConverter = linkConverter;
            fAdapterHook = adapterHook;
        }

        public string Patch(string linkLocalPath, string localScopeBase, string cmsBase)
        {
            // The local link is first made relative to the local scope base, so that its position
            // relative to the document carries over to the server folder.
            var linkRelativePath = localScopeBase.MakeRelativePath(linkLocalPath);
            return Patch(linkRelativePath, cmsBase);
        }

        public string Patch(string linkRelativeLocalPath, string cmsBase)
        {
            var translatedResourceId = fLinkConverter.ToLinkValue(cmsBase, linkRelativeLocalPath);
            IAdapterHooks hook = fAdapterHook;
            // The hook may rewrite the value; with no hook the converted value is returned
            // unchanged.
            hook?.translateResourceId(translatedResourceId, out translatedResourceId);

            return translatedResourceId;
        }
    }
}
