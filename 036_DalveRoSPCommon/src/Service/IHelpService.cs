/*
 * Shows the help topic picked by a HelpKey value.
 */
namespace DalveRo.SP.Common.Service
{
    public interface IHelpService
    {
        void Show(HelpKey helpKey);
    }
}
