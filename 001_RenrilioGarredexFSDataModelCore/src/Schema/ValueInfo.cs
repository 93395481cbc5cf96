/*
 * Pairs a value string with a label string, serialized by XmlSerializer as two attributes on one
 * element.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class ValueInfo
    {
        private string valueField;
        private string labelField;

        [XmlAttribute("value")]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        [XmlAttribute("label")]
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

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create instances while reading.
        /// </summary>
        public ValueInfo() { }

        /// <summary>
        /// Either argument may be null; a null string is left out of the serialized element.
        /// </summary>
        public ValueInfo(string value, string label)
        {
            this.Value = value;
            this.Label = label;
        }
    }
}
