using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Renrilio.Garredex.FS.DataModel.Core.Properties
{
    /// <summary>
    /// <para>A collection of unique named typed properties. Construct an instance
    /// using the default constructor to create an empty set of properties. </para>
    /// <para>Operations on this property set use <a
    /// href="http://www.xmlrpc.com/">XML/RPC</a> name-based scoping semantics for
    /// named properties and are case-sensitive for all property lookup
    /// operations. Thus for example lookups of properties named
    /// "title","TITLE", or "Title" would all refer to different properties.
    /// Property sets may contain separate properties whose names differ only
    /// with regard to case. For example, a PropertySet implementation might
    /// contain separate properties all named "NAME", "name", and "Name" all of
    /// which are distinct.</para>
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://properties.core.datamodel.fs.garredex.renrilio.com/")]
    public class PropertySet
    {
        private System.Collections.Generic.List<Property> propertiesField;
        private bool isInternalField;
        /// <summary>
        /// A name index over propertiesField, rebuilt whenever m_inSyncCollections is false; the
        /// two collections must be kept in step.
        /// </summary>
        private Dictionary<String, Property> m_propertyMap;
        /// <summary>
        /// Starts false, so the first set operation rebuilds the map from the list, which also
        /// covers a list filled by deserialization.
        /// </summary>
        private bool m_inSyncCollections;

        #region Private Members
	
	/// <summary>
	/// Creates a named property.
	/// </summary>
	/// <param name="name">The name of the property.</param>
	/// <param name="value">A value, which implementation converts into a property based
	/// on its type.</param>
	private Property NewProperty<T>(String name, T value)
	{
	    IPropertyValueVisitor<Property> propertyVisitor = DefaultPropertyValueVisitorFactory.getInstance.createVisitor();
	    // Dispatches on the runtime type of the value, so the T used at compile time plays no part
	    // in choosing the property type.
	    propertyVisitor.visit(value);

            Property property = propertyVisitor.getResult();			    
	    // The visitor creates the property with an empty name, and the real name is set here.
	    property.Name = name;
	    return property;
	}

	/// <summary>
	/// Ensures that the HashMap used for GetProperty lookups is kept in sync with the property collection operations.
	/// </summary>
	private void checkSyncCollections()
	{
	    if (!m_inSyncCollections)
	    {
	       m_propertyMap.Clear();
	       foreach (Property property in this.propertiesField)
	       {
		   // With duplicate names, the property later in the list wins the map entry.
		   m_propertyMap[property.Name] = property;
	       }
	       m_inSyncCollections = true;
	    }
	}

        public System.Collections.Generic.IEnumerator<Property> Iterator()
        {
            return this.propertiesField.GetEnumerator();
        }
	
	/// <param name="name"> The property to return. </param>
	/// <returns> The property named this. </returns>
        public Property Get(String name)
        {
            // Rebuilds only when the counts differ; if the list is changed but keeps the same
            // count, lookups can return stale entries.
            if (m_propertyMap.Count != this.Properties.Count)
            {
                m_propertyMap.Clear();
                foreach (Property property in this.Properties)
                {
                    // Add throws if the list holds two properties with the same name.
                    m_propertyMap.Add(property.Name, property);
                }
            }

            Property result;
            // Returns null for an unknown name; names are compared case-sensitively.
            m_propertyMap.TryGetValue(name, out result);
            return result;
        }
	
	/// <summary>
	/// ThePropertySet aggregates the string value of each property.
	/// </summary>
	/// <returns> The string data content of this object. </returns>
        public String GetValueAsString()
        {
            StringBuilder sb = new StringBuilder();
            IEnumerator<Property> iter = this.Iterator();
            while (iter.MoveNext())
            {
                Property property = iter.Current;
                // The output has the form "a=1|b=x|", with a trailing separator and no escaping of
                // '=' or '|' inside values.
                sb.Append(property.Name).Append("=").Append(property.GetValueAsString());
                sb.Append("|");
            }
            return sb.ToString();
        }

        private void internalSetProperty(Property property)
        {
            checkSyncCollections();
            
	    String name = property.Name;
            // Replacing a property removes the old one and appends the new one at the end, so
            // order follows the most recent Set.
            if ( m_propertyMap.ContainsKey(name) && ( m_propertyMap[name] != null ))
	    {
                Property existing = m_propertyMap[name];
                m_propertyMap.Remove(name);
	        this.propertiesField.Remove(existing);
            }
            m_propertyMap[name] = property;
	    propertiesField.Add(property);
	}

        public PropertySet Clone()
        {
            PropertySet clonedSet = new PropertySet();
            foreach (Property prop in propertiesField)
            {
                // Each property is cloned, so the new set shares no Property objects with this
                // one.
                clonedSet.Set(prop.Clone());
            }
            return clonedSet;
        }

        #endregion


        #region Public Methods

        public PropertySet()
        {
            m_propertyMap = new Dictionary<String, Property>();
            propertiesField = new System.Collections.Generic.List<Property>();
            m_inSyncCollections = false;
        }

        public PropertySet(params Property[] properties)
            : this()
        {
            // Later properties with the same name replace earlier ones.
            Set(properties);
        }

        /// <param name="value">a value in named-property accpetable formats, either T or T[] where T can be String, DateTime, ObjectId, RichText, Int16, Int32, Int64, UInt16, UInt32, UInt64, decimal, sbyte, byte, float, double, bool</param>
        public Property Set<T>(String name, T value)
        {
            Property property = NewProperty<T>(name, value);
            internalSetProperty(property);
            return property;
        }

        public void Set(params Property[] properties)
        {
            foreach(Property property in properties) {
		internalSetProperty(property);
            }
        }
        #endregion

        [System.Xml.Serialization.XmlElementAttribute("Properties")]
        public System.Collections.Generic.List<Property> Properties {
            get {
                if ((this.propertiesField == null))
                {
                    this.propertiesField = new System.Collections.Generic.List<Property>();
                }
                return this.propertiesField;
            }
            set
            {
                // The name map is not rebuilt here; Get notices the change only when the count
                // differs.
                this.propertiesField = value;
                m_inSyncCollections = false;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsInternal{
            get {
                return this.isInternalField;
            }
            set {
                this.isInternalField = value;
            }
        }
    }
}
