/*
 * Holds whether retrieval follows the assembly and which binding to use, as an XML-serializable
 * profile.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{	
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class VdmRetrieveProfile : Profile
	{
		private Boolean shouldFollowAssemblyField;
		private String bindingField;

		[XmlAttribute("shouldFollowAssembly")]
		public Boolean IsShouldFollowAssembly
		{
			set { shouldFollowAssemblyField = value; }
			get { return shouldFollowAssemblyField; }
		}

		[XmlAttribute("binding")]
		public String Binding
		{
			set { bindingField = value; }
			get { return bindingField; }
		}

		public VdmRetrieveProfile()
			: base()
		{
		}
		public VdmRetrieveProfile(Boolean shouldFollowAssembly, String binding)
		{
			IsShouldFollowAssembly = shouldFollowAssembly;
			Binding = binding;
		}

		public override Profile Clone()
		{
			// Rebuilds the profile through the two-argument constructor: the boolean is copied and
			// the binding string is shared.
			VdmRetrieveProfile profile = new VdmRetrieveProfile(IsShouldFollowAssembly, Binding);

			return profile;
		}
	}
}
