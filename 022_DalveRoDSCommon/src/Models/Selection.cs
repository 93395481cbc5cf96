using System.Linq;
using System.Collections.Generic;

using DalveRo.Kit.Extensions;

using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Models
{
	#region Selection
	/// <summary>
	/// The current selection plus the container it was made in.
	/// </summary>
	public sealed class Selection
	{
		#region Fields
		private ICmsObject                     fContainer;
		private IEnumerable<ICmsObject>        fObjects;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Selection"/> class.
		/// </summary>
		/// <param name="objs">The objs.</param>
		/// <param name="container">The container.</param>
		public Selection(IEnumerable<ICmsObject> objs, ICmsObject container = null)
		{
			fObjects   = objs;
			fContainer = container;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the object identifier.
		/// </summary>
		/// <value>
		/// The object identifier.
		/// </value>
		public string ObjectId
		{
			get
			{
				var obj = fObjects.FirstOrDefault();
				// Null when nothing is selected or the first object has no id.
				return obj?.Id?.ObjectId;
			}
		}

		/// <summary>
		/// Gets the container.
		/// </summary>
		/// <value>
		/// The container.
		/// </value>
		public ICmsObject Container
		{
			get
			{
				var obj = fObjects.FirstOrDefault();
				// A selected folder counts as the container itself; otherwise the container given
				// at construction is used, which may be null.
				return obj != null && obj.IsFolder ? obj : fContainer;
			}
		}
		#endregion
	}
	#endregion
}
