namespace DalveRo.Kit.Wpf.Controls
{
    /// <summary>
    /// The stack panel the dialog XAML of the suite names as kit:StackPanel.
    /// </summary>
    public class StackPanel : System.Windows.Controls.StackPanel
    {
    }
}
