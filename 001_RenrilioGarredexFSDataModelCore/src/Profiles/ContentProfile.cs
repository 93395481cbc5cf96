/*
 * Holds content-selection settings as XML attributes. The six-argument constructor fills every
 * setting but RenditionOption. Clone reuses that constructor and then copies RenditionOption in an
 * initializer, so the copy carries all seven settings.
 */
using System;
using System.Xml.Serialization;

namespace Renrilio.Garredex.FS.DataModel.Core.Profiles
{
	/// <summary>
	/// Which contents (format, page, page modifier, renditions) an operation returns.
	/// </summary>
	[XmlTypeAttribute(Namespace="http://profiles.core.datamodel.fs.garredex.renrilio.com/")]
	public class ContentProfile : Profile
	{
		[XmlAttribute("formatFilter")]
		public FormatFilter FormatFilter { get; set; }

		[XmlAttribute("format")]
		public String Format { get; set; }

		[XmlAttribute("pageFilter")]
		public PageFilter PageFilter { get; set; }

		[XmlAttribute("pageNumber")]
		public Int32 PageNumber { get; set; }

		[XmlAttribute("pageModifierFilter")]
		public PageModifierFilter PageModifierFilter { get; set; }

		[XmlAttribute("pageModifier")]
		public String PageModifier { get; set; }

		[XmlAttribute("renditionOption")]
		public RenditionOption RenditionOption { get; set; }

		public ContentProfile()
			: base()
		{
		}

		/// <summary>
		/// Leaves RenditionOption at its default value; like the empty constructor, it runs the
		/// base constructor before its body.
		/// </summary>
		public ContentProfile(FormatFilter formatFilter, String format, PageFilter pageFilter, Int32 pageNumber,
			PageModifierFilter pageModifierFilter, String pageModifier)
		{
			FormatFilter = formatFilter;
			Format = format;
			PageFilter = pageFilter;
			PageNumber = pageNumber;
			PageModifierFilter = pageModifierFilter;
			PageModifier = pageModifier;
		}

		public override Profile Clone()
		{
			// The initializer runs after the constructor, so RenditionOption is set last; without
			// it, the copy's option would fall back to its default.
			return new ContentProfile(FormatFilter, Format, PageFilter, PageNumber, PageModifierFilter, PageModifier)
			{
				RenditionOption = RenditionOption
			};
		}
	}
}
