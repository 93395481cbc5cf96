/*
 * Message that asks for a checkout by chronicle id alone.
 */
namespace DalveRo.SPO.Domain.Checkout
{
    public sealed class CheckoutById : Message
    {
        public CheckoutById(string src, string chronicleId) : base(src)
        {
            ChronicleId = chronicleId;
        }

        public string ChronicleId { get; }
    }
}
