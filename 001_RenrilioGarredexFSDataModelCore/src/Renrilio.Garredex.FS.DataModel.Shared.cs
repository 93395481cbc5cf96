using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
namespace Renrilio.Garredex.FS.DataModel.Core {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://core.datamodel.fs.garredex.renrilio.com/")]
    public enum RelationshipIntentModifier {
        
        /// <remarks/>
        ADD,
        
        /// <remarks/>
        REMOVE,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://core.datamodel.fs.garredex.renrilio.com/")]
    public enum VersionStrategy {
        
        /// <remarks/>
        IMPLIED,
        
        /// <remarks/>
        NEXT_MAJOR,
        
        /// <remarks/>
        NEXT_MINOR,
        
        /// <remarks/>
        SAME_VERSION,
        
        /// <remarks/>
        BRANCH_VERSION,
    }
}
namespace Renrilio.Garredex.FS.DataModel.Core.Content {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://content.core.datamodel.fs.garredex.renrilio.com/")]
    public enum ContentIntentModifier {
        
        /// <remarks/>
        SET,
        
        /// <remarks/>
        INSERT,
        
        /// <remarks/>
        REMOVE,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://content.core.datamodel.fs.garredex.renrilio.com/")]
    public enum ContentTransferMode {
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BASE64,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MTOM,
        
        /// <remarks/>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UCF,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://content.core.datamodel.fs.garredex.renrilio.com/")]
    public enum RenditionType {
        
        /// <remarks/>
        CLIENT,
        
        /// <remarks/>
        SERVER,

        /// <remarks/>
        PRIMARY,
    }
}
namespace Renrilio.Garredex.FS.DataModel.Core.Profiles {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum ContentRegistryOption {
        
        /// <remarks/>
        IMPLIED,
        
        /// <remarks/>
        UNREGISTERED,
        
