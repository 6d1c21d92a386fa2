/*
 * The grid shows the period's accounts, kept in save, and after each reload reselects the account
 * number held in f01. New and modify go through Szerkeszt, which checks for a duplicate number
 * before SzamlatukorMuv, while delete first refuses accounts in use. Each successful write passes
 * through Kesz, which records the number to reselect and reloads. The list button takes its range
 * from the first and last row of save.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace penztardotnet.torzsek
{
    /// <summary>
    /// Ledger accounts of the active period: new, modify and delete through torzspopup, and the
    /// account list in PDF or CSV.
    /// </summary>
    public partial class fokonyvitorzs : UserControl
    {
        private penztardataprovider dbclient = new penztardataprovider();
        /// <summary>
        /// The last loaded list. The list range uses its first and last rows, so it relies on the
        /// order GetAllSzamlatukorDisplay returns.
        /// </summary>
        private List<fokonyvitorzsdisplay> save;
        // The account reselected after a reload.
        private string f01;

        public fokonyvitorzs()
        {
            InitializeComponent();
            Loaded += (s, e) => Betolt();
        }

        void Betolt()
        {
            save = dbclient.GetAllSzamlatukorDisplay(prgvar.Aktidoszak_id);
            dgItems.ItemsSource = save;
            // With f01 null (first load, after a delete) or not found, the first account is
            // selected.
            dgItems.SelectedItem = save.Find(x => x.f01 == f01) ?? save.FirstOrDefault();
            if (dgItems.SelectedItem != null) dgItems.ScrollIntoView(dgItems.SelectedItem);
            dgItems_SelectionChanged(null, null);
        }

        private void dgItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btn_modi.IsEnabled = btn_del.IsEnabled = dgItems.SelectedItem != null;
        }

        /// <summary>
        /// A new account carries only the active period; the dialog fills the rest.
        /// </summary>
        private void btn_uj_Click(object sender, RoutedEventArgs e) => Szerkeszt(new szamlatukor { idoszak_azonosito = prgvar.Aktidoszak_id }, (short)MuvFajta.New);

        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            // The grid's display row itself is passed as the account, so the dialog works on that
            // row object.
            if (dgItems.SelectedItem is fokonyvitorzsdisplay dsp) Szerkeszt(dsp, (short)MuvFajta.Modi);
        }

        /// <summary>
        /// The number of a stored account is fixed. The usage flag is not edited; SzamlatukorMuv
        /// writes it back as it was read.
        /// </summary>
        void Szerkeszt(szamlatukor adat, short newormodi)
        {
            var dl = new torzspopup(newormodi == (short)MuvFajta.New ? "Új főkönyvi számla" : "Főkönyvi számla módosítása");
            dl.Szoveg("Számlaszám", adat, "f01", true).IsEnabled = newormodi == (short)MuvFajta.New;
            dl.Szoveg("Megnevezés", adat, "f02", true);
            dl.Szoveg("Idegen megnevezés", adat, "idegen");
            dl.Szoveg("Jelleg", adat, "f00");
            // egyenleg is 1 for a closed balance and 0 otherwise; the check box starts from it and
            // is written back only after OK.
            var zart = dl.Jelolo("Zárt egyenleg", adat.egyenleg == 1);
            if (!dl.Megnyit()) return;
            adat.egyenleg = (short)(zart.IsChecked == true ? 1 : 0);
            // Only a new number is checked: one already in the period shows a message and nothing
            // is saved.
            if (newormodi == (short)MuvFajta.New && dbclient.EgySzamlatukoradatKiolvas(null, adat.idoszak_azonosito, adat.f01) != null)
            {
                MessageBox.Show("Ez a számlaszám már létezik!");
                return;
            }
            // The saved number is passed on so the reload reselects it.
            Kesz(dbclient.SzamlatukorMuv(adat, newormodi), adat.f01);
        }

        private void btn_del_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected row there is nothing to delete.
            if (!(dgItems.SelectedItem is fokonyvitorzsdisplay dsp)) return;
            // Saving a posting flags its accounts as used (Hasznalttatesz); SzamlatukorTorolheto
            // looks for the account's other uses.
            if (dsp.hasznalt == 1 || !dbclient.SzamlatukorTorolheto(dsp))
                MessageBox.Show("A számla használatban van, nem törölhető!");
            else if (MessageBox.Show("Biztosan törli?", "Törlés", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                Kesz(dbclient.SzamlatukorMuv(dsp, (short)MuvFajta.Torol), null);
        }

        void Kesz(bool ok, string f01)
        {
            if (!ok)
            {
                MessageBox.Show("Hiba a főkönyvi számla műveletnél!");
                return;
            }
            // Stored only on success; null after a delete selects the first account.
            this.f01 = f01;
            Betolt();
        }

        /// <summary>All accounts of the period, from the first number to the last.</summary>
        private void btnLista_Click(object sender, RoutedEventArgs e)
        {
            // An empty list has no first or last number, so no list is made.
            if (save.Count == 0) return;
            var par = new Listaparams
            {
                listakod = 124,
                output = (short)cbListatip.SelectedIndex,
                pdfoldaltip = cbOldaltip.SelectedIndex,
                idoszak_azonosito = prgvar.Aktidoszak_id,
                idoszak_nev = prgvar.Aktidoszak.idoszak_nev,
                fokonyviszamtol = save.First().f01,
                fokonyviszamig = save.Last().f01,
                egyenlegis = false
            };
            if (dbclient.Szamlatukorlista(ref par)) prgvar.ListaView(par.pdffilename, par.output);
            else MessageBox.Show("Hiba a lista hívásnál!");
        }
    }
}
