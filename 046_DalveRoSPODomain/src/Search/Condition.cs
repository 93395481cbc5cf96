/*
 * A single filter row of a search query, serialized as a Filter element with a Binder attribute
 * and Field, Selector, Value and EndValue children. The ShouldSerialize methods let XmlSerializer
 * leave out Value and EndValue when HasValue is false for them, and Create builds a sibling
 * condition on the same field.
 */
using System.Xml.Serialization;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Fields;

namespace DalveRo.SPO.Domain.Search
{
    [XmlRoot(ElementName = "Filter")]
    public sealed class Condition : DataBag<Condition>, ICondition
    {
        [XmlAttribute(AttributeName = "Binder")]
        public LogicGroupValue Binder { get; set; }

        [XmlElement(ElementName = "Field")]
        public QueryField Field { get; set; }

        IQueryField ICondition.Field
        {
            get { return Field; }
        }

        [XmlElement(ElementName = "Selector")]
        public SelectorValue Selector { get; set; }

        [XmlElement(ElementName = "Value")]
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// XmlSerializer calls this by naming convention before writing Value; EndValue has the
        /// same check below.
        /// </summary>
        public bool ShouldSerializeValue()
        {
            return Value.HasValue();
        }

        [XmlElement(ElementName = "EndValue")]
        public string EndValue { get; set; } = string.Empty;

        public bool ShouldSerializeEndValue()
        {
            return EndValue.HasValue();
        }

        public ICondition Create(
            LogicGroupValue binder,
            SelectorValue selector,
            string value
        )
        {
            // Only the binder, selector and value come from the arguments; Field and EndValue are
            // taken from this instance.
            return new Condition()
            {
                Binder = binder,
                Field = Field,
                Selector = selector,
                Value = value,
                EndValue = EndValue,
            };
        }
    }
}
