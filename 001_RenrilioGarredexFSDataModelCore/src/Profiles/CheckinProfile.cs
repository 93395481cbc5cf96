/*
 * Holds the check-in flags as XML attributes. Clone copies all three flags into a new
 * CheckinProfile; the abstract base declares no state of its own to copy.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class CheckinProfile : Profile
	{
		[XmlAttribute("deleteLocalFileHint")]
		public Boolean DeleteLocalFileHint { get; set; }

		[XmlAttribute("isCheckinOnlyVDMRoot")]
		public Boolean IsCheckinOnlyVDMRoot { get; set; }

		/// <summary>
		/// The new version gets the CURRENT label.
		/// </summary>
		[XmlAttribute("makeCurrent")]
		public Boolean MakeCurrent { get; set; }

		public CheckinProfile()
			: base()
		{
		}

		/// <summary>
		/// Builds a new instance rather than returning this, so edits to the copy leave the
		/// original unchanged.
		/// </summary>
		public override Profile Clone()
		{
			return new CheckinProfile
			{
				DeleteLocalFileHint = DeleteLocalFileHint,
				IsCheckinOnlyVDMRoot = IsCheckinOnlyVDMRoot,
				MakeCurrent = MakeCurrent
			};
		}
	}
}
