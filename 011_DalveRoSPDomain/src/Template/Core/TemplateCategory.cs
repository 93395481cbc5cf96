/*
 * A named, observable list of template items with no duplicates, where sameness is decided by the
 * item's Match (TemplateItem compares server-relative URLs). Adding skips items already present.
 * Removing looks up the stored equal item and removes that one. Load builds a category from a
 * Category element, keeping only valid Item children. Save writes the same shape back, so its
 * output can be read again by Load.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using DalveRo.Library.Extension;

namespace DalveRo.SP.Domain.Template.Core {
    internal sealed class TemplateCategory : ITemplateCategory {

        public TemplateCategory(string name) {
            Name = name;
            Items = new ObservableCollection<ITemplateItem>();
        }

        #region ITemplateCategory Members

        public string Name { get; set; }

        public ObservableCollection<ITemplateItem> Items { get; private set; }

        public void AddTemplate(ITemplateItem template) {
            if (!HasTemplate(template)) { Items.Add(template); }
        }

        public void AddTemplates(IEnumerable<ITemplateItem> templates) {
            var aTemplates = templates.Where(t => !HasTemplate(t));
            Items.AddRange(aTemplates);
        }

        public void RemoveTemplate(ITemplateItem template) {
            var item = FindTemplate(template);
            // When nothing matches, item is null and Remove finds no such entry, so the call
            // changes nothing.
            Items.Remove(item);
        }

        public void RemoveTemplates(IEnumerable<ITemplateItem> templates) {
            // Materializing first means a lazy sequence is enumerated only once, and a query over
            // Items itself is not enumerated while Items is being changed.
            var templateArray = templates as ITemplateItem[] ?? templates.ToArray();
            templateArray.ForEach(RemoveTemplate);
        }

        public ITemplateItem FindTemplate(ITemplateItem template) {
            return Items.FirstOrDefault(t => t.Match(template));
        }

        public bool HasTemplate(ITemplateItem template) {
            return FindTemplate(template) != null;
        }

        public bool Rename(string name) {
            // Null, empty or unchanged names leave the category as is; Rename("A") on category "A"
            // returns false.
            bool isModified = !string.IsNullOrEmpty(name) && Name != name;
            if (isModified) {
                Name = name;
            }
            return isModified;
        }

        public static ITemplateCategory Load(XElement elem) {
            // Any element not named Category yields null, which TemplateDomain's loader filters
            // out.
            if (elem.Name == "Category") {
                var name = elem.AttrString("Name");
                var category = new TemplateCategory(name);
                var templates = from xElem in elem.Elements("Item")
                                select TemplateItem.Load(xElem)
                                    into template where template != null && template.IsValid
                                    select template;
                category.AddTemplates(templates);
                return category;
            }
            return null;
        }

        public XElement Save() {
            var elem = new XElement("Category", new XAttribute("Name", Name));
            Items.ForEach(item => elem.Add(item.Save()));
            return elem;
        }

        #endregion
    }
}
