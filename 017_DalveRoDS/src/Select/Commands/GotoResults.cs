/*
 * Empty message; SelectSaga handles it by showing the results page.
 */
namespace DalveRo.DS.Select.Commands
{
  internal sealed class GotoResults
  {
  }
}
