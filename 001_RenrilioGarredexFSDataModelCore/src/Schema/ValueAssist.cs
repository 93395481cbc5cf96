/*
 * Carries a list of string values and an allowUserValues flag, serialized by XmlSerializer as
 * repeated Values elements and one attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class ValueAssist
    {
        private List<string> valuesField;
        private bool allowUserValuesField;

        [XmlElement("Values")]
        public List<string> Values
        {
            get
            {
                if (valuesField == null)
                {
                    valuesField = new List<string>();
                }

                return valuesField;
            }
            set
            {
                valuesField = value;
            }
        }

        /// <summary>
        /// The property name differs from the attribute name; XmlSerializer writes allowUserValues.
        /// The value defaults to false when the attribute is absent.
        /// </summary>
        [XmlAttribute("allowUserValues")]
        public bool IsAllowUserValues
        {
            get
            {
                return allowUserValuesField;
            }
            set
            {
                allowUserValuesField = value;
            }
        }

        public ValueAssist()
        {
        }

        /// <summary>
        /// Sets both through the setters; a null values list is replaced by an empty one on first
        /// read.
        /// </summary>
        public ValueAssist(bool allowUserValues, List<string> values)
        {
            this.IsAllowUserValues = allowUserValues;
            this.Values = values;
        }
    }
}
