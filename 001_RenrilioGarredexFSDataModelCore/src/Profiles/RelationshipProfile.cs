/*
 * Configures how relationships are returned, as an XML-serializable profile: data mode, name
 * filter, target role filter, depth filter and an optional nested property profile. Each of the
 * four enum settings carries a flag that its setter raises, while the nested profile's flag is
 * raised only by setting it directly. Clone starts from a default instance, clears all four enum
 * flags and then copies only the settings the source has flagged.
 */
using System;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{	
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class RelationshipProfile : Profile
	{
		private ResultDataMode resultDataModeField;
		private Boolean resultDataModeFieldSpecified;
		private RelationshipNameFilter nameFilterField;
		private Boolean nameFilterFieldSpecified;
		private String relationNameField;
		private TargetRoleFilter targetRoleFilterField;
		private Boolean targetRoleFilterFieldSpecified;
		private String targetRoleField;
		private DepthFilter depthFilterField;
		private Boolean depthFilterFieldSpecified;
		private Int32 depthField;
		private PropertyProfile propertyProfileField;
		private Boolean propertyProfileFieldSpecified;

		[XmlAttribute("resultDataMode")]
		public ResultDataMode ResultDataMode
		{
			set
			{
				resultDataModeSpecified = true;
				resultDataModeField = value;
			}
			get { return resultDataModeField; }
		}

		[XmlIgnore()]
		public Boolean resultDataModeSpecified
		{
			set { resultDataModeFieldSpecified = value; }
			get { return resultDataModeFieldSpecified; }
		}

		[XmlAttribute("nameFilter")]
		public RelationshipNameFilter NameFilter
		{
			set
			{
				nameFilterSpecified = true;
				nameFilterField = value;
			}
			get { return nameFilterField; }
		}

		[XmlIgnore()]
		public Boolean nameFilterSpecified
		{
			set { nameFilterFieldSpecified = value; }
			get { return nameFilterFieldSpecified; }
		}

		[XmlAttribute("relationName")]
		public String RelationName
		{
			set { relationNameField = value; }
			get { return relationNameField; }
		}

		[XmlAttribute("targetRoleFilter")]
		public TargetRoleFilter TargetRoleFilter
		{
			set
			{
				targetRoleFilterSpecified = true;
				targetRoleFilterField = value;
			}
			get { return targetRoleFilterField; }
		}

		[XmlIgnore()]
		public Boolean targetRoleFilterSpecified
		{
			set { targetRoleFilterFieldSpecified = value; }
			get { return targetRoleFilterFieldSpecified; }
		}

		[XmlAttribute("targetRole")]
		public String TargetRole
		{
			set { targetRoleField = value; }
			get { return targetRoleField; }
		}

		[XmlAttribute("depthFilter")]
		public DepthFilter DepthFilter
		{
			set
			{
				depthFilterSpecified = true;
				depthFilterField = value;
			}
			get { return depthFilterField; }
		}

		[XmlIgnore()]
		public Boolean depthFilterSpecified
		{
			set { depthFilterFieldSpecified = value; }
			get { return depthFilterFieldSpecified; }
		}

		[XmlAttribute("depth")]
		public Int32 Depth
		{
			set { depthField = value; }
			get { return depthField; }
		}

		/// <summary>
		/// Assigning PropertyProfile does not raise this flag, so callers must set it themselves.
		/// Clone copies the nested profile only when the flag is true.
		/// </summary>
		[XmlIgnore()]
		public Boolean propertyProfileSpecified
		{
			set { propertyProfileFieldSpecified = value; }
			get { return propertyProfileFieldSpecified; }
		}

		[XmlElement("PropertyProfile")]
		public PropertyProfile PropertyProfile
		{
			set { propertyProfileField = value; }
			get { return propertyProfileField; }
		}

		/// <summary>
		/// Passes every value through the full constructor, so REFERENCE, NONE, SPECIFIED and
		/// SINGLE all start flagged. Relation name, target role and the nested profile start null,
		/// and Depth starts at 0.
		/// </summary>
		public RelationshipProfile()
			: this(
			ResultDataMode.REFERENCE,
			RelationshipNameFilter.NONE,
			null,
			TargetRoleFilter.SPECIFIED,
			null,
			DepthFilter.SINGLE,
			0,
			null)
		{
		}

		public RelationshipProfile(
			ResultDataMode resultDataMode,
			RelationshipNameFilter nameFilter,
			String relationName,
			TargetRoleFilter targetRoleFilter,
			String targetRole,
			DepthFilter depthFilter,
			Int32 depth,
			PropertyProfile propertyProfile)
		{
			// Each enum goes through its setter and so is flagged even when the caller passes the
			// default value. The nested profile's flag is left untouched.
			this.ResultDataMode = resultDataMode;
			NameFilter = nameFilter;
			RelationName = relationName;
			this.TargetRoleFilter = targetRoleFilter;
			TargetRole = targetRole;
			this.DepthFilter = depthFilter;
			Depth = depth;
			this.PropertyProfile = propertyProfile;
		}

		/// <summary>
		/// Same as the full constructor, with no nested property profile.
		/// </summary>
		public RelationshipProfile(
			ResultDataMode resultDataMode,
			RelationshipNameFilter nameFilter,
			String relationName,
			TargetRoleFilter targetRoleFilter,
			String targetRole,
			DepthFilter depthFilter,
			Int32 depth)
			: this(resultDataMode, nameFilter, relationName, targetRoleFilter, targetRole, depthFilter, depth, null)
		{
		}

		public override Profile Clone()
		{
			RelationshipProfile profile = new RelationshipProfile();
			profile.Depth = Depth;
			profile.TargetRole = TargetRole;
			profile.RelationName = RelationName;
			// NameFilter is copied before the flags are reset, so the clone carries the source's
			// name filter value even when the source has it unflagged. The other enums are copied
			// only inside their flagged branches.
			profile.NameFilter = NameFilter;
			// Clearing must come after the unconditional copies above and before the branches
			// below, because each setter raises its flag again. Example: a source with only
			// depthFilterSpecified true yields a clone whose depth filter matches and whose other
			// three enum flags are false, with ResultDataMode REFERENCE and TargetRoleFilter
			// SPECIFIED left from the constructor.
			profile.resultDataModeSpecified = false;
			profile.nameFilterSpecified = false;
			profile.targetRoleFilterSpecified = false;
			profile.depthFilterSpecified = false;

			if (resultDataModeSpecified)
			{
				profile.ResultDataMode = ResultDataMode;
				profile.resultDataModeSpecified = true;
			}

			if (nameFilterSpecified)
			{
				profile.NameFilter = NameFilter;
				profile.nameFilterSpecified = true;
			}

			if (targetRoleFilterSpecified)
			{
				profile.TargetRoleFilter = this.TargetRoleFilter;
				profile.targetRoleFilterSpecified = true;
			}

			if (depthFilterSpecified)
			{
				profile.DepthFilter = this.DepthFilter;
				profile.depthFilterSpecified = true;
			}

			// The nested profile is assigned by reference rather than cloned, so source and clone
			// share one PropertyProfile instance.
			if (propertyProfileSpecified)
			{
				profile.PropertyProfile = this.PropertyProfile;
				profile.propertyProfileFieldSpecified = true;
			}

			return profile;
		}
	}
}
