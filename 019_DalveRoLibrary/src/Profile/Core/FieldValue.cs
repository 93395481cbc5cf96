using System.ComponentModel;

namespace DalveRo.Library.Profile.Core
{
    /// <summary>
    /// A field's value with the field's labels and flags; an edit is held in ModifiedValue beside
    /// the original until Reset. A change of the edit is announced, so a bound editor and the
    /// commands that depend on it follow.
    /// </summary>
    public sealed class FieldValue : IFieldValue, IEditableFieldValue, INotifyPropertyChanged
    {
        private readonly IFieldInfo fField;

        public FieldValue(IFieldInfo field, string value)
        {
            fField = field;
            Value = value;
            ModifiedValue = value;
        }

        public string Name { get { return fField.Name; } }
        public string DisplayName { get { return fField.DisplayName; } }
        public string Value { get; private set; }

        public bool IsReadOnly { get { return fField.IsReadOnly; } }
        public bool IsHidden { get { return fField.IsHidden; } }

        public bool IsModified
        {
            get { return ModifiedValue != Value; }
        }

        public string ModifiedValue
        {
            get { return fModifiedValue; }
            set
            {
                fModifiedValue = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ModifiedValue"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string fModifiedValue;

        public void Reset()
        {
            ModifiedValue = Value;
        }
    }
}
