/*
 * Exposes the checkin options to a settings page, reading and writing the shared fSettings object
 * from the base class.
 */
using System.Collections.Generic;

namespace DalveRo.SPO.App.View.Settings
{
    internal sealed class CheckinViewModel : SettingsViewModelBase
    {
        #region Option Properties

        public sealed override string Name
        {
            get { return "Checkin"; }
        }

        /// <summary>
        /// Returns a new two-item array on each read. This is the fixed choice list for
        /// CheckinVersionDefault.
        /// </summary>
        public IEnumerable<string> VersionSchemes
        {    // Closed set
            get
            {
                return new[]
                    {
                        "major"
                       ,"minor"
                    };
            }
        }

        public string CheckinVersionDefault
        {
            get { return fSettings.CheckinVersionDefaultValue; }
            // Writes through to fSettings and notifies only on a real change, which avoids binding
            // loops from repeated two-way updates.
            set
            {
                if (fSettings.CheckinVersionDefaultValue != value)
                {
                    fSettings.CheckinVersionDefaultValue = value;
                    OnPropertyChanged("CheckinVersionDefault");
                }
            }
        }

        public bool CheckinSilentEnabled
        {
            get { return fSettings.CheckinSilentEnabled; }
            set {
                if (fSettings.CheckinSilentEnabled != value)
                {
                    fSettings.CheckinSilentEnabled = value;
                    OnPropertyChanged ("CheckinSilentEnabled");
                }
            }
        }

        #endregion Option Properties
    }
}
