/*
 * Carries an id path fixed at construction; ProfileName stays writable so a receiver of the event
 * can fill it in.
 */
using DalveRo.Library.X;

namespace DalveRo.SP.Event {
  internal sealed class ProfileNameRequestedEvent {
    public ProfileNameRequestedEvent(IXIdPath xIdPath) {
      XIdPath = xIdPath;
    } // ProfileNameRequestedEvent

    public IXIdPath XIdPath { get; private set; } // XIdPath
    public string ProfileName { get; set; } // ProfileName
  } // class - ProfileNameRequestedEvent
} // namespace - DalveRo.SP.Event
