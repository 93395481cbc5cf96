// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit, not served here): the XAML namespace the views
// name as xmlns:xctk, and the theme that gives the plain controls their looks.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
