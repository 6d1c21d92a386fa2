using System;
using System.Collections.Generic;
using System.Windows;

namespace penztardotnet
{
    /// <summary>
    /// Egy házipénztár adatai. A hívó a devizát (devrovnevstr) és a számlaszámot (szamlaszamstr)
    /// szövegként adja; betöltéskor a devrovnev combo és a szamlaszam mező kapja meg, onnan olvassa
    /// vissza.
    /// </summary>
    public partial class hppenztarpopup : Window
    {
        public string devrovnevstr = string.Empty;
        public string szamlaszamstr = string.Empty;
        public int hppenztarid = 0;
        private penztardataprovider dbclient = new penztardataprovider();

        public hppenztarpopup()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Forint is not in the stored currency list (see cimletwind).
            List<devizatip> dtL = dbclient.GetAllDevizatip();
            dtL.Insert(0, new devizatip { devnev = "Ft", devrovnev = "HUF" });
            devrovnev.ItemsSource = dtL;
            devrovnev.SelectedItem = dtL.Find(x => x.devrovnev == devrovnevstr);
            szamlaszam.Text = szamlaszamstr;
            penztarnev.Focus();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            string error = string.Empty;
            if (penztarnev.Text.Trim() == string.Empty) error += "A pénztár neve hiányzik!" + Environment.NewLine;
            if (betujel.Text.Trim() == string.Empty) error += "A betűjel hiányzik!" + Environment.NewLine;
            else if (dbclient.Vanilyenbetujelpenztar(betujel.Text, hppenztarid)) error += "Ez a betűjel egy másik pénztáré!" + Environment.NewLine;
            if (devrovnev.SelectedItem == null) error += "A deviza hiányzik!";
            if (error != string.Empty)
            {
                MessageBox.Show(this, error, "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            DialogResult = true;
        }
    }
}
