namespace DalveRo.MD.Dita {

    /// <summary>
    /// Represents the common contract for id generation.
    /// </summary>
    public interface IIdProvider {

        /// <summary>
        /// Start an id scope.
        /// </summary>
        /// <param name="id">prefix id</param>
        /// <returns></returns>
        void StartScope(string id = null);

        /// <summary>
        /// End the current scope.
        /// </summary>
        void EndScope();

        /// <summary>
        /// Generates a unique id.
        /// </summary>
        /// <returns>The unique id .</returns>
        string GenerateId(DitaClass cls, string id = null);

        /// <summary>
        /// Generates a id.
        /// </summary>
        /// <param name="content">The content of the topic</param>
        /// <param name="id">prefix id</param>
        /// <returns>The id.</returns>
        string GenerateId(string content, string id = null);

        /// <summary>
        /// Generates a id.
        /// </summary>
        /// <param name="content">The content of the topic</param>
        /// <param name="id">prefix id</param>
        /// <returns>The id.</returns>
        string GenerateTopicId(string content, string id = null);
    }
}
