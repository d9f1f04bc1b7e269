using System.Windows;

namespace Compilatore_Universale
{
    /// <summary>
    /// Logica di interazione per App.xaml
    /// </summary>
    public partial class App : Application
    {
    }

}
