using System.Windows;
using System.Windows.Controls;

namespace DalveRo.DS.Property
{
    /// <summary> Selects different template for different scenario </summary>
    internal sealed class PropertyValueTemplateSelector : DataTemplateSelector
    {
        /// <summary> ReadOnly </summary>
        public DataTemplate ReadOnlyTemplate { get; set; }

        /// <summary> Editable </summary>
        public DataTemplate EditableTemplate { get; set; }

        /// <summary> For items having options to choose from </summary>
        public DataTemplate SelectableTemplate { get; set; }

        /// <summary> For boolean value </summary>
        public DataTemplate CheckableTemplate { get; set; }

        /// <summary> For non-editable date/time </summary>
        public DataTemplate DateTemplate { get; set; }

        /// <summary> For version label of editable object </summary>
        public DataTemplate VersionTemplate { get; set; }

        /// <override />
        public override DataTemplate SelectTemplate(object obj, DependencyObject container)
        {
            PropertyItem editor = obj as PropertyItem;
            if (editor != null)
            {
                // The version label gets its own template before the read-only check, keeping it
                // editable even when read-only.
                if (editor.Name == "r_version_label")
                {
                    return VersionTemplate;
                }

                // Order matters: read-only wins over options, boolean and date.
                if (editor.IsReadOnly)
                {
                    return ReadOnlyTemplate;
                }

                if (editor.HasOptions)
                {
                    return SelectableTemplate;
                }

                if (editor.IsBool)
                {
                    return CheckableTemplate;
                }

                if (editor.IsDate)
                {
                    return DateTemplate;
                }
                return EditableTemplate;
            }
            // Anything other than a PropertyItem gets the default template choice.
            return base.SelectTemplate(obj, container);
        }
    }
}
