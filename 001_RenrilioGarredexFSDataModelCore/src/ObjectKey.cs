/*
 * Identifies an object by a set of properties plus an objectType attribute. Set, the params
 * constructor and GetValueAsString all go through the PropertySet getter, which creates the set on
 * first use, so none of them meets a null set.
 */
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Properties;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class ObjectKey
    {
        private PropertySet propertySetField;
        private string objectTypeField;

        [XmlElement("PropertySet")]
        public PropertySet PropertySet
        {
            get
            {
                if (propertySetField == null)
                {
                    propertySetField = new PropertySet();
                }

                return this.propertySetField;
            }
            set
            {
                this.propertySetField = value;
            }
        }

        /// <summary>
        /// Stored independently of the properties, and nothing in this class checks or fills it.
        /// </summary>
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


        public ObjectKey() : base()
        {
        }

        public ObjectKey(params Property[] properties) : this()
        {
            Set(properties);
        }

        public void Set(params Property[] properties)
        {
            this.PropertySet.Set(properties);
        }

        /// <summary>
        /// Delegates entirely to the property set; the key adds nothing of its own to the string.
        /// </summary>
        public string GetValueAsString()
        {
            return this.PropertySet.GetValueAsString();
        }
    }
}
