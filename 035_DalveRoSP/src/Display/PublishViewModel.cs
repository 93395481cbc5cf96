/*
 * Publishes with a user comment. Start clears the comment and builds an accept command bound to
 * the event. The command copies the comment into the event and hides and accepts it.
 */
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display.Base;
using DalveRo.SP.Event;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Display
{
  /// <summary>
  /// Publishes a document as a major version with the comment the user gives.
  /// </summary>
  internal sealed class PublishViewModel : InlineViewModelBase, IPublishViewModel
  {
    public PublishViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
      : base(xspProvider, prismProvider)
    {
    }

    public string Comment
    {
      get { return fComment; }
      set { SetValue(ref fComment, value, () => Comment); }
    }

    public override void Start(CommandRequestedEvent evt, string message = "")
    {
      // Cleared on each start so an earlier comment does not carry over.
      Comment = string.Empty;
      // Rebuilt per start because it captures this event.
      AcceptCommand = new DelegateCommand(() =>
      {
        evt.Comment = Comment;
        _HideAndAccept(evt);
      });
      base.Start(evt, message);
    }

    private string fComment;
  }
}
