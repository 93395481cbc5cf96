using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;
using System.Linq;

namespace DalveRo.SPO.Domain.Export
{
	/// <summary>
	/// The set of objects to export, each wrapped as an item.
	/// </summary>
	public sealed class ExportPackage
	{
		public ExportPackage(IEnumerable<ICmsObject> cmsObjs, ICmsObject container)
		{
			Objects = cmsObjs;
			Container = container;

			// Items are built once, here, using the FolderPath value at this moment.
			Items = Objects.Select(obj => new ExportPackageItem(obj, FolderPath)).ToArray();
		}

		/// <summary>
		/// Objects and Container are left null when a package is built from ready-made items.
		/// </summary>
		public ExportPackage(IEnumerable<ExportPackageItem> items)
		{
			Items = items;
		}

		public IEnumerable<ICmsObject> Objects { get; }

		public ICmsObject Container { get; }

		public IEnumerable<ExportPackageItem> Items { get; }

		public string FolderPath { get; set; }

		public bool Overwritable { get; set; }

		public bool IsCancelled { get; set; }

		/// <summary>
		/// This is true only when every item is a document. It is also true for an empty package.
		/// </summary>
		public bool AllFiles => Items.All(item => item.IsFile);
	}
}
