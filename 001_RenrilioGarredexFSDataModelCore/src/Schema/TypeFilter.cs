/*
 * Selects types by name, with a flag saying whether subtypes are included; the names serialize as
 * repeated TypeNames elements and the flag as an includeSubtypes attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Schema
{
    [XmlType(Namespace = "http://schema.core.datamodel.fs.garredex.renrilio.com/")]
    public class TypeFilter
    {
        private List<string> typeNamesField;
        /// <summary>
        /// Defaults to false, so a filter made by the parameterless constructor, or read from XML
        /// without the attribute, reports false.
        /// </summary>
        private bool includeSubtypesField;

        [XmlElement("TypeNames")]
        public List<string> TypeNames
        {
            get
            {
                if (typeNamesField == null)
                {
                    typeNamesField = new List<string>();
                }
                return this.typeNamesField;
            }
            set
            {
                this.typeNamesField = value;
            }
        }

        [XmlAttribute("includeSubtypes")]
        public bool IncludeSubtypes
        {
            get
            {
                return this.includeSubtypesField;
            }
            set
            {
                this.includeSubtypesField = value;
            }
        }

        public TypeFilter()
        {
        }

        /// <summary>
        /// Stores typeNames as given; a null list is turned into an empty one on first read.
        /// </summary>
        public TypeFilter(List<string> typeNames, bool includeSubtypes)
        {
            this.typeNamesField = typeNames;
            this.includeSubtypesField = includeSubtypes;
        }
    }
}
