/*
 * Two-value filter, SPECIFIED or ANY, serialized to XML under the same namespace as
 * RenditionOption.
 */
namespace Renrilio.Garredex.FS.DataModel.Shared.Profiles
{
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;
	
	
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public enum RenditionTypeFilter {
		
		SPECIFIED,
		
		ANY,
	}
}
