/*
 * Selects saved queries by accessibility, carried as one XML attribute. Both constructors assign
 * through the Accessibility setter, which raises the Specified flag, so a new filter always has
 * accessibility marked as set.
 */
using System.Xml.Serialization;

using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class SavedQueryFilter
    {
        private SavedQueryAccessibility accessibilityField;

        private bool accessibilityFieldSpecified;

        /// <summary>
        /// XmlSerializer creates instances through this constructor, so a deserialized filter keeps
        /// ALL unless the XML carries an accessibility attribute.
        /// </summary>
        public SavedQueryFilter(){
            this.Accessibility = SavedQueryAccessibility.ALL;
        }

        public SavedQueryFilter(SavedQueryAccessibility queryAccessibility){
            this.Accessibility = queryAccessibility;
        }

        [XmlAttributeAttribute("accessibility")]
        public SavedQueryAccessibility Accessibility
        {
            get
            {
                return this.accessibilityField;
            }
            set
            {
                this.accessibilityFieldSpecified = true;
                this.accessibilityField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool accessibilitySpecified
        {
            get
            {
                return this.accessibilityFieldSpecified;
            }
            set
            {
                this.accessibilityFieldSpecified = value;
            }
        }
    }
}
