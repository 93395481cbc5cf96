/*
 * Describes how clustering is to be done: the attributes to group on, optional tokenizer
 * properties, a range, a threshold, a strategy name and whether identity sets are returned. The
 * abstract GroupingStrategy base is shared with FacetDefinition, and its XmlInclude registers
 * ClusteringStrategy with XmlSerializer. Both constructors start the threshold at 3. The range has
 * a separate flag that its setter raises, so an untouched range can be told apart from one set to
 * its default value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Properties;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
	[XmlInclude(typeof(ClusteringStrategy))]
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public abstract class GroupingStrategy
	{
		protected GroupingStrategy()
		:base()
		{
			
		}
	}
	
	[XmlType(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
	public class ClusteringStrategy : GroupingStrategy
	{
		[XmlElement(ElementName="attributes")]
		public List<string> Attributes
		{
			get
			{
				// Created on demand, so a null attrs passed to the constructor still reads back as
				// an empty list.
				if(this.attributesField == null)
				{
					this.attributesField = new List<string>();
				}
				return this.attributesField;
			}
			set
			{
				this.attributesField = value;
			}
		}

		[XmlElement(ElementName="tokenizers")]
		public PropertySet Tokenizers
		{
			get
			{
				return this.tokenizersField;
			}
			set
			{
				this.tokenizersField = value;
			}
		}

		[XmlAttribute("clusteringRange")]
		public ClusteringRange ClusteringRange
		{
			get
			{
				return this.clusteringRangeField;
			}
			set
			{
				// The flag is raised on every assignment, including an assignment of the default
				// value.
				this.clusteringRangeFieldSpecified = true;
				this.clusteringRangeField = value;
			}
		}
		
		[XmlIgnore]
		public bool clusteringRangeSpecified
		{
			get
			{
				return this.clusteringRangeFieldSpecified;
			}
			// Can be cleared by hand to mark the range as unset again without changing the stored
			// value.
			set
			{
				this.clusteringRangeFieldSpecified = value;
			}
		}
		
		[XmlAttribute("clusteringThreshold")]
		public int ClusteringThreshold
		{
			get
			{
				return this.clusteringThresholdField;
			}
			set
			{
				this.clusteringThresholdField = value;
			}
		}

		[XmlAttribute("strategyName")]
		public string StrategyName
		{
			get
			{
				return this.strategyNameField;
			}
			set
			{
				this.strategyNameField = value;
			}
		}

		[XmlAttribute("returnIdentitySet")]
		public bool ReturnIdentitySet
		{
			get
			{
				return this.returnIdentitySetField;
			}
			set
			{
				this.returnIdentitySetField = value;
			}
		}
		
		public ClusteringStrategy()
		:base()
		{
			// Default threshold. The two-argument constructor repeats it, so a new constructor
			// that does not chain here has to set it as well.
			this.ClusteringThreshold = 3;
		}

		public ClusteringStrategy(string name, List<string> attrs)
		:base()
		{
			this.StrategyName = name;
			this.Attributes = attrs;
			this.ClusteringThreshold = 3;
		}
		
		
		private List<string> attributesField;

		private PropertySet tokenizersField;

		private ClusteringRange clusteringRangeField;

		private bool clusteringRangeFieldSpecified;

		private int clusteringThresholdField;
		
		private string strategyNameField;
		
		private bool returnIdentitySetField;
	}
}
