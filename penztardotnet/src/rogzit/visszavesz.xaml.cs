using System.Windows;

namespace penztardotnet.rogzit
{
    /// <summary>
    /// Picks a voucher to take into the drawer: tip 1 the desk's saved vouchers still to reverse
    /// (their id comes back in penztarfejid), tip 0 the other program's prepared invoices (the
    /// caller reads the chosen row of dgItemsbiz).
    /// </summary>
    public partial class visszavesz : Window
    {
        public string devrovnev = string.Empty;
        public int hppenztarid;
        public int tip;
        public int penztarfejid;
        private penztardataprovider dbclient = new penztardataprovider();

        public visszavesz()
        {
            InitializeComponent();
            Loaded += (s, e) => dgItemsbiz.ItemsSource = dbclient.GetAllpenztarbetolt(devrovnev, hppenztarid, (short)tip);
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            if (!(dgItemsbiz.SelectedItem is penztarbetolt valasztott)) return;
            // For tip 1 GetAllpenztarbetolt puts the voucher id into bszam.
            penztarfejid = valasztott.bszam;
            DialogResult = true;
        }
    }
}
