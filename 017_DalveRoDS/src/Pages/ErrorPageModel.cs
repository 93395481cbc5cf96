using System;
using System.Collections.Generic;
using System.Windows.Input;

using DalveRo.DS.Common;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Pages
{
    /// <summary> Error page model </summary>
    internal sealed class ErrorPageModel
        : BindableBase
    {
        /// <summary> Initializes a new instance of <see cref="ErrorPageModel"/> class </summary>
        public ErrorPageModel()
        {
            // An observable collection so the list box updates as errors are cleared and added.
            Errors = new System.Collections.ObjectModel.ObservableCollection<string>();
        }

        /// <summary> XML UI metalanguage </summary>
        public object Nls { get; private set; }

        /// <summary> Errors to display </summary>
        public ICollection<string> Errors { get; private set; }

        /// <summary> Close this page </summary>
        public ICommand CloseCommand { get; private set; }

        /// <summary> Initializes the model </summary>
        /// <param name="nls"> INls </param>
        /// <param name="close"> Action to close </param>
        public void Initialize(object nls, Action close)
        {
            Nls = nls;
            CloseCommand = new DelegateCommand(close);
            // Nls and CloseCommand are replaced together, so one notification refreshes all
            // bindings.
            OnAllPropertiesChanged();
        }

        /// <summary> Reset the error display with the given error </summary>
        /// <param name="error"> Error to display </param>
        public void Reset(string error)
        {
            Errors.Clear();
            Add(error);
        }

        /// <summary> Add error to display </summary>
        /// <param name="error"> Error to display </param>
        public void Add(string error)
        {
            Errors.Add(error);
        }

        /// <summary> Add errors to display </summary>
        /// <param name="errors"> Errors to display </param>
        public void Add(IEnumerable<string> errors)
        {
            errors.ForEach(Add);
        }

        /// <summary> Reset the error display with new errors </summary>
        /// <param name="errors"> Errors to display </param>
        public void Reset(IEnumerable<string> errors)
        {
            // Replaces rather than appends, so only the latest failure is shown.
            Errors.Clear();
            Add(errors);
        }
    }
}
