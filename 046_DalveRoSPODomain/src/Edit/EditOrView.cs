/*
 * Message whose nullable IsEditable keeps null apart from false.
 */
namespace DalveRo.SPO.Domain.Edit
{
	public sealed class EditOrView : Message
	{
		public EditOrView(string src) : base(src)
		{
		}

		public bool? IsEditable { get; set; }
	}
}
