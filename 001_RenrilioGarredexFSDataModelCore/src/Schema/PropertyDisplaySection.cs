/*
 * Groups PropertyDisplayInfo entries under a section name and label. The entries are written as
 * repeated PropertyDisplayInfos elements, and their order in the list is kept in the XML. The list
 * is created on the first read, so a section built by either constructor can take entries at once.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlTypeAttribute(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class PropertyDisplaySection
    {
        private List<PropertyDisplayInfo> propertyDisplayInfosField;

        private string nameField;

        private string labelField;

        [XmlElementAttribute("PropertyDisplayInfos")]
        public List<PropertyDisplayInfo> PropertyDisplayInfos
        {
            get
            {
                if ((this.propertyDisplayInfosField == null))
                {
                    this.propertyDisplayInfosField = new List<PropertyDisplayInfo>();
                }

                return this.propertyDisplayInfosField;
            }
            set
            {
                this.propertyDisplayInfosField = value;
            }
        }

        [XmlAttributeAttribute("name")]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [XmlAttributeAttribute("label")]
        public string Label
        {
            get
            {
                return this.labelField;
            }
            set
            {
                this.labelField = value;
            }
        }

        public PropertyDisplaySection() { }

        /// <summary>
        /// Sets only the name. Label stays null, and is left out of the XML until it is assigned.
        /// </summary>
        public PropertyDisplaySection(string name)
        {
            this.Name = name;
        }
    }
}
