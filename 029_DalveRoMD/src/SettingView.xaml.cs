/*
 * Settings dialog hosting a Windows Forms property grid. The constructor hides toolbar items past
 * the first two, and the minimize and maximize buttons are hidden once the window source is
 * initialized. When the window first becomes visible, it defers focusing one grid item. That item
 * is the one named by SelectedProperty when set, otherwise the first item with a non-empty
 * property name. OK closes the dialog with a true result.
 */
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.MD
{
    /// <summary>
    /// Interaction logic for SettingView.xaml
    /// </summary>
    public partial class SettingView : Window
    {
        public SettingView()
        {
            this.InitializeComponent();
            this._StylePropertyGrid();
            this.Title = Nls.SettingView_Title;
            this.Background = System.Windows.SystemColors.ControlBrush;
            this.SourceInitialized += SettingView_SourceInitialized;
            this.IsVisibleChanged += SettingView_IsVisibleChanged;
        }

        private void _StylePropertyGrid()
        {
            foreach (var k in this.uxSetting.Controls)
            {
                var ts = k as ToolStrip;
                if (ts != null)
                {
                    var items = ts.Items;
                    for (int i = 0; i < items.Count; i++)
                    {
                        // Only ToolStrip children are changed: items at index 2 and beyond are
                        // hidden, so a five-item strip keeps indexes 0 and 1.
                        if (i>=2)
                        {
                            items[i].Visible = false;
                        }
                    }
                }
            }
        }

        void SettingView_SourceInitialized(object sender, System.EventArgs e)
        {
            this.HideMinMaxButtons();
        }

        void SettingView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing first means focus setup runs only on the first visibility change, and
            // later show or hide cycles leave the selection alone.
            this.IsVisibleChanged -= SettingView_IsVisibleChanged;
            if (this.IsVisible)
            {
                //Initialize focus, must do this else some windows won't focus on the control inside UserControl.
                this.Dispatcher.BeginInvoke((System.Action)(() => this._InitializeFocus()));
            }
        }

        private void _InitializeFocus()
        {
            var isSelectedPropertyLocated = !string.IsNullOrEmpty(this.SelectedProperty);

            // First throws InvalidOperationException when nothing matches, for example when
            // SelectedProperty names a property the grid lacks.
            var firstItem = this.uxSetting.EnumerateAllItems().First(item =>
            {
                var property = item.PropertyDescriptor;
                if (property == null)
                {
                    return false;
                }
                if (isSelectedPropertyLocated)
                {
                    return property.Name == this.SelectedProperty;
                }

                return property.Name.HasValue();
            });
            this.uxSetting.SelectedGridItem = firstItem;
            this.uxSetting.Select();
            this.uxSetting.Focus();
        }

        //Let user selecte a property to configure.
        //The property is the name of the setting to configure.
        public string SelectedProperty { get; set; }

        private void uxOK_Click(object sender, RoutedEventArgs e)
        {
            // On a window shown with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
