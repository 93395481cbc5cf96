/*
 * Enumerations shared by the data model classes, each mapped to the same XML namespace.
 */
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    /// <summary>
    /// XmlSerializer writes enum members by name, so renaming a member changes the XML text it
    /// reads and writes.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public enum AspectIntentModifier
    {

        ATTACH,

        DETACH,
    }


    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public enum CacheStrategyType
    {

        DEFAULT_CACHE_STRATEGY,

        BASIC_FILE_CACHE_STRATEGY,

        BASIC_MEMORY_CACHE_STRATEGY,

        NO_CACHE_STRATEGY,
    }


    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public enum ObjectIdentityType
    {

        UNDEFINED,

        OBJECT_ID,

        OBJECT_KEY,

        OBJECT_PATH,

        QUALIFICATION,

        COMPOSITE_OBJECT_ID,

        STRING_URI,
    }


    /// <summary>
    /// BASIC is the zero value, which matches the Permission default constructor.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public enum PermissionType
    {

        BASIC,

        EXTENDED,


        CUSTOM,

    }


    /// <summary>
    /// UNDEFINED is the zero value, so it is also what default(QualificationValueType) gives.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public enum QualificationValueType
    {

        UNDEFINED,

        STRING,
    }
}
