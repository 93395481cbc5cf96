/*
 * Identifies objects by a qualifying value, with an objectType attribute and a value-type tag. The
 * value's type is inferred only once, in the one-argument constructor, and GetValueAsString trusts
 * that tag rather than looking at Value again.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class Qualification
    {
        /// <summary>
        /// Null, so both constructors leave ObjectType unset until a caller assigns it.
        /// </summary>
        private static readonly string IMPLIED = null;

        private QualificationValueType qualificationValueTypeField;
        private bool qualificationValueTypeFieldSpecified;
        private string objectTypeField;
        private object valueField;

        [XmlAttribute("qualificationValueType")]
        public QualificationValueType QualificationValueType
        {
            get
            {
                return this.qualificationValueTypeField;
            }
            set
            {
                this.qualificationValueTypeField = value;
            }
        }

        /// <summary>
        /// Serializer Specified pattern: the qualificationValueType attribute is written only while
        /// this flag is true. The QualificationValueType setter does not change it, so it stays
        /// false unless it is set here.
        /// </summary>
        [XmlIgnore]
        public bool qualificationValueTypeSpecified
        {
            get
            {
                return this.qualificationValueTypeFieldSpecified;
            }
            set
            {
                this.qualificationValueTypeFieldSpecified = value;
            }
        }

        [XmlAttribute("objectType")]
        public string ObjectType
        {
            get
            {
                return this.objectTypeField;
            }
            set
            {
                this.objectTypeField = value;
            }
        }

        /// <summary>
        /// Only string is mapped to an XML element, named String, so only a string Value has a
        /// serialized form.
        /// </summary>
        [XmlElement("String", typeof(string))]
        public object Value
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


        public Qualification() : base()
        {
            this.Value = null;
            this.QualificationValueType = QualificationValueType.UNDEFINED;
            this.ObjectType = IMPLIED;
        }

        public Qualification(object value) : this()
        {
            this.Value = value;
            this.QualificationValueType = computeType(value);
            this.ObjectType = IMPLIED;
        }

        /// <summary>
        /// Example: new Qualification("abc") returns abc, and new Qualification(5) returns an empty
        /// string. A deserialized instance whose type attribute was absent keeps UNDEFINED from the
        /// default constructor and also returns an empty string, even when Value is a string.
        /// </summary>
        public string GetValueAsString()
        {
            if (this.QualificationValueType.Equals(QualificationValueType.STRING))
            {
                return (string)this.Value;
            }
            return "";
        }

        private QualificationValueType computeType(object value)
        {
            if (value is string)
            {
                return QualificationValueType.STRING;
            }
            return QualificationValueType.UNDEFINED;
        }
    }
}
