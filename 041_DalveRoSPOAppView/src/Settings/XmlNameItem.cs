/*
 * Holds one editable name with a selection flag and raises change notifications for both;
 * XmlSchemeItem uses the flag to decide where new entries go and which entries are removed.
 */
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.App.View.Settings
{
    internal sealed class XmlNameItem : BindableBase
    {
        private string fName;
        private bool fIsSelected;

        public XmlNameItem(string name)
        {
            fName = name;
        }

        public string Name {
            get { return fName; }
            set {
                if(SetProperty(ref fName, value, nameof(Name)))
                    OnPropertyChanged(nameof(Name));
            }
        }

        public bool IsSelected
        {
            get { return fIsSelected; }
            set {
                if(SetProperty(ref fIsSelected, value, nameof(IsSelected)))
                    OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
