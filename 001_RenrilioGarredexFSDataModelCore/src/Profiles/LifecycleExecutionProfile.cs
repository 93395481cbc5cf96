using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	/// <summary>
	/// Carries no settings of its own; its presence selects the defaults of its operation.
	/// </summary>
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class LifecycleExecutionProfile : Profile
	{
		public LifecycleExecutionProfile()
			: base()
		{
		}

		public override Profile Clone()
		{
			return new LifecycleExecutionProfile();
		}
	}
}
