/*
 * Holds six copy flags as Boolean XML attributes, and Clone duplicates them all with one
 * MemberwiseClone.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class CopyProfile : Profile
	{
		[XmlAttribute("copyChildrenAsReferences")]
		public Boolean CopyChildrenAsReferences { get; set; }

		[XmlAttribute("isCopyOnlyVDMRoot")]
		public Boolean IsCopyOnlyVDMRoot { get; set; }

		/// <summary>
		/// A copied folder takes its subfolders and documents along.
		/// </summary>
		[XmlAttribute("isDeepCopyFolders")]
		public Boolean IsDeepCopyFolders { get; set; }

		[XmlAttribute("isNonCurrentObjectAllowed")]
		public Boolean IsNonCurrentObjectAllowed { get; set; }

		[XmlAttribute("leaveAssemblies")]
		public Boolean LeaveAssemblies { get; set; }

		[XmlAttribute("leaveRelationships")]
		public Boolean LeaveRelationships { get; set; }

		public CopyProfile()
			: base()
		{
		}

		public override Profile Clone()
		{
			// MemberwiseClone keeps the runtime type and copies every field, which here are only
			// Boolean backing fields, so later edits to either profile do not reach the other. The
			// cast is needed because MemberwiseClone returns object.
			return (Profile)MemberwiseClone();
		}
	}
}
