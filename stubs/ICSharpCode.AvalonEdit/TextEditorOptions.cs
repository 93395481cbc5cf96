// Stands in for AvalonEdit's TextEditorOptions: the display options the editor sets.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditorOptions : INotifyPropertyChanged
    {
        private bool fShowEndOfLine;
        private bool fShowTabs;
        private bool fShowSpaces;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool ShowEndOfLine
        {
            get { return fShowEndOfLine; }
            set { _Set(ref fShowEndOfLine, value); }
        }

        public bool ShowTabs
        {
            get { return fShowTabs; }
            set { _Set(ref fShowTabs, value); }
        }

        public bool ShowSpaces
        {
            get { return fShowSpaces; }
            set { _Set(ref fShowSpaces, value); }
        }

        private void _Set(ref bool field, bool value, [CallerMemberName] string name = null)
        {
            if (field == value) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
