/*
 * Holds a list of strings as an expression value, each string written as a repeated values
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class ValueList : ExpressionValue
    {
        private List<string> valuesField;

        [XmlElement("values")]
        public List<string> Values
        {
            get
            {
                if (this.valuesField == null)
                {
                    this.valuesField = new List<string>();
                }

                return this.valuesField;
            }
            set
            {
                this.valuesField = value;
            }
        }

        /// <summary>
        /// Adds through the Values getter, which creates the list if needed. The order of calls is
        /// the order of the values in the XML.
        /// </summary>
        public void AddValue(string newValue)
        {
            this.Values.Add(newValue);
        }

        public ValueList() { }
    }
}
