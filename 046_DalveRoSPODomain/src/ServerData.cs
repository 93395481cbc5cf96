/*
 * Carries one publicly settable flag about the server, Is2013.
 */
namespace DalveRo.SPO.Domain
{
    public sealed class ServerData
    {
        public bool Is2013 { get; set; }
    }
}
