/*
 * Describes a repository's home address, its description and a set of search capabilities, all as
 * XML attributes of one element. Every capability is held as a plain string rather than a bool or
 * an enum. The class neither parses nor checks these values, so whatever text the XML carries
 * passes through unchanged in both directions. Each member is an independent get/set pair over its
 * own private field, with no shared state and no required call order. A member left null is
 * omitted from the serialized element, because XmlSerializer writes no attribute for a null
 * string.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class RepositoryProperty {
        
        private string homeUrlField;
        
        private string descriptionField;
        
        private string logicalOrExpressionSetCapabilityField;
        
        private string hiddenObjectsCapabilityField;
        
        private string allVersionsCapabilityField;
        
        /// <summary>
        /// This member is plural in its name and its attribute, yet it is a single string like the
        /// other capabilities. Any structure inside the value is left to callers.
        /// </summary>
        private string duplicateRemovalCapabilitiesField;
        
        private string ftdqlCapabilityField;
        
        private string tryFTDQLFirstCapabilityField;
        
        private string loginCapabilityField;
        
        private string userLoginCapabilityField;
        
        private string defaultLoginCapabilityField;
        
        private string facetsCapabilityField;
        
        private string metadataWildcardsCapabilityField;
        
        /// <summary>
        /// HomeUrl is kept as text and is neither validated nor parsed as a URI, so a malformed
        /// value is accepted and written back as it is.
        /// </summary>
        [XmlAttributeAttribute("homeUrl")]
        public string HomeUrl {
            get {
                return this.homeUrlField;
            }
            set {
                this.homeUrlField = value;
            }
        }
        
        [XmlAttributeAttribute("description")]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <summary>
        /// Capability values are stored verbatim. A reader testing one for a yes/no meaning must
        /// compare the text itself, since no conversion happens here.
        /// </summary>
        [XmlAttributeAttribute("logicalOrExpressionSetCapability")]
        public string LogicalOrExpressionSetCapability {
            get {
                return this.logicalOrExpressionSetCapabilityField;
            }
            set {
                this.logicalOrExpressionSetCapabilityField = value;
            }
        }
        
        [XmlAttributeAttribute("hiddenObjectsCapability")]
        public string HiddenObjectsCapability {
            get {
                return this.hiddenObjectsCapabilityField;
            }
            set {
                this.hiddenObjectsCapabilityField = value;
            }
        }
        
        [XmlAttributeAttribute("allVersionsCapability")]
        public string AllVersionsCapability {
            get {
                return this.allVersionsCapabilityField;
            }
            set {
                this.allVersionsCapabilityField = value;
            }
        }
        
        [XmlAttributeAttribute("duplicateRemovalCapabilities")]
        public string DuplicateRemovalCapabilities {
            get {
                return this.duplicateRemovalCapabilitiesField;
            }
            set {
                this.duplicateRemovalCapabilitiesField = value;
            }
        }
        
        /// <summary>
        /// The property name differs in case from its field and its attribute. The XML uses the
        /// attribute name ftdqlCapability, so renaming the C# property does not change the
        /// serialized form.
        /// </summary>
        [XmlAttributeAttribute("ftdqlCapability")]
        public string FtDQLCapability {
            get {
                return this.ftdqlCapabilityField;
            }
            set {
                this.ftdqlCapabilityField = value;
            }
        }
        
        /// <summary>
        /// This value is serialized under the attribute name tryFTDQLFirstCapability. When reading,
        /// the XML must match that attribute string, not the property name.
        /// </summary>
        [XmlAttributeAttribute("tryFTDQLFirstCapability")]
        public string TryFTDQLFirstCapability {
            get {
                return this.tryFTDQLFirstCapabilityField;
            }
            set {
                this.tryFTDQLFirstCapabilityField = value;
            }
        }
        
        [XmlAttributeAttribute("loginCapability")]
        public string LoginCapability {
            get {
                return this.loginCapabilityField;
            }
            set {
                this.loginCapabilityField = value;
            }
        }
        
        [XmlAttributeAttribute("userLoginCapability")]
        public string UserLoginCapability {
            get {
                return this.userLoginCapabilityField;
            }
            set {
                this.userLoginCapabilityField = value;
            }
        }
        
        [XmlAttributeAttribute("defaultLoginCapability")]
        public string DefaultLoginCapability {
            get {
                return this.defaultLoginCapabilityField;
            }
            set {
                this.defaultLoginCapabilityField = value;
            }
        }
        
        [XmlAttributeAttribute("facetsCapability")]
        public string FacetsCapability {
            get {
                return this.facetsCapabilityField;
            }
            set {
                this.facetsCapabilityField = value;
            }
        }
        
        [XmlAttributeAttribute("metadataWildcardsCapability")]
        public string MetadataWildcardsCapability {
            get {
                return this.metadataWildcardsCapabilityField;
            }
            set {
                this.metadataWildcardsCapabilityField = value;
            }
        }


	}
}
