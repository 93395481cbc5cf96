using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Internal
{
    /// <summary>
    /// Interface defining operations to user information.
    /// </summary>
    internal interface ISpUserInfo
    {
        /// <summary>
        /// Gets the user ID.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Verify the user information by ID.
        /// </summary>
        /// <param name="id">User ID</param>
        /// <returns></returns>
        bool MatchById(int id);

        /// <summary>
        /// Verify the user information by login name.
        /// </summary>
        /// <param name="name">Login name</param>
        /// <returns></returns>
        bool MatchByName(string name);
    }

    /// <summary>
    /// Interface defining operations to user information management.
    /// </summary>
    internal interface ISpUserManager
    {
        /// <summary>
        /// Gets the connection information.
        /// </summary>
        ConnectionInfo ConnectionInfo { get; }

        /// <summary>
        /// Check if the user is the currently active one.
        /// </summary>
        /// <param name="id">User ID</param>
        /// <returns></returns>
        bool IsActiveUserId(int id);

        /// <summary>
        /// Add the user.
        /// </summary>
        /// <param name="id">User ID</param>
        /// <param name="loginName">Login name</param>
        /// <returns></returns>
        ISpUserInfo AddUser(int id, string loginName);

        /// <summary>
        /// Set the active user.
        /// </summary>
        /// <param name="id">User ID</param>
        /// <param name="loginName">Login name</param>
        /// <param name="connectionInfo">Connection information</param>
        void SetActiveUser(int id, string loginName, ConnectionInfo connectionInfo);

        /// <summary>
        /// Reset the active user.
        /// </summary>
        void ResetActiveUser();

        /// <summary>
        /// Find the user ID using loginName.
        /// </summary>
        /// <param name="loginName">Login name</param>
        /// <returns></returns>
        int FindUserId(string loginName);
    }
}
