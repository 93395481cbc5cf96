using System;
using System.Windows;
using System.Windows.Data;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Kit.Wpf.Controls
{
    /// <summary>
    /// Base of the modal dialogs. The title is bound to the model's Title, the minimize and
    /// maximize buttons are hidden, the window closes when an IClosable model asks for it, and the
    /// kit's own page models (output, prompt) show through their views.
    /// </summary>
    public class MDialog : Window
    {
        public MDialog()
        {
            Width = 640;
            Height = 480;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetBinding(TitleProperty, new Binding("Title"));

            _AddTemplate(typeof(OutputPageModel), typeof(OutputPage));
            _AddTemplate(typeof(PromptPageModel), typeof(PromptPage));

            SourceInitialized += _SourceInitialized;
            DataContextChanged += _DataContextChanged;
        }

        protected override void OnClosed(EventArgs e)
        {
            if (DataContext is IClosable closable)
            {
                closable.RequestClose -= _CloseRequested;
            }
            DataContext = null;
            base.OnClosed(e);
        }

        private void _AddTemplate(Type model, Type view)
        {
            var template = new DataTemplate(model) { VisualTree = new FrameworkElementFactory(view) };
            Resources.Add(new DataTemplateKey(model), template);
        }

        private void _SourceInitialized(object sender, EventArgs e)
        {
            SourceInitialized -= _SourceInitialized;
            this.HideMinMaxButtons();
        }

        private void _DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IClosable oldModel)
            {
                oldModel.RequestClose -= _CloseRequested;
            }
            if (e.NewValue is IClosable newModel)
            {
                newModel.RequestClose += _CloseRequested;
            }
        }

        private void _CloseRequested(object sender, EventArgs e)
        {
            ((IClosable)sender).RequestClose -= _CloseRequested;
            Close();
        }
    }
}
