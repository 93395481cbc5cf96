/*
 * Pairs a content type with its icon as a read-only display item, exposing the type's name as both
 * Name and Location.
 */
using System.Windows.Media.Imaging;
using DalveRo.SPO.Domain.ContentType;

namespace DalveRo.SPO.App.View.Create {

    internal sealed class ContentTypeItem {

        public ContentTypeItem(IContentType type, BitmapImage icon) {
            Icon = icon;
            ContentType = type;
        }

        public BitmapImage Icon {
            get;
        }

        public IContentType ContentType {
            get;
        }

        /// <summary>
        /// Read on each access, so it follows the wrapped type's current name.
        /// </summary>
        public string Name {
            get { return ContentType.Name; }
        }

        public string Location {
            get { return Name; }
        }
    }
}
