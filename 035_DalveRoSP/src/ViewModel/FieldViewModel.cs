/*
 * Wraps one field's info and its value as a string, raising change notification through SetValue.
 * The constructor casts the incoming object to string, so a non-string value throws
 * InvalidCastException, while null passes through as null.
 */
using DalveRo.Library.Profile;
using DalveRo.Wpf.Library.Base;

namespace DalveRo.SP.ViewModel
{
    internal class FieldViewModel : NotificationObject, IFieldViewModel
    {
        #region Fields

        string fValue;

        #endregion

        #region Constructor

        public FieldViewModel(IFieldInfo fieldInfo, object value)
        {
            Info = fieldInfo;
            Value = (string)value;
        }

        #endregion

        #region IFieldViewModel implementation

        public IFieldInfo Info { get; private set; }

        public string Value
        {
            get
            {
                return fValue;
            }

            set
            {
                SetValue(ref fValue, value);
            }
        }

        #endregion
    }
}
