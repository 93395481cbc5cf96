/*
 * Two object tree modes; ContainerOnly, value zero, is the enum's default.
 */
namespace DalveRo.DS.Resman.Docbase {
	internal enum ObjectTreeMode {
		ContainerOnly,
		AllItems
	}
}
