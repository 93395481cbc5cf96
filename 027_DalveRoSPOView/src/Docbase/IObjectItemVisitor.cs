/*
 * A visitor over object items whose Visit returns a nullable bool.
 */
namespace DalveRo.SPO.View.Docbase
{
  interface IObjectItemVisitor
  {
    bool? Visit( IObjectItem item );
  }
}
