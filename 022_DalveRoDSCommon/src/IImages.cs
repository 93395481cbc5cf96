/*
 * IImages looks up bitmap images by key and offers nested Formats and Types sets, a Blank image
 * and TypeIcon, which returns an icon for a CMS object. ImageKeys lists the keys. Only Busy
 * carries a file extension, and the two lock indicators use a path under an indicator subfolder.
 */
using System.Windows.Media.Imaging;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common
{
    public interface IImages
    {
        BitmapImage this[string key] { get; }
        IImages Formats { get; }
        IImages Types { get; }
        BitmapImage Blank { get; }

        BitmapImage TypeIcon(ICmsObject obj);
    }

    public static class ImageKeys
    {
        public const string Busy = @"load.png";
        public const string MyLock = @"indicator\i_locked_by_you_16";
        public const string OtLock = @"indicator\i_locked_by_another_16";
        public const string Cabinet = @"dm_cabinet";
        public const string CabinetOpen = @"dm_cabinet_open";
        public const string Folder = @"dm_folder";
        public const string FolderOpen = @"dm_folder_open";
        public const string Document = @"dm_document";
        public const string Vdm = @"vdoc";
    }
}
