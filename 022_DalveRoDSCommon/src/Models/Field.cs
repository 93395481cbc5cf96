using System;
using System.Windows.Data;

using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.DS.Common.Models
{
	#region Field
	/// <summary>
	/// Describes one list column: its header, binding, sorting and layout flags.
	/// </summary>
	public sealed class Field
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Field"/> class.
		/// </summary>
		public Field()
		{
			// New columns default to text and can be moved and resized but not edited or sorted.
			Type         = FieldType.Text;
			Movable = Resizable = true;
		}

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
		/// Gets or sets the type.
		/// </summary>
		/// <value>
		/// The type.
		/// </value>
		public FieldType Type { get; set; }

		/// <summary>
		/// Gets or sets the binding path.
		/// </summary>
		/// <value>
		/// The binding path.
		/// </value>
		public string BindingPath { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [bind once].
		/// </summary>
		/// <value>
		/// <c>true</c> if [bind once]; otherwise, <c>false</c>.
		/// </value>
		public bool BindOnce { get; set; }

		/// <summary>
		/// Gets or sets the sort path.
		/// </summary>
		/// <value>
		/// The sort path.
		/// </value>
		public string SortPath { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="Field"/> is editable.
		/// </summary>
		/// <value>
		///   <c>true</c> if editable; otherwise, <c>false</c>.
		/// </value>
		public bool Editable { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Field"/> is movable.
		/// </summary>
		/// <value>
		///   <c>true</c> if movable; otherwise, <c>false</c>.
		/// </value>
		public bool Movable { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Field"/> is resizable.
		/// </summary>
		/// <value>
		///   <c>true</c> if resizable; otherwise, <c>false</c>.
		/// </value>
		public bool Resizable { get; set; }

		/// <summary>
		/// Gets the binding.
		/// </summary>
		/// <value>
		/// The binding.
		/// </value>
		public Binding Binding
		{
			get
			{
				// No binding path means no binding; BindOnce chooses a one-time binding that
				// ignores later value changes, otherwise one-way.
				return BindingPath.HasValue() ? (
					BindOnce ? BindingPath.ToOneTimeBinding()
						: BindingPath.ToOneWayBinding()) : null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Field"/> is sortable.
		/// </summary>
		/// <value>
		///   <c>true</c> if sortable; otherwise, <c>false</c>.
		/// </value>
		public bool Sortable
		{
			get
			{
				// A column can be sorted only when it names a sort path.
				return SortPath.HasValue();
			}
		}
	}
	#endregion
}
