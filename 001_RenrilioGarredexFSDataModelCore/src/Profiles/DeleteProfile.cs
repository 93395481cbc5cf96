/*
 * Holds a version strategy and four delete flags as XML attributes, and Clone copies them all with
 * one MemberwiseClone.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class DeleteProfile : Profile
	{
		[XmlAttribute("versionStrategy")]
		public DeleteVersionStrategy VersionStrategy { get; set; }

		/// <summary>
		/// A virtual document is deleted with its children.
		/// </summary>
		[XmlAttribute("isDeleteVdm")]
		public Boolean IsDeleteVdm { get; set; }

		[XmlAttribute("isDeepDeleteFolders")]
		public Boolean IsDeepDeleteFolders { get; set; }

		[XmlAttribute("isDeepDeleteChildrenInFolders")]
		public Boolean IsDeepDeleteChildrenInFolders { get; set; }

		[XmlAttribute("isDeepDeleteVdmInFolders")]
		public Boolean IsDeepDeleteVdmInFolders { get; set; }

		public DeleteProfile()
			: base()
		{
		}

		public override Profile Clone()
		{
			// The result has the runtime type of this instance, so a subclass is cloned as itself,
			// and each field value is copied as is. The cast is needed because MemberwiseClone
			// returns object.
			return (Profile)MemberwiseClone();
		}
	}
}
