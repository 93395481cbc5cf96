using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Visitor
{
    /// <summary>
    /// Visitor of SP nodes.
    /// </summary>
    internal interface ISpNodeVisitor
    {
        /// <summary>
        /// Visit the SP file.
        /// </summary>
        /// <param name="spFile">SP file</param>
        void Visit(SpFile spFile);

        /// <summary>
        /// Visit the SP folder.
        /// </summary>
        /// <param name="spFolder">SP folder</param>
        void Visit(SpFolder spFolder);

        /// <summary>
        /// Visit the SP library.
        /// </summary>
        /// <param name="spLibrary">SP library</param>
        void Visit(SpLibrary spLibrary);

        /// <summary>
        /// Visit the SP list.
        /// </summary>
        /// <param name="spList">SP list</param>
        void Visit(SpList spList);

        /// <summary>
        /// Visit the SP web.
        /// </summary>
        /// <param name="spWeb">SP web</param>
        void Visit(SpWeb spWeb);
    }
}
