/*
 * Template page: an observable list of template categories with a selected category and a
 * write-only new category name. An embedded browser shown behind a flag is used for choosing
 * templates. Commands handle category and template selection changes, add, delete, select or
 * cancel selecting templates, reload, save and go home.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.SP.Display.Browser;
using DalveRo.SP.Domain.Template;
using DalveRo.SP.Module.ControlPanel.Base;

namespace DalveRo.SP.Module.ControlPanel.Template {

  internal interface IConfigTemplateViewModel : IConfigViewModel {
    ObservableCollection<ITemplateCategory> CategoryList { get; }

    bool HasCategoryList { get; }

    ITemplateCategory SelectedCategory { get; set; }

    string NewCategoryName { set; }

    bool IsBrowserDisplayed { get; }

    IBrowserViewModel Browser { get; }

    ICommand CategorySelectionChangedCommand { get; }

    ICommand TemplateSelectionChangedCommand { get; }

    ICommand DeleteCategoryCommand { get; }

    ICommand DeleteTemplateCommand { get; }

    ICommand AddCommand { get; }

    ICommand SelectTemplatesCommand { get; }

    ICommand CancelSelectTemplatesCommand { get; }

    ICommand ReloadCommand { get; }

    ICommand SaveCommand { get; }

    ICommand GoHomeCommand { get; }
  }

}
