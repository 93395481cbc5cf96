/*
 * Advanced search request; SelectSaga hands it to the search page model, then shows that page.
 */
namespace DalveRo.DS.Select.Commands
{
  internal sealed class RequestAdvSearch
  {
    public bool FromHere { get; internal set; }
    public string Text { get; set; }
    public string Where { get; set; }
  }
}