        /// <remarks/>
        REGISTERED_AS_VIEWED,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum DeleteVersionStrategy {
        
        /// <remarks/>
        IMPLIED,
        
        /// <remarks/>
        SELECTED_VERSIONS,
        
        /// <remarks/>
        UNUSED_VERSIONS,
        
        /// <remarks/>
        ALL_VERSIONS,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum DepthFilter {
        
        /// <remarks/>
        SINGLE,
        
        /// <remarks/>
        SPECIFIED,
        
        /// <remarks/>
        UNLIMITED,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum FormatFilter {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        SPECIFIED,
        
        /// <remarks/>
        ANY,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum ListUpdateMethod {
        
        /// <remarks/>
        REPLACE,
        
        /// <remarks/>
        MERGE,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum PageFilter {
        
        /// <remarks/>
        SPECIFIED,
        
        /// <remarks/>
        ANY,
        /// <remarks>No page is selected.</remarks>
        NONE,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum PageModifierFilter {
        
        /// <remarks/>
        SPECIFIED,
        
        /// <remarks/>
        ANY,
        /// <remarks>Every page modifier.</remarks>
        ALL,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum PermissionTypeFilter {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        SPECIFIED,
        
        /// <remarks/>
        ANY,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum PropertyFilterMode {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        IMPLIED,
        
        /// <remarks/>
        SPECIFIED_BY_INCLUDE,
        
        /// <remarks/>
        SPECIFIED_BY_EXCLUDE,
        
        /// <remarks/>
        ALL_NON_SYSTEM,
        
        /// <remarks/>
        ALL,
        /// <remarks>Summary and EXTENDED_ATTR: every property, extended ones included; IncludeTypes: the included properties and the object type.</remarks>
        Summary,
        IncludeTypes,
        EXTENDED_ATTR,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum RelationshipNameFilter {
        
        /// <remarks/>
        NONE,
        
        /// <remarks/>
        SPECIFIED,
        
        /// <remarks/>
        ANY,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum RenditionOption {
        
        /// <remarks/>
        CLIENT, 

        /// <remarks/>
        SERVER, 
        
        /// <remarks/>
        PRIMARY,
        
        /// <remarks/>
        CLIENT_AND_SERVER,
        
        /// <remarks/>
        PRIMARY_AND_CLIENT,
        
        /// <remarks/>
        PRIMARY_AND_SERVER,        
        /// <remarks>The primary content together with any rendition the other filters select.</remarks>
        INCLUDE_PRIMARY,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum RenditionTypeFilter {
        
        /// <remarks/>
        SPECIFIED,
        
        /// <remarks/>
        ANY,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum ResultDataMode {
        
        /// <remarks/>
        REFERENCE,
        
        /// <remarks/>
        OBJECT,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum TargetRoleFilter {
        
        /// <remarks/>
        SPECIFIED,
        
        /// <remarks/>
        ANY,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
    public enum UrlReturnPolicy {
        
        /// <remarks/>
        ALWAYS,
        
        /// <remarks/>
        ONLY,
        
        /// <remarks/>
        PREFER,
        
        /// <remarks/>
        NEVER,
    }
}
namespace Renrilio.Garredex.FS.DataModel.Core.Properties {
    /// <summary>
    /// A generic interface to implement the visitor pattern for constructing
    /// a value type from a Property.
    /// </summary>
    ///
    /// <typeparam name="T">The value type constructed by the visitor.</typeparam>
    internal interface IPropertyValueVisitorFactory<T> {
        /// <returns>A visitor to construct the value.</returns>
        IPropertyValueVisitor<T> createVisitor();
    }

    /// <summary>
    /// The visitor interface for construction of a value type from a
    /// property.  Use IPropertyValueVisitorFactory to create the visitor.
    /// </summary>
    ///
    /// <typeparam name="T">Value type constructed by the visitor.</typeparam>
    internal interface IPropertyValueVisitor<T> {
        /// <param name="propertyValue">String value from a StringProperty.</param>
        void visit(String propertyValue);
        /// <param name="propertyValue">Short value from a NumberProperty.DataType.SHORT</param>
        void visit(short propertyValue);
        /// <param name="propertyValue">Integer value from a NumberProperty.DataType.INTEGER.</param>
        void visit(int propertyValue);
        /// <param name="propertyValue">Unisgned integer value from a NumberProperty.DataType.INTEGER.</param>
        void visit(uint propertyValue);
        /// <param name="propertyValue">Long value from a NumberProperty.DataType.LONG.</param>
        void visit(long propertyValue);
        /// <param name="propertyValue">Double value from a NumberProperty.DataType.DOUBLE.</param>
        void visit(float propertyValue);
        /// <param name="propertyValue">Byte value from a NumberProperty.DataType.SHORT.</param>
        void visit(byte propertyValue);
        /// <param name="propertyValue">Signed byte value from a NumberProperty.DataType.SHORT.</param>
        void visit(sbyte propertyValue);

        /// <param name="propertyValue">Unsigned short value from a NumberProperty.DataType.SHORT.</param>
        void visit(ushort propertyValue);

        /// <param name="propertyValue">Decimal value from a NumberProperty.DataType.DOUBLE.</param>
        void visit(decimal propertyValue);
        /// <param name="propertyValue">Double value from a NumberProperty.DataType.DOUBLE.</param>
        void visit(double propertyValue);
        /// <param name="propertyValue">ObjectId value from a ObjectIdProperty.</param>
        void visit(ObjectId propertyValue);
        /// <param name="propertyValue">string array value from a StringArrayProperty.</param>
        void visit(System.String[] propertyValue);
        /// <param name="propertyValue">decimal array value from a NumberArrayProperty.DataType.DOUBLE.</param>
        void visit(System.Decimal[] propertyValue);

        /// <param name="propertyValue">unsigned short array value from a NumberArrayProperty.DataType.SHORT</param>
        void visit(ushort[] propertyValue);

        /// <param name="propertyValue">unsinged integer value from a NumberArrayProperty.DataType.INTEGER.</param>
        void visit(uint[] propertyValue);

        /// <param name="propertyValue">unsinged long value from a NumberArrayProperty.DataType.LONG.</param>
        void visit(ulong[] propertyValue);

        /// <param name="propertyValue">signed byte value from a NumberArrayProperty.DataType.SHORT</param>
        void visit(sbyte[] propertyValue);

        /// <param name="propertyValue">Byte value from a NumberArrayProperty.DataType.SHORT.</param>
        void visit(byte[] propertyValue);
        /// <param name="propertyValue">Short value from a NumberArrayProperty.DataType.SHORT.</param>
        void visit(short[] propertyValue);
        /// <param name="propertyValue">Integer value from a NumberArrayProperty.DataType.INTEGER.</param>
        void visit(int[] propertyValue);
        /// <param name="propertyValue">Long value from a NumberArrayProperty.DataType.LONG.</param>
        void visit(long[] propertyValue);

        /// <param name="propertyValue">Boolean value from a BooleanArrayProperty.</param>
        void visit(System.Boolean[] propertyValue);

        /// <param name="property">ObjectId value from a ObjectIdArrayProperty.</param>
        void visit(ObjectId[] property);
        /// <param name="propertyValue">RichText value from a RichTextProperty.</param>
        void visit(RichText propertyValue);

        /// <param name="o">Object value</param>
        void visit(object o);

        /// <param name="propertyValue">DateTime value from a DateProperty.</param>
        void visit(DateTime propertyValue);

        /// <param name="propertyValue">DateTime value from a DateArrayProperty.</param>
        void visit(DateTime[] propertyValue);

        /// <returns>The constructed value type.</returns>
        T getResult();

        /// <param name="propertyValue">Boolean value from a BooleanProperty.</param>
        void visit(bool propertyValue);

        /// <param name="propertyValue">Double value from a NumberArrayProperty.DataType.DOUBLE.</param>
        void visit(double[] propertyValue);
    }

    /// <summary>
    /// Public interface of a visitor for types derived from Property.
    /// </summary>
    public interface IPropertyVisitor {
        /// <param name="property">Property to visit.</param>
        void visit(StringProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(DateArrayProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(BooleanProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(NumberProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(DateProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(ObjectIdProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(StringArrayProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(NumberArrayProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(BooleanArrayProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(ObjectIdArrayProperty property);
        /// <param name="property">Property to visit.</param>
        void visit(RichTextProperty property);
    }

	/// <summary>
	/// The XML serializer writes each member of this enum by its name under the properties
	/// namespace, so renaming a member changes the text on the wire and values the service already
	/// sends will no longer parse.
	/// </summary>
	[XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public enum ValueActionType {
        /// <summary>
        /// APPEND is the first member and so holds the value zero, which makes it what
        /// default(ValueActionType) and any unset field of this type turn into.
        /// </summary>
        APPEND,
        INSERT,
        DELETE,
        /// <summary>
        /// The members carry no explicit numbers, so adding one anywhere but after SET shifts the
        /// integer values of the members that follow it.
        /// </summary>
        SET
    }
}
namespace Renrilio.Garredex.FS.DataModel.Core.Query {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum ClusteringRange {
        
        /// <remarks/>
        LOW,
        
        /// <remarks/>
        MEDIUM,
        
        /// <remarks/>
        HIGH,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum Condition {
        /// <summary>
        /// UNDEFINED is the first member, so it is the zero value that default(Condition) and any
        /// field never assigned will hold.
        /// </summary>
        UNDEFINED,
        /// <summary>
        /// Each condition is serialized by its member name, so these names have to match the
        /// strings the query service expects and sends back.
        /// </summary>
        EQUAL,
        NOT_EQUAL,
        GREATER_THAN,
        LESS_THAN,
        GREATER_EQUAL,
        LESS_EQUAL,
        BEGINS_WITH,
        CONTAINS,
        DOES_NOT_CONTAIN,
        ENDS_WITH,
        /// <summary>
        /// IN and NOT_IN sit between ENDS_WITH and BETWEEN. Any code that stores or compares the
        /// integer value of a condition depends on this order staying as it is.
        /// </summary>
        IN,
        NOT_IN,
        BETWEEN,
        /// <summary>
        /// IS_NULL and IS_NOT_NULL are listed with the others, but the names alone suggest they
        /// test for the presence of a value rather than compare one.
        /// </summary>
        IS_NULL,
        /// <summary>
        /// New conditions belong after IS_NOT_NULL so that the integer values of the existing
        /// members do not change.
        /// </summary>
        IS_NOT_NULL,
        /// <remarks>No condition: the expression does not narrow the result.</remarks>
        NONE,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum DormancyStatus {
        
        /// <remarks/>
        ACTIVE,
        
        /// <remarks/>
        DORMANT,
        
        /// <remarks/>
        DORMANCY_REQEUSTED,
        
        /// <remarks/>
        PROJECTED_DORMANT,
        
        /// <remarks/>
        INVALID,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum ExpressionSetOperator {
        
        /// <remarks/>
        AND,
        
        /// <remarks/>
        OR,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum FacetSort {
        
        /// <remarks/>
        FREQUENCY,
        
        /// <remarks/>
        VALUE_ASCENDING,
        
        /// <remarks/>
        VALUE_DESCENDING,
                
        /// <remarks/>
        NONE,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum QueryType {
        
        /// <remarks/>
        PASSTHROUGH,
        
        /// <remarks/>
        STRUCTURED,
        
        /// <remarks/>
        UNKNOWN,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum RepositoryEventId  {
        /// <remarks/>
        ACTION,

        /// <remarks/>
        CALL,

        /// <remarks/>
        DONE,

        /// <remarks/>
        ERROR,

        /// <summary>
        /// Unlike its neighbours this member has no attribute, so it is serialized by its own name,
        /// FACET_RETRIEVED.
        /// </summary>
        FACET_RETRIEVED,

        /// <summary>
        /// Like the one above, this member is written under its own name, FACETS_RESULTS_TRUNCATED.
        /// Renaming it would break the match with events the service reports.
        /// </summary>
        FACETS_RESULTS_TRUNCATED,

        /// <remarks/>
        FETCH,

        /// <remarks/>
        FILTERED,

        /// <remarks/>
        FOUND,

        /// <remarks/>
        HIT_COUNT,

        /// <remarks/>
        INTERNAL,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("PARSE")]
        PARSED,

        /// <remarks/>
        TRANSLATION,

        /// <remarks/>
        TRUNCATED
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum RepositoryEventSubId {
        
        /// <remarks/>
        BROKENADAPTER,
        
        /// <remarks/>
        COMPLETE,
        
        /// <remarks/>
        DEFAULT, 
        
        /// <remarks/>
        DISCARDED,
        
        /// <remarks/>
        EXPIRY, 
        
        /// <remarks/>
        EXT_SOURCE_UNAVAILABLE, 

        /// <remarks/>
        FACET_DEFINITION_ERROR,

        /// <remarks/>
        FULLTEXT_ISSUE, 
        
        /// <remarks/>
        LOGINFAILED, 
        
        /// <remarks/>
        NATIVEQUERY, 

        /// <remarks/>
        NOTCONSTRAINED,
        
        /// <remarks/>
        OVERLOADED,

        /// <remarks/>
        QUERY_SCOPE_UNREACHABLE,
        
        /// <remarks/>
        QUERY_SYNTAX_NOT_VALID,
        
        /// <remarks/>
        RECOVERY,
        
        /// <remarks/>
        STOPPED,
        
        /// <remarks/>
        TOOMANYRESULTS,
        
        /// <remarks/>
        TYPE_NOT_SUPPORTED,
        
        /// <remarks/>
        UNAVAILABLE,
        
        /// <remarks/>
        UNKNOWN,
        
        /// <remarks/>
        UNREACHABLE,

        /// <remarks/>
        UNSUPPORTED_ATTRIBUTE_ERROR,

        /// <remarks/>
        WILDCARD_SYNTAX_ERROR,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum RepositoryStatus {
        
        /// <remarks/>
        TRUNCATED,
        
        /// <remarks/>
        INTERNAL_FAILURE,
        
        /// <remarks/>
        NOT_CONSTRAINED,
        
        /// <remarks/>
        UNREACHABLE,
        
        /// <remarks/>
        LOGIN_FAILED,
        
        /// <remarks/>
        COULD_NOT_FETCH,
        
        /// <remarks/>
        EXT_SOURCE_UNAVAILABLE,
        
        /// <remarks/>
        UNAVAILABLE,
        
        /// <remarks/>
        QUERY_SCOPE_UNREACHABLE,
        
        /// <remarks/>
        WAS_STOPPED,
        
        /// <remarks/>
        EXPIRED,
        
        /// <remarks/>
        TYPE_NOT_SUPPORTED,
        
        /// <remarks/>
        OVERLOADED,

        /// <remarks/>
        TOO_MANY_RESULTS,

        /// <remarks/>
        QUERY_SYNTAX_NOT_VALID,

        /// <remarks/>
        WILDCARD_SYNTAX_ERROR,

        /// <remarks/>
        UNSUPPORTED_ATTRIBUTE_ERROR,

        /// <remarks/>
        FACET_DEFINITION_ERROR,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum RepositoryType {
        
        /// <remarks/>
        MANAGED,
        
        /// <remarks/>
        EXTERNAL,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum SavedQueryAccessibility {
        
        /// <remarks/>
        OWNED,
        
        /// <remarks/>
        ALL,
        /// <remarks>Saved queries the caller may run: own and public ones.</remarks>
        Available,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum Status {
        
        /// <remarks/>
        SUCCESS,
        
        /// <remarks/>
        FAILURE,
        
        /// <remarks/>
        RUNNING,
        
        /// <remarks/>
        STOPPED,
        /// <remarks>The repository reported an error; the status info carries message and trace.</remarks>
        Error,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public enum TimeUnit {
        
        /// <remarks/>
        MILLISECOND,
        
        /// <remarks/>
        SECOND,
        
        /// <remarks/>
        MINUTE,
        
        /// <remarks/>
        HOUR,
        
        /// <remarks/>
        DAY,
        
        /// <remarks/>
        WEEK,
        
        /// <remarks/>
        MONTH,
        
        /// <remarks/>
        YEAR,
        
        /// <remarks/>
        ERA,
    }
}

namespace Renrilio.Garredex.FS.DataModel.Core.Schema {
	/// <summary>
	/// The schema service reports property types by these names. Renaming a member breaks
	/// deserialization of every schema reply that carries it.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.core.datamodel.fs.garredex.renrilio.com/")]
	public enum DataType {
		/// <summary>
		/// STRING is the first member and therefore the zero value, so a property whose type was
		/// never set reads as STRING rather than as some distinct unknown value.
		/// </summary>
		STRING,
		/// <summary>
		/// SHORT, INTEGER, LONG and DOUBLE match the NumberProperty data types named in the
		/// comments on the value visitor. Changing them here leaves those comments out of step with
		/// this enum.
		/// </summary>
		SHORT,
		INTEGER,
		LONG,
		DOUBLE,
		/// <summary>
		/// DATE and BOOLEAN pair with the date and boolean properties and their array forms that
		/// the property visitor handles.
		/// </summary>
		DATE,
		BOOLEAN,
		/// <summary>
		/// OBJECT_ID pairs with ObjectIdProperty and ObjectIdArrayProperty in the property visitor.
		/// </summary>
		OBJECT_ID,
        /// <summary>
        /// CUSTOM is last, so new types can be added after it without moving the integer values of
        /// the existing members.
        /// </summary>
        CUSTOM
	}

    /// <summary>
    /// This attribute gives the XML type name explicitly, and it equals the enum name. Renaming the
    /// enum in code therefore leaves the name on the wire unchanged.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute("PropertyInfoFilter",Namespace="http://schema.core.datamodel.fs.garredex.renrilio.com/")]
	public enum PropertyInfoFilter {
		/// <summary>
		/// NONE is the zero value, so a filter left unset asks for no property information.
		/// </summary>
		NONE,
		/// <summary>
		/// NON_INHERITED, DISPLAY_CONFIG and ALL are serialized by name. Their order matters only
		/// where code uses the integer value.
		/// </summary>
		NON_INHERITED,
		DISPLAY_CONFIG,
		/// <summary>
		/// ALL must stay spelled as it is, because the service matches this member by its name.
		/// </summary>
		ALL,
		/// <remarks>Visibility filters combined by callers.</remarks>
		SEEABLE,
		READABLE,
		USETYPEEXCLUDED,		
	}	

	/// <summary>
	/// The degree of a relationship is serialized by member name under the schema namespace.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.core.datamodel.fs.garredex.renrilio.com/")]
	public enum RelationshipDegree {
		/// <summary>
		/// MANY_TO_MANY is the first member and so the zero value, which makes it the degree an
		/// unset field reports.
		/// </summary>
		MANY_TO_MANY,
		ONE_TO_MANY,
		/// <summary>
		/// ONE_TO_ONE is last. Inserting a member earlier in the list would change the integer
		/// values of the members after it.
		/// </summary>
		ONE_TO_ONE
	}

	/// <summary>
	/// The request type is serialized by member name, so the three names must match what the value
	/// assist service accepts.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.core.datamodel.fs.garredex.renrilio.com/")]
	public enum ValueAssistRequestType {
		/// <summary>
		/// OBJECT_IDENTITY is the zero value and so the default for an unset request type.
		/// </summary>
		OBJECT_IDENTITY,
		TYPE_IDENTIFIER,
		/// <summary>
		/// UNIDENTIFIED is only the last member, not the default. An unset field reads as
		/// OBJECT_IDENTITY.
		/// </summary>
		UNIDENTIFIED
	}
}
namespace Renrilio.Garredex.FS.DataModel.Shared.Impl.Soap {
    /// <summary>
    /// This enumeration is used to specify the type of attachment to return.
    /// </summary>
    public enum EncodingType
    {
        /// <summary>
        /// Indicates to the framework that BINARY content must return as a base 64 binary data type.
        /// </summary>
        Base64Binary
    }
}
