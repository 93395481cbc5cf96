/*
 * Six option values, written to and read from XML as their member names.
 */
namespace Renrilio.Garredex.FS.DataModel.Shared.Profiles
{
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Xml.Serialization;
	
	
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public enum RenditionOption {
		
		CLIENT,
		
		SERVER,
		
		PRIMARY,
		
		/// <summary>
		/// Combined choices are distinct values, not flags.
		/// </summary>
		CLIENT_AND_SERVER,
		
		PRIMARY_AND_CLIENT,
		
		PRIMARY_AND_SERVER,
	}
}
