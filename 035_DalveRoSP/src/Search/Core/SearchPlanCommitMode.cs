/*
 * How a plan commit proceeds. Silent is the first member and so the default.
 */
namespace DalveRo.SP.Search.Core
{
    internal enum SearchPlanCommitMode
    {
        Silent,
        Prompt
    }
}
