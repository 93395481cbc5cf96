using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	/// <summary>
	/// Base of every profile an OperationOptions or a service context carries. The includes let a
	/// list declared as Profile write and read each concrete profile.
	/// </summary>
	[XmlInclude(typeof(PropertyProfile))]
	[XmlInclude(typeof(RelationshipProfile))]
	[XmlInclude(typeof(PermissionProfile))]
	[XmlInclude(typeof(SchemaProfile))]
	[XmlInclude(typeof(SearchProfile))]
	[XmlInclude(typeof(RichTextProfile))]
	[XmlInclude(typeof(VdmRetrieveProfile))]
	[XmlInclude(typeof(VdmUpdateProfile))]
	[XmlInclude(typeof(ContentProfile))]
	[XmlInclude(typeof(ContentTransferProfile))]
	[XmlInclude(typeof(CheckoutProfile))]
	[XmlInclude(typeof(CheckinProfile))]
	[XmlInclude(typeof(CopyProfile))]
	[XmlInclude(typeof(CreateProfile))]
	[XmlInclude(typeof(DeleteProfile))]
	[XmlInclude(typeof(MoveProfile))]
	[XmlInclude(typeof(LifecycleExecutionProfile))]
	[XmlInclude(typeof(ClusteringProfile))]
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public abstract class Profile
	{
		/// <summary>
		/// Each profile returns a new instance of its own type with its settings copied.
		/// </summary>
		public abstract Profile Clone();
	}
}
