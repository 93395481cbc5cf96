using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class MoveProfile : Profile
	{
		/// <summary>
		/// A version other than the current one may be moved.
		/// </summary>
		[XmlAttribute("isNonCurrentObjectAllowed")]
		public Boolean IsNonCurrentObjectAllowed { get; set; }

		public MoveProfile()
			: base()
		{
		}

		public override Profile Clone()
		{
			return new MoveProfile { IsNonCurrentObjectAllowed = IsNonCurrentObjectAllowed };
		}
	}
}
