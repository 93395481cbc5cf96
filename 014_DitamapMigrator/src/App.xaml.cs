using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Web;
using System.Xml.Serialization;
using System.Windows.Controls;

namespace DitamapMigrator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
