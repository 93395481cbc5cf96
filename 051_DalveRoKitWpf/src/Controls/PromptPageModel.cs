/*
 * A modal prompt's model: the caller sets the message and actions, then calls Initialize so the
 * view picks them up. OK sends the typed Input to Callback when IsInput is set, otherwise it runs
 * Do. Only Input raises its own change notice.
 */
using System;
using System.Windows.Input;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Kit.Wpf.Controls
{
    /// <summary>
    /// A question page: OK runs Do, or, with IsInput, gives the typed text to Callback; Cancel
    /// runs Cancel.
    /// </summary>
    public class PromptPageModel : BindableBase, IPurgeable
    {
        public dynamic Nls { get; set; }

        public string Message { get; set; }

        public Action Do { get; set; }

        public Action Cancel { get; set; }

        public Action<string> Callback { get; set; }

        public bool IsInput { get; set; }

        /// <summary>
        /// NaN is WPF's Auto size when this is bound to a Height.
        /// </summary>
        public double InputHeight { get; set; } = double.NaN;

        public bool IsOKDefault { get; set; }

        public bool IsCancelDefault { get; set; }

        public string Input
        {
            get { return fInput; }
            set { SetProperty(ref fInput, value); }
        }

        public ICommand OKCommand => new DelegateCommand(_OK);

        public ICommand CancelCommand => new DelegateCommand(() => Cancel?.Invoke());

        /// <summary>
        /// Clears the input and shows what was set.
        /// </summary>
        public void Initialize()
        {
            // The field is set directly because the full refresh on the next line already covers
            // Input.
            fInput = string.Empty;
            OnAllPropertiesChanged();
        }

        public void Purge()
        {
            Nls = null;
            Do = null;
            Cancel = null;
            Callback = null;
        }

        private void _OK()
        {
            if (IsInput)
            {
                // After Initialize, untouched input arrives as an empty string, not null.
                Callback?.Invoke(Input);
            }
            else
            {
                Do?.Invoke();
            }
        }

        private string fInput;
    }
}
