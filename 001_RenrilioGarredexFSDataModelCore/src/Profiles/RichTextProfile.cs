/*
 * Holds URL templates for images and anchors, plus a flag saying whether content is transferred,
 * as an XML-serializable profile. Clone copies all three settings.
 */
using System;
using System.Xml.Serialization;
using System.ServiceModel;


namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{	
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class RichTextProfile : Profile
	{
		private String imageUrlTemplateField;
		private String anchorUrlTemplateField;
		/// <summary>
		/// Initialized to true, so both constructors produce a profile that transfers content
		/// unless it is switched off.
		/// </summary>
		private Boolean transferContentField = true;

		[XmlElement("ImageUrlTemplate")]
		public String ImageUrlTemplate
		{
			set { imageUrlTemplateField = value; }
			get { return imageUrlTemplateField; }
		}

		[XmlElement("AnchorUrlTemplate")]
		public String AnchorUrlTemplate
		{
			set { anchorUrlTemplateField = value; }
			get { return anchorUrlTemplateField; }
		}

		[XmlAttribute("transferContent")]
		public Boolean IsTransferContent
		{
			set { transferContentField = value; }
			get { return transferContentField; }
		}

		public RichTextProfile()
			: this(null, null)
		{
		}
		/// <summary>
		/// Parameters come in the order anchor, then image, the reverse of the assignments below,
		/// so swapped arguments silently swap the templates.
		/// </summary>
		public RichTextProfile(String anchorUrlTemplate, String imageUrlTemplate)
		{
			ImageUrlTemplate = imageUrlTemplate;
			AnchorUrlTemplate = anchorUrlTemplate;
		}


		public override Profile Clone()
		{
			RichTextProfile profile = new RichTextProfile();
			profile.AnchorUrlTemplate = AnchorUrlTemplate;
			profile.ImageUrlTemplate = ImageUrlTemplate;
			profile.IsTransferContent = IsTransferContent;

			return profile;
		}
	}
}
