// Stand-in for Prism 4's logging contract (Microsoft.Practices.Prism.Logging), which no registry
// serves.
namespace Microsoft.Practices.Prism.Logging
{
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None
    }
}
