/*
 * Message type with no data; its type alone carries the meaning.
 */
namespace DalveRo.DS.Select.Commands
{
  internal sealed class Browse
  {
  }
}
