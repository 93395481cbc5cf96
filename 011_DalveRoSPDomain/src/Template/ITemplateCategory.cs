/*
 * Declares a named, observable group of template items that can be added or removed singly or in
 * bulk, looked up, renamed and saved as one XElement.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace DalveRo.SP.Domain.Template
{
    public interface ITemplateCategory
    {
        /// <summary>
        /// Name has a public setter as well as Rename, and only Rename returns a bool.
        /// </summary>
        string Name { get; set; }

        ObservableCollection<ITemplateItem> Items { get; }

        void AddTemplate(ITemplateItem template);

        void AddTemplates(IEnumerable<ITemplateItem> templates);

        void RemoveTemplate(ITemplateItem template);

        void RemoveTemplates(IEnumerable<ITemplateItem> templates);

        ITemplateItem FindTemplate(ITemplateItem template);

        bool HasTemplate(ITemplateItem template);

        bool Rename(string newName);

        XElement Save();
    }
}
