using System;
using System.Windows;
using System.Windows.Controls;
using TextBox;

namespace penztardotnet.rogzit
{
    /// <summary>
    /// Splits posting kulcs over the breakdown dimensions switched on by mkell (m01), khkell
    /// (kh_kod) and kvkell (kv_kod), each dimension's splits together up to maxertek. The splits
    /// live in felbontas_kont with tools, else in felbontasr. A currency posting (devrovnev other
    /// than HUF) is split in its currency; with kellszamolni the forint value follows at arfolyam.
    /// rogzit (right after the posting was saved) opens on a new split, else on the first one.
    /// </summary>
    public partial class felbontas : Window
    {
        public bool tools, mkell, khkell, kvkell, rogzit, kellszamolni;
        public int kulcs;
        public double maxertek, arfolyam;
        public string devrovnev = string.Empty;
        private penztardataprovider dbclient = new penztardataprovider();
        private kontirsav kadat;
        private int aktfid;

        private bool deviza => !string.IsNullOrEmpty(devrovnev) && devrovnev != "HUF";
        private NumericTextBox foertek => deviza ? tbdeviza : tbertek;

        public felbontas()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            kadat = tools ? dbclient.Egykontirsavkiolvas(dbclient.wkdc, kulcs) : dbclient.Egykontirsavrkiolvas(dbclient.wkdc, kulcs);
            // The grid names each split's categories from the same lists.
            colm01.ItemsSource = cbm01.ItemsSource = dbclient.GetAllFelbonttip(0);
            colkh.ItemsSource = cbkh.ItemsSource = dbclient.GetAllFelbonttip(1);
            colkv.ItemsSource = cbkv.ItemsSource = dbclient.GetAllFelbonttip(2);
            cbm01.IsEnabled = mkell;
            cbkh.IsEnabled = khkell;
            cbkv.IsEnabled = kvkell;
            tbdeviza.IsEnabled = deviza;
            txtTitle.Text = "Felbontható összeg: " + string.Format(prgvar.numformat, maxertek) + " " + (deviza ? devrovnev : "HUF");
            Frissit();
            if (!rogzit && dgItems.Items.Count > 0) dgItems.SelectedIndex = 0;
        }

        private void Frissit()
        {
            dgItems.ItemsSource = dbclient.GetAllFelbontas(kulcs, tools);
            dgItems_SelectionChanged(null, null);
        }

        private void dgItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            felbontasdisplay f = dgItems.SelectedItem as felbontasdisplay ?? new felbontasdisplay();
            aktfid = f.f_id;
            cbm01.SelectedValue = f.m01;
            cbkh.SelectedValue = f.kh_kod;
            cbkv.SelectedValue = f.kv_kod;
            tbertek.Value = (double)f.f_ertek;
            tbdeviza.Value = (double)f.f_ertekvaluta;
            tbszazalek.Value = (double)f.f_szazalek;
        }

        /// <summary>
        /// A percentage gives the value, a value gives the percentage of maxertek; with kellszamolni
        /// the forint value is the currency value at arfolyam.
        /// </summary>
        private void Szamol(object sender, RoutedEventArgs e)
        {
            if (sender == tbszazalek)
                foertek.Value = Math.Round(maxertek * tbszazalek.Value / 100, 2);
            else
                tbszazalek.Value = maxertek == 0 ? 0 : Math.Round(foertek.Value / maxertek * 100, 2);
            if (deviza && kellszamolni) tbertek.Value = Math.Round(tbdeviza.Value * arfolyam, 2);
        }

        private void btUj_Click(object sender, RoutedEventArgs e) => dgItems.UnselectAll();

        private void btRogzit_Click(object sender, RoutedEventArgs e)
        {
            felbontasdisplay sor = new felbontasdisplay
            {
                f_id = aktfid,
                kulcs = kulcs,
                bizonylatid = kadat.bizonylatid,
                m01 = (int?)cbm01.SelectedValue ?? 0,
                kh_kod = (int?)cbkh.SelectedValue ?? 0,
                kv_kod = (int?)cbkv.SelectedValue ?? 0,
                f_ertek = (decimal)tbertek.Value,
                f_ertekvaluta = (decimal)tbdeviza.Value,
                f_szazalek = (decimal)tbszazalek.Value
            };
            // Each dimension's other splits plus this one must stay within maxertek.
            int[] kodok = { sor.m01.Value, sor.kh_kod.Value, sor.kv_kod.Value };
            string err = string.Empty;
            for (short d = 0; d < 3; d++)
                if (kodok[d] != 0 && Math.Round(dbclient.EddigFelbontott(null, kulcs, d, aktfid, deviza ? devrovnev : "HUF", tools) + foertek.Value, 2) > Math.Round(maxertek, 2))
                    err = "A felbontás meghaladja a felbontható összeget (" + string.Format(prgvar.numformat, maxertek) + ")!";
            bool ok = err == string.Empty && dbclient.EgySorFelbontasaCheck(kadat, sor, ref err, tools);
            if (ok && !dbclient.felbontasUjModi(null, sor, (short)(aktfid == 0 ? MuvFajta.New : MuvFajta.Modi), tools))
            {
                ok = false;
                err = "Adatbázis hiba! Nem sikerült a felbontás rögzítése!";
            }
            if (!ok)
            {
                MessageBox.Show(this, err, "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Frissit();
        }

        private void btTorol_Click(object sender, RoutedEventArgs e)
        {
            if (!(dgItems.SelectedItem is felbontasdisplay f)) return;
            if (MessageBox.Show(this, "Biztosan törli a felbontást?", "Felbontás", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;
            if (!dbclient.felbontasUjModi(null, f, (short)MuvFajta.Torol, tools))
                MessageBox.Show(this, "Adatbázis hiba! Nem sikerült a felbontás törlése!");
            Frissit();
        }
    }
}
