/*
 * Contract the template configuration view binds to: the category collection and its selection, a
 * write-only NewCategoryName that adds or selects a category, the folder browser and a flag for
 * whether it is shown, and the commands for selection changes, deleting, adding templates,
 * confirming or cancelling a browser pick, reloading, saving and leaving.
 */
namespace DalveRo.SP.Module.ControlPanel.Template.Core
{
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Input;
    using DalveRo.SP.Display.Browser;
    using DalveRo.SP.Domain.Template;
    using DalveRo.SP.Module.ControlPanel.Base;

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal partial interface IConfigTemplateViewModel : IConfigViewModel
    {
        ObservableCollection<ITemplateCategory> CategoryList { get; }

        bool HasCategoryList { get; }

        ITemplateCategory SelectedCategory { get; set; }

        /// <summary>
        /// Write-only, so a bound control can push a typed name without ever reading one back.
        /// </summary>
        string NewCategoryName { set; }

        IBrowserViewModel Browser { get; }        

        bool IsBrowserDisplayed { get; }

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
