/*
 * Builds a warning string for an int action key, from either a node view model array or an id
 * path.
 */
using DalveRo.Library.X;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Shared.Message
{
    internal interface IMessageProvider
    {
        string CreateWarningMessage(IXNodeViewModel[] nodes, int actionKey);

        string CreateWarningMessage(IXIdPath xIdPath, int actionKey);
    }
}
