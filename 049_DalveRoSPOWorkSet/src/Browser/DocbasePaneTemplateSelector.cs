using System.Windows;
using System.Windows.Controls;
using DalveRo.SPO.View.Docbase;

namespace DalveRo.SPO.WorkSet.Browser {
	
	/// <summary>
	/// Defines a data template selector that chooses from the templates for model views hosted in the Docbase panel.
	/// </summary>
	internal sealed class DocbasePaneTemplateSelector: DataTemplateSelector {


		public DataTemplate StartViewTemplate { get; set; }

		public DataTemplate DocbaseViewTemplate { get; set; }


		public override DataTemplate SelectTemplate(object item, DependencyObject container) {

			// Checked before the docbase type, so a start view always gets the start template.
			if(item is StartViewModel)
				return StartViewTemplate;

			if(item is IDocbaseViewModel)
				return DocbaseViewTemplate;

			// Any other item, including null, falls through to the base selector, which picks no
			// template here.
			return base.SelectTemplate(item, container);
		}
	}
}
