namespace DalveRo.Wpf.Library
{
    /// <summary>
    /// A view the view service builds; the name keys its localized resources.
    /// </summary>
    public interface IView
    {
        string ViewName { get; }
    }
}
