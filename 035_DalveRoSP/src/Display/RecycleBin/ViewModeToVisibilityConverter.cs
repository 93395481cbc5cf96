using DalveRo.Wpf.Library.Converter;
namespace DalveRo.SP.Display.RecycleBin {
    /// <summary>the view mode to visibility converter.</summary>
    internal sealed class ViewModeToVisibilityConverter: ViewModeToVisibilityConverter<ViewMode> {
    }
}
