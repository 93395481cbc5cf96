/*
 * Declares the public root of the template model: an observable set of categories with lookup by
 * name, adding, removing and renaming, adding templates from URL strings, and template lookup.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DalveRo.SP.Domain.Template
{
    public interface ITemplateDomain
    {
        ObservableCollection<ITemplateCategory> Items { get; }

        bool HasCategories { get; }

        ITemplateCategory FirstCategory { get; }

        ITemplateCategory AddCategory(string name);

        ITemplateCategory FindCategory(string name);

        bool HasCategory(string name);

        void RemoveCategories(IEnumerable<ITemplateCategory> categories);

        bool RenameCategory(ITemplateCategory category, string newName);

        void AddTemplates(ITemplateCategory category, IEnumerable<string> urls);

        ITemplateItem FindTemplate(ITemplateItem template);

        bool HasTemplate(ITemplateItem template);

        /// <summary>
        /// Load and Save take no arguments and return nothing, so where the data is kept is not
        /// chosen through this interface.
        /// </summary>
        void Load();

        void Save();
    }
}
