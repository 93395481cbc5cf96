/*
 * List view contract: fixed and enumerable fields, menu visibility, a per-item default action, and
 * selection of several items at once.
 */
using System.Collections;
using System.Collections.Generic;
using DalveRo.DS.Common.Models;

namespace DalveRo.DS.Resman.Docbase {
	internal interface IObjectListView {
		IList<Field> FixedFields { get; }
		IEnumerable<Field> Fields { get; }
		bool MenuVisible { get; }
		void DefaultAction(object item);
		void Select(IList selectedItems);
	}
}
