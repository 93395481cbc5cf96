using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.App.View
{
    /// <summary>
    /// Shows a page model through its view, named by TypeMapper's rule (UploadPageModel gives
    /// UploadPage), looked up in the model's own namespace and assembly. A model without such a view
    /// falls back to the implicit templates (MDialog's output and prompt pages).
    /// </summary>
    public sealed class PageTemplateSelector : DataTemplateSelector
    {
        private readonly Dictionary<Type, DataTemplate> fTemplates = new Dictionary<Type, DataTemplate>();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var model = item?.GetType();
            if (model == null) { return null; }

            if (!fTemplates.TryGetValue(model, out var template))
            {
                var view = model.Assembly.GetType(model.Namespace + "." + model.Name.RemoveSuffix("Model"));
                template = view != null && typeof(FrameworkElement).IsAssignableFrom(view)
                    ? new DataTemplate(model) { VisualTree = new FrameworkElementFactory(view) }
                    : null;
                fTemplates[model] = template;
            }
            return template;
        }
    }
}
