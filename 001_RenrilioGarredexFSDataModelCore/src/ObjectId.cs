/*
 * Wraps an object id string, written as the id attribute. ToString gives the bare id, or null when
 * none is set.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class ObjectId
    {
        private string idField;

        [XmlAttribute("id")]
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public ObjectId() : base()
        {
        }

        public ObjectId(string id) : this()
        {
            this.Id = id;
        }

        /// <summary>
        /// Lets an ObjectId stand in where text is formatted; for example, new ObjectId("abc")
        /// prints abc.
        /// </summary>
        public override string ToString()
        {
            return this.Id;
        }
    }
}
