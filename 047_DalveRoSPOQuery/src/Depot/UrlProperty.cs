/*
 * Holds a hyperlink field value as a UrlValue. It is read from SharePoint's FieldUrlValue and
 * written back as one, following the base Property cycle of stage, write and commit.
 */
using Microsoft.SharePoint.Client;
using DalveRo.Log;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.Query.Depot
{
    // Repr. <a> tag
    sealed class UrlProperty : Property, IProperty
    {
        private UrlValue fValue;
        private UrlValue fNewValue;

        public UrlProperty(object value, IField field) 
            : base(field)
        {
            var urlValue = value as FieldUrlValue;
            // Any other value type leaves the property with no current value and no display value.
            if (urlValue != null)
            {
                fValue       = new UrlValue(urlValue.Url, urlValue.Description);
                DisplayValue = fValue;
            }
        }

        private protected override void _UpdateCore(object value)
        {
            // A null input keeps any earlier staged value. A non-null value that is not a UrlValue
            // stages null.
            if (value != null)
                fNewValue = value as UrlValue;
            // Updated is false only when a current value exists and equals the staged one. With no
            // current value, every update counts as a change.
            Updated = fValue?.Equals(fNewValue)
                      != true;
        }

        /// <summary>
        /// Reads Url and Description from the staged value, so a value must have been staged before
        /// this write.
        /// </summary>
        private protected override void _UpdateCore(ListItem listItem)
            => listItem[InternalName] = new FieldUrlValue
                                        {
                                            Url         = fNewValue.Url,
                                            Description = fNewValue.Description
                                        };

        private protected override void _CommitCore()
        {
            fValue       = fNewValue;
            fNewValue    = null;
            DisplayValue = fValue;
        }

        private protected override void _LogCore(IXLogger2 logger)
            => logger.Info($"{DisplayName}: {fValue} => {fNewValue}");
    }
}
