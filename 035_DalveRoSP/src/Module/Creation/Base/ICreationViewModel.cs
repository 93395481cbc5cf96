/*
 * Base for creation sub-views: a selected flag, saving user data, and shutdown.
 */
namespace DalveRo.SP.Module.Creation.Base {

  internal interface ICreationViewModel {

    bool IsSelected { get; }

    void SaveUserData();

    void ShutDown();
  }

}
