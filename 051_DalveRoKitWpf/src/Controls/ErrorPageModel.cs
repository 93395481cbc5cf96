using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Kit.Wpf.Controls
{
    /// <summary>
    /// The error page model the SPO view registers; no member of it is used yet.
    /// </summary>
    public class ErrorPageModel : BindableBase
    {
    }
}
