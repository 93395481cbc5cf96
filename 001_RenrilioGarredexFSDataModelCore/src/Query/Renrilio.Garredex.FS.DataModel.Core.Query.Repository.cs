/*
 * Describes a searchable repository: its name and type as attributes, plus a RepositoryProperty
 * block and a list of Server entries. Both constructors create a fresh RepositoryProperty, so
 * Properties is non-null on any new instance. Servers is created on its first read.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class Repository
	{
		[XmlElement("properties")]
		public RepositoryProperty Properties
		{
			get
			{
				return this.propertiesField;
			}
			set
			{
				this.propertiesField = value;
			}
		}

		[XmlElement("servers")]
		public List<Server> Servers
		{
			get
			{
                // Lazy creation lets callers add servers without assigning a list first.
                if (serversField == null) serversField = new List<Server>();
				return this.serversField;
			}
			set
			{
				this.serversField = value;
			}
		}

		[XmlAttribute("name")]
		public string Name
		{
			get
			{
				return this.nameField;
			}
			set
			{
				this.nameField = value;
			}
		}

		[XmlAttribute("type")]
		public RepositoryType Type
		{
			get
			{
				return this.typeField;
			}
			set
			{
				// The setter raises typeSpecified. No constructor sets Type, so it starts
				// unspecified.
				this.typeSpecified = true;
				this.typeField = value;
			}
		}

		[XmlIgnore]
		public bool typeSpecified
		{
			get
			{
				return this.typeFieldSpecified;
			}
			set
			{
				this.typeFieldSpecified = value;
			}
		}
		
		public Repository()
		: base() 
		{
		    Properties = new RepositoryProperty();
		}
		
		public Repository(string name)
			: base()
		{
            // Writes the field directly; the Name setter does the same thing, so the effect is
            // identical.
            nameField = name;
		    Properties = new RepositoryProperty();
		}

		private RepositoryProperty propertiesField;

		private List<Server> serversField;
		
		private string nameField;
		
		private RepositoryType typeField;
		
		private bool typeFieldSpecified;
		
	}
}
