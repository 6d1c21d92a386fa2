using penztardotnet.parameterek;
using penztardotnet.rogzit;
using System.Windows;
using System.Windows.Controls;

namespace penztardotnet
{
    /// <summary>
    /// The main window: Application.Current.MainWindow, the owner of the program's windows.
    /// </summary>
    public partial class MainWindow : Window
    {
        // Set while the period combo is refilled, whose selection is not the user's pick.
        bool idoszaktolt;

        public MainWindow()
        {
            InitializeComponent();
            Loaded += (s, e) => Idoszakok();
        }

        /// <summary>
        /// Reloads the periods and refills the period combo (IdoszakToDrpdown keeps Aktidoszak_id
        /// or takes the first period).
        /// </summary>
        public void Idoszakok()
        {
            idoszaktolt = true;
            new penztardataprovider().IdoszakToDrpdown(ref comboBoxidoszak);
            idoszaktolt = false;
        }

        /// <summary>
        /// The user's pick becomes the current period and is stored in the user's profile, so the
        /// next sign-in opens in it.
        /// </summary>
        private void comboBoxidoszak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (idoszaktolt || !(comboBoxidoszak.SelectedItem is idoszakwidthparams ip)) return;
            prgvar.Aktidoszak_id = ip.idoszak_azonosito;
            new penztardataprovider().UserParamWrite();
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
