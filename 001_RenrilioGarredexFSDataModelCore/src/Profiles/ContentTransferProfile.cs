/*
 * Holds a transfer mode, a destination directory and activity details. Clone copies the two
 * attribute values and clones the ActivityInfo element when one is present.
 */
using System;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Content;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	/// <summary>
	/// How content moves between client and server, and where received files are written.
	/// </summary>
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class ContentTransferProfile : Profile
	{
		[XmlAttribute("transferMode")]
		public ContentTransferMode TransferMode { get; set; }

		[XmlAttribute("destinationDirectory")]
		public String DestinationDirectory { get; set; }

		[XmlElement("ActivityInfo")]
		public ActivityInfo ActivityInfo { get; set; }

		public ContentTransferProfile()
			: base()
		{
		}

		public override Profile Clone()
		{
			// The null-conditional call leaves a missing ActivityInfo as null in the copy instead
			// of throwing.
			return new ContentTransferProfile
			{
				TransferMode = TransferMode,
				DestinationDirectory = DestinationDirectory,
				ActivityInfo = ActivityInfo?.Clone()
			};
		}
	}
}
