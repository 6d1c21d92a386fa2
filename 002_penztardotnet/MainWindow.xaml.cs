using penztardotnet.parameterek;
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

        void Nyit(Window w)
        {
            w.Owner = this;
            w.Show();
        }

        private void penztarrogzit_Click(object sender, RoutedEventArgs e) => Nyit(new penztarrogzit());
        private void hptools_Click(object sender, RoutedEventArgs e) => Nyit(new hptools());
        private void listaktree_Click(object sender, RoutedEventArgs e) => Nyit(new listak.listaktree());
        private void muvelettree_Click(object sender, RoutedEventArgs e) => Nyit(new muveletek.muvelettree());
        private void parametertree_Click(object sender, RoutedEventArgs e) => Nyit(new parametertree());

        private void torzsek_Click(object sender, RoutedEventArgs e) => Nyit(new torzsek.treetorzsek());

        private void penztarkivalaszt_Click(object sender, RoutedEventArgs e)
        {
            penztarkivalaszt w = new penztarkivalaszt();
            w.penztarak = new penztardataprovider().GetAllHppenztarAktiv();
            w.Owner = this;
            w.ShowDialog();
        }
    }
}
