namespace DalveRo.SP.Data.Visitor
{
    /// <summary>
    /// Interface defining navigation APIs of the visitor pattern.
    /// </summary>
    internal interface ISpVisitorAware
    {
        /// <summary>
        /// Navigate through the upward SP nodes.
        /// </summary>
        /// <param name="visitor">SP node visitor</param>
        void NavigateUpward(ISpNodeVisitor visitor);
    }
}
