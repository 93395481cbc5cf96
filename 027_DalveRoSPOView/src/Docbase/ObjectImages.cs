/*
 * Maps tree items and lock states to image objects drawn from an IImages source. PrimaryIcon
 * chooses by busy state, base type and expansion. TypeIcon calls it with dynamic off, so it shows
 * neither the loading image nor the opened folder. SecondaryIcon and LockIcon turn lock states
 * into lock images, and file icons are looked up by format.
 */
using DalveRo.Asset;
using DalveRo.SPO.Domain.Cms;
using DalveRo.Kit.Cms;

namespace DalveRo.SPO.View.Docbase
{
    internal sealed class ObjectImages
    {
        private readonly IImages fImages;

        public ObjectImages(IImages images)
        {
            fImages = images;
        }

        public object PrimaryIcon(IObjectItem item, bool @dynamic = true)
        {
            // In dynamic mode, busy items show the loading image whatever their type.
            if (@dynamic && item.IsBusy)
            {
                return fImages.App[Assets.Loading];
            }

            // Stays null for base types with no case below, so those items get no icon.
            string type = null;
            switch (item.BaseType)
            {
                case CmsType.Web:
                    type = "web";
                    break;
                case CmsType.List:
                    type = "list";
                    break;
                case CmsType.DocLibrary:
                    type = "doclib";
                    break;
                case CmsType.DocSet:
                    type = "docset";
                    break;
                case CmsType.Folder:
                    return @dynamic && item.IsExpanded
                               ? fImages.App[Assets.FolderOpened]
                               : fImages.App[Assets.Folder];
                // Files skip the type-name lookup and are keyed by their format string.
                case CmsType.File:
                    return fImages.File[item.Format];
            }

            // Web, list, doclib and docset resolve through the IImages indexer by type key;
            // anything else yields null.
            return type == null
                       ? (object) null
                       : (object) fImages[type];
        }

        public object SecondaryIcon(IObjectItem item)
        {
            return LockIcon(item.Lock);
        }

        public object TypeIcon(IObjectItem item)
        {
            // Static form: with dynamic false, a busy item or an expanded folder still shows its
            // plain type icon.
            return PrimaryIcon(item, false);
        }

        public object LockIcon(CmsLock @lock)
        {
            switch (@lock)
            {
                case CmsLock.My       : return fImages.App[Assets.MyLock];
                case CmsLock.Meta     : return fImages.App[Assets.MetaLock];
                case CmsLock.Other    : return fImages.App[Assets.OtLock];
            }
            // Any lock state other than the three above gives no icon.
            return null;
        }

        public object FileIcon(ICmsObject cmsObj)
        {
            return fImages.File[cmsObj.Format];
        }
    }
}
