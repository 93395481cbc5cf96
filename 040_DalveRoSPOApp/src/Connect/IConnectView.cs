/*
 * Connection dialog that gets a session and a callback that connects it, and switches between its
 * connect, output and error displays.
 */
using System;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.App.Connect {

  public interface IConnectView: IPurgeable {

    void Initialize(Session session, Action<Session> connect);

    bool Display();

    void ShowConnectPage();

    void ShowOutputPage(string message);

    void ShowError(string error);

    void Close();
  }
}
