// Part of the stand-in for MahApps.Metro, which no registry serves: the XML namespace that XAML uses
// for its controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
