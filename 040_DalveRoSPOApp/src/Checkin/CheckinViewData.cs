/*
 * Holds the values for a check-in dialog, with version choices, a Cancel callback and a Multiple
 * flag. It has no behaviour of its own.
 */
namespace DalveRo.SPO.App.Checkin
{
	using Kit.Cms;
	using Domain;

	public sealed class CheckinViewData
	{
		public Message Source { get; set; }
		public string Title { get; set; }
		public CmsVersionScheme VersionScheme { get; set; }
		public CmsVersionMode VersionMode { get; set; }
		public CmsVersion Version { get; set; }
		public System.Action Cancel { get; set; }
		public bool Multiple { get; set; }
	}
}
