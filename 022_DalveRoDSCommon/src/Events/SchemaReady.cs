/*
 * Carries schema data: document and folder types, formats, templates, XML apps and a type info
 * object, all of which can be set.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events {
    public sealed class SchemaReady {
        public IEnumerable<IDfType> DocumentTypes { get; set; }

        public IEnumerable<IDfType> FolderTypes { get; set; }

        public IEnumerable<IDfFormat> Formats { get; set; }

        public IEnumerable<IDfTemplate> Templates { get; set; }

        public IEnumerable<IDfXmlApp> XmlApps { get; set; }

        public IDfTypeInfo TypeInfo { get; set; }
    }
}
