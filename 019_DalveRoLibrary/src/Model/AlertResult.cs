namespace DalveRo.Library.Model
{
	/// <summary>
	/// Answer chosen in an alert: yes, no or cancel.
	/// </summary>
	public enum AlertResult
	{
		Yes,
		No,
		Cancel
	}
}
