/*
 * Empty message; SelectSaga shows the search page or asks the browser model.
 */
namespace DalveRo.DS.Select.Commands
{
  internal sealed class GotoSearch
  {
  }
}
