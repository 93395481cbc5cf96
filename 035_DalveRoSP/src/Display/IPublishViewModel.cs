/*
 * Inline publish view whose comment can be set but not read.
 */
using DalveRo.Library.Feature;

namespace DalveRo.SP.Display {

  internal interface IPublishViewModel : IInlineViewModel, IResetable {
    string Comment { set; }
  }

}
