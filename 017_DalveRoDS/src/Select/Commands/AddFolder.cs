/*
 * Message carrying a folder; SelectSaga republishes it as a Create command.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Select.Commands
{
  internal sealed class AddFolder
  {
    public ICmsObject Folder { get; set; }
  }
}
