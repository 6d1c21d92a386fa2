using System.Windows;

namespace penztardotnet
{
    public partial class App : Application
    {
    }
}
