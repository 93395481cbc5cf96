namespace DalveRo.Kit.Wpf.Mvvm
{
    /// <summary>
    /// A view (window or page) with its typed view model.
    /// </summary>
    public interface IView<T>
    {
        T ViewModel { get; }
    }
}
