/*
 * WPF host control for the shell. On its first load it copies localized strings into its own
 * resources and puts the injected start and main views into its two content hosts. Unity sets the
 * injected properties after construction, so they are read only on load.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Unity;

using DalveRo.Wpf.Library;
using DalveRo.Wpf.Library.Extension;
using DalveRo.SP.Common.Service;

namespace DalveRo.SP.Module.Shell
{
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    internal partial class ShellView : UserControl, IView
    {
        public ShellView()
        {
            InitializeComponent();
        }
        [Dependency]
        public IL10NService L10NService { private get; set; }
        [Dependency("ShellStartView")]
        public dynamic StartView { private get; set; }
        [Dependency("ShellMainView")]
        public dynamic MainView { private get; set; }
        public string ViewName { get { return "ShellView"; } }
        private void _OnShellViewLoaded(object sender, RoutedEventArgs e)
        {
            // Detaching first makes this setup run once, although Loaded fires again each time the
            // control re-enters the visual tree.
            Loaded -= _OnShellViewLoaded;
            _InitializeResources();
            _InitializeView();
        }
        private static IEnumerable<string> _UxNamesToPreload
        {
            get { return new[] { "uxConnectText", "uxConnectHint" }; }
        }
        private void _InitializeResources()
        {
            foreach (var uxName in _UxNamesToPreload)
                _AddResource(uxName);
        }
        private void _AddResource(string uxName)
        {
            // For example, "uxConnectText" is looked up as "ShellView_uxConnectText" but stored in
            // Resources under its bare name.
            var resourceKey = string.Join("_", ViewName, uxName);
            Resources.TryAdd(uxName, L10NService[resourceKey]);
        }
        private void _InitializeView()
        {
            uxStartViewHost.Content = StartView;
            uxMainViewHost.Content = MainView;
        }
    }
}
