/*
 * Contract shared by the operation views that extend it: show the view, report progress text with
 * an optional type, set a state with an optional close action, and close.
 */
using DalveRo.Kit;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.App {

  public interface ISagaView: IPurgeable {

    void Display();

    void UpdateProgress(string msg, TextType type = TextType.None);

    void UpdateState(string state, System.Action close = null);

    void Close();
  }
}
