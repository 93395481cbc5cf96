/*
 * Declares a sealed error message type that adds nothing beyond its base.
 */
namespace DalveRo.SPO.Domain.WorkSet
{
    public sealed class EntryUnreachable : ErrorMessage
    {
        /// <summary>
        /// Hands both arguments straight to the ErrorMessage constructor.
        /// </summary>
        public EntryUnreachable(Message src, string msg) : base(src, msg)
        {
        }
    }
    
}
