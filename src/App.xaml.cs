using System.Windows;

namespace JallaLio
{
    public partial class App : Application
    {
    }
}
