/*
 * Turns a file path into a link value, URL or absolute URL by passing it, relative to a base path
 * where one is given, together with the CMS base to the injected ILinkConverter.
 */
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Transfer;
using DalveRo.SPO.Domain.Link;

namespace DalveRo.SPO.Command.Transfer
{
    internal sealed class LinkFixer : ILinkFixer, ILinkUrlFixer
    {
        private readonly ILinkConverter fConverter;

        public LinkFixer(ILinkConverter converter) => fConverter = converter;

        public string Patch(string path, string basepath, string cmsBase)
        {
            // The overloads that take a path only make it relative to basepath and forward to the
            // relPath overloads, so all conversion rules live in the converter.
            var relPath = basepath.MakeRelativePath(path);
            return Patch(relPath, cmsBase);
        }

        public string Patch(string relPath, string cmsBase) =>
            fConverter.ToLinkValue(cmsBase, relPath);

        public string PatchAsUrl(string path, string basepath, string cmsBase)
        {
            var relPath = basepath.MakeRelativePath(path);
            return PatchAsUrl(relPath, cmsBase);
        }

        public string PatchAsUrl(string relPath, string cmsBase) =>
            fConverter.ToUrlValue(cmsBase, relPath);

        /// <summary>
        /// Absolute URLs have no path-plus-basepath overload, so callers must pass a path that is
        /// already relative.
        /// </summary>
        public string PatchAsAbsUrl(string relPath, string cmsBase) =>
            fConverter.ToAbsUrlValue(cmsBase, relPath);
    }
}
