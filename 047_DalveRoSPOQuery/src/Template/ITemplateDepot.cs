namespace DalveRo.SPO.Query.Template
{
	/// <summary>
	/// The template store; it answers the template messages on the bus, so callers only resolve it.
	/// </summary>
	internal interface ITemplateDepot
	{
	}
}
