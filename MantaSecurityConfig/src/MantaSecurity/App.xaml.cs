using System.Windows;

namespace MantaSecurity
{
    public partial class App : Application
    {
    }
}
