/*
 * Empty message; SelectSaga handles it by showing the browser page.
 */
namespace DalveRo.DS.Select.Commands
{
  internal sealed class GotoNav
  {
  }
}
