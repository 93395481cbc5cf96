/*
 * Visitor contract for ObjectItem; Visit returns true, false or null.
 */
namespace DalveRo.DS.Resman.Docbase {
	internal interface IObjectItemVisitor {
		bool? Visit(ObjectItem item);
	}
}
