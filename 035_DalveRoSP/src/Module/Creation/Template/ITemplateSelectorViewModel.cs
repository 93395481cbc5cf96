/*
 * Declares what a template picker view model exposes on top of ICreationViewModel: an untyped
 * category list with a flag for whether one exists, the current category and template, the chosen
 * template's URL, and three commands over recent templates.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.SP.Module.Creation.Base;

namespace DalveRo.SP.Module.Creation.Template
{
    internal interface ITemplateSelectorViewModel : ICreationViewModel
    {
        IEnumerable<object> CategoryList { get; }
        bool HasCategoryList { get; }
        object SelectedCategory { get; set; }
        /// <summary>
        /// Typed as object, unlike the ITemplateItem that ICreationUserData keeps as its selected
        /// template, so a value moving between the two needs a cast.
        /// </summary>
        object SelectedTemplate { get; set; }
        string SelectedTemplateUrl { get; }
        ICommand TogglePinnedRecentTemplateCommand { get; }
        ICommand DeleteRecentTemplateCommand { get; }
        ICommand DeleteAllRecentTemplatesCommand { get; }
    }
}
