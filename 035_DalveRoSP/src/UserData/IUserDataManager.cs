/*
 * Exposes the user data and the memento store, with a Save call.
 */
namespace DalveRo.SP.UserData
{
    internal interface IUserDataManager
    {
        ISpUserData Data { get; }
        ISpMemento Memento { get; }

        void Save();
    }
}
