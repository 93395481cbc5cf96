using System.Collections.Generic;

namespace DalveRo.DS.Common.Models
{
	#region Group
	/// <summary>
	/// A named, displayable set of list columns.
	/// </summary>
	public sealed class Group
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the display.
		/// </summary>
		/// <value>
		/// The display.
		/// </value>
		public string Display { get; set; }

		/// <summary>
		/// Gets or sets the fields.
		/// </summary>
		/// <value>
		/// The fields.
		/// </value>
		public IEnumerable<Field> Fields { get; set; }
	}
	#endregion
}
