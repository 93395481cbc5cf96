namespace DalveRo.SP.Event {

  /// <summary>Event raised upon user data being loaded.</summary>
  internal sealed class UserDataLoadedEvent { }
}
