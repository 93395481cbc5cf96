/*
 * Contract a hosted view implements to receive messages and commands forwarded by the site.
 */
namespace DalveRo.ViewSite {
  /// <summary>
  /// Message passing
  /// </summary>
  public interface IChannel {
    string? Send(string msg, string payload);
    bool CanHandle(string cmd);
    bool CanExecute(string cmd);
    OpResult Execute(string cmd, string payload);
  }
}
