/*
 * Holds permission options as an XML-serializable profile, pairing each of the two enum settings
 * with a flag that records whether it has been assigned. Assigning an enum through its property
 * raises its flag, so both constructors leave both flags set. Clone copies a value only when the
 * source's flag is set.
 */
using System;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{	
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class PermissionProfile : Profile
	{
		private PermissionTypeFilter permissionTypeFilterField;
		private Boolean permissionTypeFilterFieldSpecified;
		private PermissionType permissionTypeField;
		private Boolean permissionTypeFieldSpecified;
		private Boolean isUseCompoundPermissionsField;

		[XmlAttribute("permissionTypeFilter")]
		public PermissionTypeFilter PermissionTypeFilter
		{
			set
			{
				// The flag is raised on every assignment, so a setting meant to count as
				// unassigned must have its flag cleared afterwards.
				permissionTypeFilterSpecified = true;
				permissionTypeFilterField = value;
			}
			get { return permissionTypeFilterField; }
		}

		/// <summary>
		/// XmlIgnore keeps the flag itself out of the XML, and clearing the flag leaves the stored
		/// value as it was.
		/// </summary>
		[XmlIgnore()]
		public Boolean permissionTypeFilterSpecified
		{
			set { permissionTypeFilterFieldSpecified = value; }
			get { return permissionTypeFilterFieldSpecified; }
		}

		[XmlAttribute("permissionType")]
		public PermissionType PermissionType
		{
			set
			{
				permissionTypeSpecified = true;
				permissionTypeField = value;
			}
			get { return permissionTypeField; }
		}

		[XmlIgnore()]
		public Boolean permissionTypeSpecified
		{
			set { permissionTypeFieldSpecified = value; }
			get { return permissionTypeFieldSpecified; }
		}

		[XmlAttribute("isUseCompoundPermissions")]
		public Boolean IsUseCompoundPermissions
		{
			set { isUseCompoundPermissionsField = value; }
			get { return isUseCompoundPermissionsField; }
		}

		public PermissionProfile()
			: this(PermissionTypeFilter.NONE, PermissionType.BASIC, false)
		{
		}

		public PermissionProfile(
			PermissionTypeFilter permissionTypeFilter,
			PermissionType permissionType,
			Boolean useCompoundPermissions)
		{
			this.PermissionTypeFilter = permissionTypeFilter;
			this.PermissionType = permissionType;
			IsUseCompoundPermissions = useCompoundPermissions;
		}

		public override Profile Clone()
		{
			PermissionProfile profile = new PermissionProfile();

			profile.IsUseCompoundPermissions = IsUseCompoundPermissions;

			// The clone's constructor has already raised both flags, so each unassigned setting is
			// cleared explicitly. Its value is not copied, and the clone keeps the constructor
			// default, here BASIC.
			if (permissionTypeSpecified)
			{
				profile.PermissionType = PermissionType;
				profile.permissionTypeSpecified = true;
			}
			else
				profile.permissionTypeSpecified = false;

			if (permissionTypeFilterSpecified)
			{
				profile.PermissionTypeFilter = this.PermissionTypeFilter;
				profile.permissionTypeFilterSpecified = true;
			}
			else
				profile.permissionTypeFilterSpecified = false;

			return profile;
		}
	}
}
