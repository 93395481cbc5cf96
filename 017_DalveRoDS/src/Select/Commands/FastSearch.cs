/*
 * Quick search text and flags that SelectSaga hands to ISearch with a token.
 */
namespace DalveRo.DS.Select.Commands
{
  internal sealed class FastSearch
  {
    public string Text { get; set; }
    public bool SearchName { get; set; }
    public string Where { get; set; }
  }
}
