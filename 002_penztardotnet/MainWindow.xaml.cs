using penztardotnet.rogzit;
using System.Windows;

namespace penztardotnet
{
    /// <summary>
    /// The main window: Application.Current.MainWindow, the owner of the program's windows.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void penztarkivalaszt_Click(object sender, RoutedEventArgs e)
        {
            penztarkivalaszt w = new penztarkivalaszt();
            w.penztarak = new penztardataprovider().GetAllHppenztarAktiv();
            w.Owner = this;
            w.ShowDialog();
        }

        private void torzsek_Click(object sender, RoutedEventArgs e)
        {
            new torzsek.treetorzsek { Owner = this }.Show();
        }
    }
}
