/*
 * Chooses the hierarchical ContainerTemplate for ObjectItem instances whose IsContainer is true,
 * and NodeTemplate for anything else, including null or non-ObjectItem items.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.DS.Select
{
	sealed class ObjectItemDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate NodeTemplate { get; set; }

		public HierarchicalDataTemplate ContainerTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			ObjectItem typed = item as ObjectItem;

			if (typed == null || !typed.IsContainer)
				return NodeTemplate;

			return ContainerTemplate;
		}
	}
}
