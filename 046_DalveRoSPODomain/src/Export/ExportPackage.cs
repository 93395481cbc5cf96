/*
 * Lists the CMS objects to export from a container as items that each carry the target folder
 * path. When built from objects, setting FolderPath rebuilds every item with the new path. When
 * built from ready items, Objects stays null and the items are kept as given.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;
using System.Linq;

namespace DalveRo.SPO.Domain.Export
{
	public sealed class ExportPackage
	{
		public ExportPackage(IEnumerable<ICmsObject> cmsObjs, ICmsObject container)
		{
			Objects = cmsObjs;
			Container = container;

			// Items are built here and built again whenever FolderPath is set.
			Items = Objects.Select(obj => new ExportPackageItem(obj, FolderPath)).ToArray();
		}

		/// <summary>
		/// Objects and Container stay null here, so setting FolderPath later leaves Items
		/// unchanged.
		/// </summary>
		public ExportPackage(IEnumerable<ExportPackageItem> items)
		{
			Items = items;
		}

		public IEnumerable<ICmsObject> Objects { get; }

		public ICmsObject Container { get; }

		public IEnumerable<ExportPackageItem> Items { get; private set; }

		private string folderPath;

		public string FolderPath
		{
			get { return folderPath; }
			set
			{
				folderPath = value;
				// Only the object-based constructor sets Objects; ToArray builds the items once,
				// so they are not rebuilt on each enumeration.
				if (Objects != null)
					Items = Objects.Select(obj => new ExportPackageItem(obj, folderPath)).ToArray();
			}
		}

		public bool Overwritable { get; set; }

		public bool IsCancelled { get; set; }

		/// <summary>
		/// True for an empty Items sequence, because All finds nothing to reject.
		/// </summary>
		public bool AllFiles => Items.All(item => item.IsFile);
	}
}
