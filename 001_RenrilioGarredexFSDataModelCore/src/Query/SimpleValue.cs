/*
 * Holds a single string as an expression value, written as the value attribute.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class SimpleValue : ExpressionValue
    {
        private static readonly string DEFAULT_VALUE = "";

        private string valueField;

        /// <summary>
        /// Chains to the string constructor with DEFAULT_VALUE, so Value is non-null after default
        /// construction. This includes instances that XmlSerializer creates.
        /// </summary>
        public SimpleValue() : this(DEFAULT_VALUE) {}

        /// <summary>
        /// Constructor.
        /// </summary>
        public SimpleValue(string value)
        {
            this.Value = value;
        }

        [XmlAttributeAttribute("value")]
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
    }
}
