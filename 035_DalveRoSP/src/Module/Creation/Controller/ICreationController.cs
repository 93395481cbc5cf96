/*
 * Creates or uploads a document by file name, location and template, and shuts down.
 */
namespace DalveRo.SP.Module.Creation.Controller {

  internal interface ICreationController {

    void CreateDocument(string filename, string location, string template);

    void UploadDocument(string filename, string location, string template);

    void ShutDown();
  }
}
