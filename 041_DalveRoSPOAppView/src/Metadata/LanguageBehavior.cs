/*
 * Attached "Language" property that sets a FrameworkElement's Language from a language tag string.
 * Setting it to null clears the local Language value.
 */
using System.Windows;
using System.Windows.Markup;

namespace DalveRo.SPO.App.View.Metadata
{
    public sealed class LanguageBehavior
    {
        public static DependencyProperty LanguageProperty = DependencyProperty.RegisterAttached("Language",
            typeof(string), typeof(LanguageBehavior), new UIPropertyMetadata(OnLanguageChanged));

        public static void SetLanguage(FrameworkElement target, string value) =>
            target.SetValue(LanguageProperty, value);

        public static string GetLanguage(FrameworkElement target) => target.GetValue(LanguageProperty) as string;

        private static void OnLanguageChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // The target is cast to FrameworkElement, so attaching this to any other
            // DependencyObject throws. Clearing lets an inherited or default language apply again.
            if (e.NewValue == null) ((FrameworkElement)target).ClearValue(FrameworkElement.LanguageProperty);
            else ((FrameworkElement)target).Language = XmlLanguage.GetLanguage(e.NewValue.ToString());
        }
    }
}
