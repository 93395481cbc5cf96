using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	/// <summary>
	/// Carries no settings of its own; its presence selects the defaults of its operation.
	/// </summary>
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class ClusteringProfile : Profile
	{
		public ClusteringProfile()
			: base()
		{
		}

		public override Profile Clone()
		{
			return new ClusteringProfile();
		}
	}
}
