/*
 * Initializes its view-model with the repository name supplied at resolve time, then binds that
 * model as DataContext.
 */
using Autofac;
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit;

namespace DalveRo.DS.Resman.Shell
{
    /** DocbasePage
     *  Code-behind for the DocbasePage.
     * implicit intantiated
     */
    internal partial class DocbasePage : UserControl
    {
// constructor/destructor
        public DocbasePage(DocbasePageModel vm, string repoName)
        {
            InitializeComponent();
            vm.Initialize(repoName);
            this.DataContext = vm;
        }
    }
}
