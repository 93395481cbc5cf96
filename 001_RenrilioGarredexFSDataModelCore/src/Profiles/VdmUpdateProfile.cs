/*
 * Configures an update as an XML-serializable profile: labels, a version strategy, whether to keep
 * the lock, how lists are updated and whether to convert to simple. The version strategy and the
 * update method each carry a flag that their setters raise. Every constructor runs the default
 * one, so UpdateMethod starts as MERGE with its flag set. The version strategy stays unflagged
 * until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{	
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class VdmUpdateProfile : Profile
	{
		private List<String> labelsField;
		private VersionStrategy versionStrategyField;
		private Boolean versionStrategyFieldSpecified;
		private Boolean retainLockField;
		private ListUpdateMethod updateMethodField;
		private Boolean updateMethodFieldSpecified;
		private Boolean convertToSimpleField;

		[XmlElement("Labels")]
		public List<String> Labels
		{
			set { labelsField = value; }
			// Never returns null: a null passed through the setter or the constructors is replaced
			// by a new empty list on the next read.
			get
			{
				if(labelsField == null)
				{
					labelsField = new List<String>();
				}
				return labelsField;
			}
		}

		[XmlAttribute("versionStrategy")]
		public VersionStrategy VersionStrategy
		{
			set
			{
				versionStrategyFieldSpecified = true;
				versionStrategyField = value;
			}
			get { return versionStrategyField; }
		}

		[XmlIgnore()]
		public Boolean versionStrategySpecified
		{
			set { versionStrategyFieldSpecified = value; }
			get { return versionStrategyFieldSpecified; }
		}

		[XmlAttribute("retainLock")]
		public Boolean RetainLock
		{
			set { retainLockField = value; }
			get { return retainLockField; }
		}

		[XmlAttribute("updateMethod")]
		public ListUpdateMethod UpdateMethod
		{
			set
			{
				updateMethodFieldSpecified = true;
				updateMethodField = value;
			}
			get { return updateMethodField; }
		}

		[XmlIgnore()]
		public Boolean updateMethodSpecified
		{
			set { updateMethodFieldSpecified = value; }
			get { return updateMethodFieldSpecified; }
		}

		[XmlAttribute("convertToSimple")]
		public Boolean ConvertToSimple
		{
			set { convertToSimpleField = value; }
			get { return convertToSimpleField; }
		}

		public VdmUpdateProfile()
		{
			UpdateMethod = ListUpdateMethod.MERGE;
		}
		/// <summary>
		/// VersionStrategy is assigned through its setter, so this constructor always flags it.
		/// Labels are stored as the given list, not copied.
		/// </summary>
		public VdmUpdateProfile(VersionStrategy versionStrategy,
			Boolean retainLock,
			List<String> labels)
			: this()
		{
			this.VersionStrategy = versionStrategy;
			RetainLock = retainLock;
			Labels = labels;
		}
		public VdmUpdateProfile(VersionStrategy versionStrategy,
			Boolean retainLock,
			List<String> labels,
			ListUpdateMethod updateMethod,
			Boolean convertToSimple)
			: this(versionStrategy, retainLock, labels)
		{
			UpdateMethod = updateMethod;
			ConvertToSimple = convertToSimple;
		}

		public override Profile Clone()
		{
			VdmUpdateProfile profile = new VdmUpdateProfile();
			profile.ConvertToSimple = ConvertToSimple;
			// Assigns the same list object, created on the source first if it was null. Both
			// profiles then share one Labels list, and additions through either show in both.
			profile.Labels = Labels;
			profile.RetainLock = RetainLock;

			// Only specified values are copied. The clone's own constructor has already set MERGE
			// as its update method, so its flag follows this profile's.
			if (updateMethodFieldSpecified)
				profile.UpdateMethod = UpdateMethod;
			else
				profile.updateMethodSpecified = false;

			// An unflagged strategy is not copied, so the clone keeps the default enum value with
			// a false flag.
			if (versionStrategyFieldSpecified)
				profile.VersionStrategy = VersionStrategy;

			return profile;
		}
	}
}
