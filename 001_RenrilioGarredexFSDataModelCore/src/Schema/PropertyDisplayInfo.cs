/*
 * Tells how one property is laid out in a display: its name plus separator and secondary flags,
 * all as XML attributes. The three constructors differ only in how many of these they set. Any
 * flag a constructor does not set stays false.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlTypeAttribute(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class PropertyDisplayInfo
    {
        private string propertyNameField;

        private bool isSeparatorField;

        private bool isSecondaryField;

        [XmlAttributeAttribute("propertyName")]
        public string PropertyName {
            get {
                return this.propertyNameField;
            }
            set {
                this.propertyNameField = value;
            }
        }

        [XmlAttributeAttribute("isSeparator")]
        public bool IsSeparator {
            get {
                return this.isSeparatorField;
            }
            set {
                this.isSeparatorField = value;
            }
        }
        
        [XmlAttributeAttribute("isSecondary")]
        public bool IsSecondary {
            get {
                return this.isSecondaryField;
            }
            set {
                this.isSecondaryField = value;
            }
        }

        public PropertyDisplayInfo() { }

        public PropertyDisplayInfo(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// Both flags may be passed as true. Nothing here makes separator and secondary exclusive,
        /// and nothing checks that propertyName is non-null.
        /// </summary>
        public PropertyDisplayInfo(string propertyName, bool separator, bool secondary)
        {
            this.PropertyName = propertyName;
            this.IsSeparator = separator;
            this.IsSecondary = secondary;
        }
    }
}
