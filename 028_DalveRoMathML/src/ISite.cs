/*
 * Declares the dual COM interface a host uses to start the MathML site, ask for previews or
 * rendered images, and shut it down; fixed DispIds let late-bound callers reach each method.
 */
using Ins = System.Runtime.InteropServices;

namespace DalveRo.MathML
{
    [Ins.ComVisible(true)]
    [Ins.Guid("0A5E3EC2-0F45-4C0B-9766-2E972764F631")]
    [Ins.InterfaceType(Ins.ComInterfaceType.InterfaceIsDual)]
    public interface ISite
    {
        [Ins.DispId(0)]
        void Initialize(string settings, object external, object xwin);

        [Ins.DispId(1)]
        void ShutDown();

        [Ins.DispId(2)]
        void Preview(string id, string mathml);

        [Ins.DispId(3)]
        void Render(string id, string mathml);
    }
}
