/*
 * Empty message; SelectSaga asks the dialog view model to close.
 */
namespace DalveRo.DS.Select.Commands
{
  internal sealed class RequestClose
  {
  }
}
