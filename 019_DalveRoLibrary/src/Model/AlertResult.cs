namespace DalveRo.Library.Model
{
	/// <summary>
	/// Answer chosen in an alert: yes, no or cancel.
	/// </summary>
	public enum AlertResult
	{
		Yes,
		No,
		Cancel,

		// Name the control panel tests a confirmed answer by.
		Ok = Yes
	}
}
