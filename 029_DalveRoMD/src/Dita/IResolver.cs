namespace DalveRo.MD.Dita
{
    /// <summary>
    /// Resolves references of the document being rendered; Resolver keeps its base URI.
    /// </summary>
    public interface IResolver
    {
    }
}
