/*
 * Stores the base URI that Dita.Render passes in from RenderOptions.
 */
namespace DalveRo.MD.Dita
{
    sealed class Resolver: IResolver
    {
        string fBaseUrl;

        public Resolver(string baseUrl = null)
        {
            fBaseUrl = baseUrl;
        }
    }
}
