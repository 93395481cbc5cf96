/*
 * Chooses the editor DataTemplate for a PropertyItem from its BaseType, using template properties
 * that are set from outside, typically XAML. Objects that are not PropertyItem fall through to the
 * base selector. A template property left unset yields null for its field types.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.View.Metadata
{
    internal sealed class EditTemplateSelector : DataTemplateSelector
    {
        #region Public properties

        public DataTemplate TextTemplate { get; set; }
        public DataTemplate UrlTemplate { get; set; }
        public DataTemplate NoteTemplate { get; set; }
        public DataTemplate IntegerTemplate { get; set; }
        public DataTemplate NumberTemplate { get; set; }
        public DataTemplate CurrencyTemplate { get; set; }
        public DataTemplate BooleanTemplate { get; set; }
        public DataTemplate DateTimeTemplate { get; set; }
        public DataTemplate ChoiceTemplate { get; set; }
        public DataTemplate MultiChoiceTemplate { get; set; }
        public DataTemplate LookupTemplate { get; set; }
        public DataTemplate MultiLookupTemplate { get; set; }
        public DataTemplate TaxonomyTemplate { get; set; }
        public DataTemplate UserTemplate { get; set; }
        public DataTemplate MultiUserTemplate { get; set; }

        #endregion

        #region Public methods

        public override DataTemplate SelectTemplate(object obj, DependencyObject container)
        {
            if (obj is PropertyItem item)
            {
                switch (item.BaseType)
                {
                    case FieldType.Text:
                        return TextTemplate;
                    case FieldType.Note:
                        {
                            // Only a TypedPropertyItem with more than one line gets the note
                            // editor. A single-line note, or any other note item, uses the text
                            // template.
                            if (item is TypedPropertyItem tpi)
                            {
                                return tpi.NumLines > 1 ? NoteTemplate : TextTemplate;
                            }
                            return TextTemplate;
                        }

                    case FieldType.URL:
                        return UrlTemplate;
                    case FieldType.Integer:
                        return IntegerTemplate;
                    case FieldType.Number:
                        return NumberTemplate;
                    case FieldType.Currency:
                        return CurrencyTemplate;
                    case FieldType.Boolean:
                        return BooleanTemplate;
                    case FieldType.DateTime:
                        return DateTimeTemplate;
                    // Choice and OutcomeChoice share one template. MultiChoice has its own.
                    case FieldType.Choice:
                    case FieldType.OutcomeChoice:
                        return ChoiceTemplate;
                    case FieldType.MultiChoice:
                        return MultiChoiceTemplate;
                    case FieldType.Lookup:
                        // Lookup and User fields pick their multi or single template from
                        // Multiple. Every unlisted field type gets the text template.
                        return item.Multiple ? MultiLookupTemplate : LookupTemplate;
                    case FieldType.Taxonomy:
                        return TaxonomyTemplate;
                    case FieldType.User:
                        return item.Multiple ? MultiUserTemplate : UserTemplate;
                    default:
                        return TextTemplate;
                }
            }
            return base.SelectTemplate(obj, container);
        }

        #endregion
    }
}
