using System.Collections.Generic;

using DalveRo.Kit.Models;

namespace DalveRo.DS.Common.Events
{
	#region PropertiesReady
	/// <summary>
	/// Property name and value pairs in the order they were added; duplicates are kept.
	/// </summary>
	public sealed class PropertiesReady
	{
		#region Fields
		private List<NamedValue> fItems = new List<NamedValue>();
		#endregion

		#region Properties
		/// <summary>
		/// Gets the items.
		/// </summary>
		/// <value>
		/// The items.
		/// </value>
		public IEnumerable<NamedValue> Items
		{
			get
			{
				return fItems;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Adds the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public void Add(string name, string value)
		{
			fItems.Add(new NamedValue(name, value));
		}

		#endregion
	}
	#endregion
}
