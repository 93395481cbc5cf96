/*
 * Wraps a list of DataObject for a service call. The single-object constructor and the add helper
 * both go through the lazily created list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class DataPackage
    {
        private List<DataObject> dataObjectsField;

        [XmlElement("DataObjects")]
        public List<DataObject> DataObjects
        {
            get
            {
                if (dataObjectsField == null)
                {
                    dataObjectsField = new List<DataObject>();
                }
                return this.dataObjectsField;
            }
            set
            {
                this.dataObjectsField = value;
            }
        }

        public DataPackage() : base()
        {
        }

        public DataPackage(DataObject dataObject) : this()
        {
            this.AddDataObject(dataObject);
        }

        public void AddDataObject(DataObject dataObject)
        {
            // Goes through the getter, so adding works even after DataObjects was set to null; a
            // null argument is stored as a null entry.
            this.DataObjects.Add(dataObject);
        }
    }
}
