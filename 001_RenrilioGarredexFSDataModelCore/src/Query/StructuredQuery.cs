/*
 * Describes a structured search. It names the repositories, scopes, partition scopes and
 * expression scopes to search, a root expression set holding the conditions, ordering clauses and
 * facet definitions. It also carries options: object type, date format, version and hidden-object
 * inclusion, and facet and hit-count limits. Collections are child elements written as repeated
 * items without a wrapper, and scalars are attributes. The constructor fills Repositories, which
 * the base Query declares, and Scopes with new lists, and sets ObjectType to DEFAUTL_OBJECT_TYPE.
 * Every other list is created empty by its getter on the first read, and the Add methods go
 * through those getters, so they work on a newly constructed or deserialized query.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class StructuredQuery : Query
    {
        /// <summary>
        /// Only the constructor applies this value. Assigning null or another string to ObjectType
        /// later replaces it, and deserialization overwrites it when the XML has an objectType
        /// attribute.
        /// </summary>
        private static readonly string DEFAUTL_OBJECT_TYPE = "dm_sysobject";

        private List<RepositoryScope> scopesField;

        private List<PartitionScope> partitionScopesField;

        private List<ExpressionScope> expressionScopesField;

        private ExpressionSet rootExpressionSetField;

        private List<OrderByClause> orderByClausesField;

        private List<FacetDefinition> facetDefinitionsField;

        private string objectTypeField;

        private string dateFormatField;

        private bool isDatabaseSearchField;

        private bool isIncludeAllVersionsField;

        private bool isIncludeHiddenField;

        private int maxResultsForFacetsField;

        private bool isHitcountRetrievedField;

        private int maxHitcountField;

        public StructuredQuery()
        {
            // Repositories starts as an empty list, so callers can add names straight after
            // construction. The Scopes getter would create its list anyway, so assigning it here
            // only creates it early.
            this.Repositories = new List<string>();
            this.Scopes = new List<RepositoryScope>();

            this.ObjectType = DEFAUTL_OBJECT_TYPE;
        }

        [XmlElementAttribute("scopes")]
        public List<RepositoryScope> Scopes
        {
            // Lazy creation means this getter never returns null, even after null has been
            // assigned. Every list property declared in this class follows the same pattern.
            get
            {
                if (this.scopesField == null)
                {
                    this.scopesField = new List<RepositoryScope>();
                }

                return this.scopesField;
            }
            set
            {
                this.scopesField = value;
            }
        }

        [XmlElementAttribute("partitionScopes")]
        public List<PartitionScope> PartitionScopes
        {
            get
            {
                if (this.partitionScopesField == null)
                {
                    this.partitionScopesField = new List<PartitionScope>();
                }

                return this.partitionScopesField;
            }
            set
            {
                this.partitionScopesField = value;
            }
        }

        [XmlElementAttribute("expressionScopes")]
        public List<ExpressionScope> ExpressionScopes
        {
            get
            {
                if (this.expressionScopesField == null)
                {
                    this.expressionScopesField = new List<ExpressionScope>();
                }

                return this.expressionScopesField;
            }
            set
            {
                this.expressionScopesField = value;
            }
        }

        /// <summary>
        /// The root expression set is not created lazily. A query built without assigning it has a
        /// null root expression set, and the element is then omitted from the XML.
        /// </summary>
        [XmlElementAttribute("rootExpressionSet")]
        public ExpressionSet RootExpressionSet {
            get {
                return this.rootExpressionSetField;
            }
            set {
                this.rootExpressionSetField = value;
            }
        }

        [XmlElementAttribute("orderByClauses")]
        public List<OrderByClause> OrderByClauses {
            get {
                if ((this.orderByClausesField == null)) {
                    this.orderByClausesField = new List<OrderByClause>();	
                }
                return this.orderByClausesField;
            }
            set {
                this.orderByClausesField = value;
            }
        }

        [XmlElementAttribute("facetDefinitions")]
        public List<FacetDefinition> FacetDefinitions {
            get {
                if ((this.facetDefinitionsField == null)) {
                    this.facetDefinitionsField = new List<FacetDefinition>();	
                }
                return this.facetDefinitionsField;
            }
            set {
                this.facetDefinitionsField = value;
            }
        }

        [XmlAttributeAttribute("objectType")]
        public string ObjectType {
            get {
                return this.objectTypeField;
            }
            set {
                this.objectTypeField = value;
            }
        }

        [XmlAttributeAttribute("dateFormat")]
        public string DateFormat {
            get {
                return this.dateFormatField;
            }
            set {
                this.dateFormatField = value;
            }
        }

        /// <summary>
        /// These bools have no Specified flags. They are always serialized, and they default to
        /// false when the XML omits them.
        /// </summary>
        [XmlAttributeAttribute("isDatabaseSearch")]
        public bool IsDatabaseSearch {
            get {
                return this.isDatabaseSearchField;
            }
            set {
                this.isDatabaseSearchField = value;
            }
        }

        [XmlAttributeAttribute("isIncludeAllVersions")]
        public bool IsIncludeAllVersions {
            get {
                return this.isIncludeAllVersionsField;
            }
            set {
                this.isIncludeAllVersionsField = value;
            }
        }

        [XmlAttributeAttribute("isIncludeHidden")]
        public bool IsIncludeHidden {
            get {
                return this.isIncludeHiddenField;
            }
            set {
                this.isIncludeHiddenField = value;
            }
        }

        /// <summary>
        /// Both limits are ints that are written even at 0, which is also their value after
        /// construction. This class gives 0 no special meaning.
        /// </summary>
        [XmlAttributeAttribute("maxResultsForFacets")]
        public int MaxResultsForFacets {
            get {
                return this.maxResultsForFacetsField;
            }
            set {
                this.maxResultsForFacetsField = value;
            }
        }

        [XmlAttributeAttribute("isHitcountRetrieved")]
        public bool IsHitcountRetrieved {
            get {
                return this.isHitcountRetrievedField;
            }
            set {
                this.isHitcountRetrievedField = value;
            }
        }

        [XmlAttributeAttribute("maxHitcount")]
        public int MaxHitcount {
            get {
                return this.maxHitcountField;
            }
            set {
                this.maxHitcountField = value;
            }
        }

        /// <summary>
        /// Appends through the lazy getter, so no null check is needed. Null clauses and duplicates
        /// are accepted as they are, since List.Add checks for neither.
        /// </summary>
        public void AddOrderByClause(OrderByClause orderByClause)
        {
            this.OrderByClauses.Add(orderByClause);
        }

        /// <summary>
        /// Works the same way as AddOrderByClause and keeps definitions in the order they were
        /// added.
        /// </summary>
        public void AddFacetDefinition(FacetDefinition facetDefinition)
        {
            this.FacetDefinitions.Add(facetDefinition);
        }

	}
}
