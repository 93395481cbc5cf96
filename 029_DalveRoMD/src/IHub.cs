namespace DalveRo.MD {

    /// <summary>
    /// Represents the hub that dispatches messages between the editors.
    /// </summary>
    internal interface IHub
    {
        /// <summary>
        /// Notifies the given message with an optional payload.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="payload"></param>
        void Notify(string msg, object payload = null);

        /// <summary>
        /// Sends the given message and returns the answer.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        string Send(string msg, string payload);
    }
}
