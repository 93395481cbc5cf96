using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class CheckoutProfile : Profile
	{
		/// <summary>
		/// For a virtual document, lock only the root and leave its children unlocked.
		/// </summary>
		[XmlAttribute("checkoutOnlyVDMRoot")]
		public Boolean CheckoutOnlyVDMRoot { get; set; }

		public CheckoutProfile()
			: base()
		{
		}

		public override Profile Clone()
		{
			return new CheckoutProfile { CheckoutOnlyVDMRoot = CheckoutOnlyVDMRoot };
		}
	}
}
