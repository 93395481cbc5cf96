/*
 * Plain settings bag for object views. By default both tree and list show every item mode, the
 * list allows multiple selection, and the boolean flags start false.
 */
namespace DalveRo.SPO.View.Docbase
{
	using Domain.Fields;

	public sealed class ObjectViewSetting
	{
		public ObjectViewFeature  Feature { get; set; }
		public ObjectViewItemMode TreeItemMode { get; set; } = ObjectViewItemMode.All;
		public ObjectViewItemMode ListItemMode { get; set; } = ObjectViewItemMode.All;
		public ObjectViewSelectMode ListSelectMode { get; set; } = ObjectViewSelectMode.Multiple;
		public ObjectViewSyncMode SyncMode { get; set; }
		public bool     ReadOnly { get; set; }
		public bool     NameOnly { get; set; }
		public bool     TreeOnly { get; set; }
		public FieldDepot Fields { get; set; }
	}
}
