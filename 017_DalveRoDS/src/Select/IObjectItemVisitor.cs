/*
 * Declares a visitor that takes an object item and returns a nullable bool.
 */
namespace DalveRo.DS.Select
{
  internal interface IObjectItemVisitor
  {
    #region Public Methods

    bool? Visit(ObjectItem item);

    #endregion
  }
}
