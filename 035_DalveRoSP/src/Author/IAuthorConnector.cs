/*
 * Author connector contract: started with an untyped connector object, and later stopped.
 */
namespace DalveRo.SP.Author {

  public interface IAuthorConnector {

    void Start(object connector);

    void Stop();
  }
}
