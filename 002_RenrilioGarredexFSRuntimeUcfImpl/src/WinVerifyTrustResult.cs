/*
 * Names three WinVerifyTrust results: success, untrusted root, and unsigned.
 */
namespace Renrilio.Garredex.FS.Runtime.Ucf.Impl
{
    enum WinVerifyTrustResult : uint
    {
        /// <summary>
        /// Zero means verification succeeded.
        /// </summary>
        Success = (uint)0,
        UntrustedRoot =(uint)0x800B0109L,
        NotSigned =(uint)0x800B0100L,
    }
}
