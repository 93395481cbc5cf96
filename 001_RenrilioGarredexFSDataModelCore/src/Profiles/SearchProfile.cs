/*
 * Carries a single flag saying whether a search call is asynchronous, as an XML-serializable
 * profile. Clone copies that flag into a new instance.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{	
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class SearchProfile : Profile
	{
		private Boolean isAsyncCallField;

		[XmlAttribute("isAsyncCall")]
		public Boolean IsAsyncCall
		{
			set { isAsyncCallField = value; }
			get { return isAsyncCallField; }
		}

		public SearchProfile()
			: base()
		{
		}

		public override Profile Clone()
		{
			SearchProfile profile = new SearchProfile();
			profile.IsAsyncCall = IsAsyncCall;

			return profile;
		}
	}
}
