/*
 * Tree view contract: one-pane flag, per-item default action and drag source.
 */
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Docbase {
	internal interface IObjectTreeView {
		bool IsOnePane { get; }
		void DefaultAction(object item);
		IDragSource DragSource { get; }
	}
}
