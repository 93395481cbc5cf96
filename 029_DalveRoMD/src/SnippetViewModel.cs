/*
 * Declares an empty sealed view-model class with no members.
 */
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.MD
{
    internal sealed class SnippetViewModel
    {
    }
}
