/*
 * Pairs an item id with its MathML text, as queued or held pending by the renderer.
 */
namespace DalveRo.MathML
{
    ////////

    internal sealed class MathItem
    {
        //////// Properties

        public string Id { get; set; }
        public string MathML { get; set; }
    }
}
