/*
 * Wraps a field description for the display list, exposes its name and display name, and matches
 * other entries by name; a missing field reads as empty strings.
 */
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Library.Profile;
using DalveRo.Wpf.Library.Base;

namespace DalveRo.SP.ViewModel
{
    internal sealed class FieldInfoViewModel : NotificationObject, IFieldInfoViewModel, IMatchable<IFieldInfoViewModel>
    {
        public FieldInfoViewModel(IFieldInfo fieldInfo)
        {
            FieldInfo = fieldInfo;
        }

        public IFieldInfo FieldInfo { get; private set; }

        public string Name
        {
            get { return FieldInfo != null ? FieldInfo.Name : string.Empty; }
        }

        public string DisplayName
        {
            get { return FieldInfo != null ? FieldInfo.DisplayName : string.Empty; }
        }

        /// <summary>
        /// Uses the same name rule as the sort entries, so a display entry and a sort entry for one
        /// field match.
        /// </summary>
        public bool MatchTo(IFieldInfoViewModel other)
        {
            return other != null && Name.Match(other.Name);
        }
    }
}
