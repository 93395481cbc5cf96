using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class CreateProfile : Profile
	{
		/// <summary>
		/// A created document is left checked out to the caller.
		/// </summary>
		[XmlAttribute("documentCheckout")]
		public Boolean DocumentCheckout { get; set; }

		/// <summary>
		/// Version labels the created document gets besides the implicit ones.
		/// </summary>
		[XmlElement("DocumentLabels")]
		public List<String> DocumentLabels { get; set; }

		public CreateProfile()
			: base()
		{
		}

		public override Profile Clone()
		{
			return new CreateProfile
			{
				DocumentCheckout = DocumentCheckout,
				DocumentLabels = DocumentLabels == null ? null : new List<String>(DocumentLabels)
			};
		}
	}
}
