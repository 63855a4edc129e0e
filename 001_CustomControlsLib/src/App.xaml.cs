using System.Windows;
using System.Windows.Controls;

namespace CustomControlsLib
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }

}
