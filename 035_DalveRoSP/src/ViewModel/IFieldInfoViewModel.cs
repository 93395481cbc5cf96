/*
 * Exposes a field's IFieldInfo with its name and display name, and is matchable against its own
 * type.
 */
using DalveRo.Library.Feature;
using DalveRo.Library.Profile;

namespace DalveRo.SP.ViewModel
{
    interface IFieldInfoViewModel : IMatchable<IFieldInfoViewModel>
    {
        IFieldInfo FieldInfo { get; }

        string Name { get; }
        string DisplayName { get; }
    }
}
