using System.Windows;

namespace DalveRo.Wpf.Library.Attribute
{
    /// <summary>
    /// Attached property Tag: data hung on any element or column, such as the field a grid column
    /// shows.
    /// </summary>
    public static class Attachment
    {
        public static readonly DependencyProperty TagProperty = DependencyProperty.RegisterAttached(
            "Tag", typeof(object), typeof(Attachment), new PropertyMetadata(null));

        public static object GetTag(DependencyObject obj)
        {
            return obj.GetValue(TagProperty);
        }

        public static void SetTag(DependencyObject obj, object value)
        {
            obj.SetValue(TagProperty, value);
        }
    }

    public static class AttachmentExtensions
    {
        public static object GetTag(this System.Windows.Controls.DataGridColumn column)
        {
            return Attachment.GetTag(column);
        }

        public static void SetTag(this System.Windows.Controls.DataGridColumn column, object value)
        {
            Attachment.SetTag(column, value);
        }
    }
}
