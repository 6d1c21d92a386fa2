/*
 * Rules load into the grid in Betolt, which uses the active period and Tipus and then reselects
 * the rule whose code is kept in akkpbid. The new and modify buttons go through Szerkeszt, and the
 * delete button calls AkkpbMuv directly. Both paths end in Kesz, which on success records the code
 * to reselect and reloads. Tipus must be set before the control is loaded, because Betolt reads it
 * then and new rules take it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace penztardotnet.torzsek
{
    /// <summary>
    /// Automatic posting rules of the active period and of kind Tipus: new, modify and delete
    /// through torzspopup, and their list in PDF or CSV.
    /// </summary>
    public partial class akk : UserControl
    {
        private penztardataprovider dbclient = new penztardataprovider();
        // The rule reselected after a reload.
        private string akkpbid;

        /// <summary>
        /// Betolt filters by this kind. The new button stamps it on the new rule, and the duplicate
        /// check and the list pass it on.
        /// </summary>
        public short Tipus { get; set; }

        public akk()
        {
            InitializeComponent();
            // Loading waits for Loaded, so Tipus set after construction is already in place, and
            // each later Loaded reloads the list.
            Loaded += (s, e) => Betolt();
        }

        void Betolt()
        {
            List<akkpb> lista = dbclient.GetAllAkk(prgvar.Aktidoszak_id, Tipus);
            dgItems.ItemsSource = lista;
            // With akkpbid null (first load, after a delete) or no longer present, the first rule
            // is selected; an empty list leaves no selection.
            dgItems.SelectedItem = lista.Find(x => x.akkpbid == akkpbid) ?? lista.FirstOrDefault();
            if (dgItems.SelectedItem != null) dgItems.ScrollIntoView(dgItems.SelectedItem);
            // Called with null arguments only to refresh the button states, since the handler does
            // not read them.
            dgItems_SelectionChanged(null, null);
        }

        private void dgItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btn_modi.IsEnabled = btn_del.IsEnabled = dgItems.SelectedItem != null;
        }

        /// <summary>
        /// A new rule starts as a receipt rule ("K") in the active period, with the control's kind.
        /// </summary>
        private void btn_uj_Click(object sender, RoutedEventArgs e) =>
            Szerkeszt(new akkpb { idoszak_azonosito = prgvar.Aktidoszak_id, tipus = Tipus, akkpbkjell = "K" }, (short)MuvFajta.New);

        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            if (dgItems.SelectedItem is akkpb a) Szerkeszt(a, (short)MuvFajta.Modi);
        }

        /// <summary>
        /// The code of a stored rule is fixed. Receipts offer the rules of kind "K", payments
        /// those of kind "T".
        /// </summary>
        void Szerkeszt(akkpb adat, short newormodi)
        {
            var dl = new torzspopup(newormodi == (short)MuvFajta.New ? "Új kontírozási szabály" : "Kontírozási szabály módosítása");
            dl.Szoveg("Kód", adat, "akkpbid", true).IsEnabled = newormodi == (short)MuvFajta.New;
            dl.Szoveg("Megnevezés", adat, "akkpbmegnevezes");
            // The combo box is not bound to adat, so its choice reaches akkpbkjell only after OK.
            var kjell = dl.Mezo("Jelleg (K bevét, T kiadás)", new ComboBox { ItemsSource = new[] { "K", "T" }, SelectedItem = adat.akkpbkjell });
            dl.Szoveg("Ellenszámla", adat, "akkpbell");
            dl.Szoveg("ÁFA számla", adat, "akkpbafa");
            dl.Szoveg("Főkönyvi szám", adat, "akkfksz");
            dl.Szoveg("ÁFA gyűjtő kód", adat, "gyujto_kod");
            dl.Szoveg("Megjegyzés", adat, "akkpbmegj");
            if (!dl.Megnyit()) return;
            adat.akkpbkjell = kjell.SelectedItem as string;
            // Only a new rule is checked for duplicates: an existing code in the same period and
            // kind shows a message and nothing is saved.
            if (newormodi == (short)MuvFajta.New && dbclient.EgyAkkadatKiolvas(null, adat.idoszak_azonosito, Tipus, adat.akkpbid) != null)
            {
                MessageBox.Show("Ez a kód már létezik!");
                return;
            }
            // The saved code is passed on so the reload reselects this rule.
            Kesz(dbclient.AkkpbMuv(adat, newormodi), adat.akkpbid);
        }

        private void btn_del_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a selection or on cancel; after a delete null is passed, so
            // the first rule is selected.
            if (dgItems.SelectedItem is akkpb a && MessageBox.Show("Biztosan törli?", "Törlés", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                Kesz(dbclient.AkkpbMuv(a, (short)MuvFajta.Torol), null);
        }

        void Kesz(bool ok, string akkpbid)
        {
            if (!ok)
            {
                MessageBox.Show("Hiba a kontírozási szabály műveletnél!");
                return;
            }
            // Stored only on success, so a failed operation keeps the earlier reselect target.
            this.akkpbid = akkpbid;
            Betolt();
        }

        private void btnLista_Click(object sender, RoutedEventArgs e)
        {
            // The output and page type are the combo boxes' selected indexes, so they are -1 when
            // nothing is chosen.
            var par = new Listaparams
            {
                listakod = 120,
                output = (short)cbListatip.SelectedIndex,
                pdfoldaltip = cbOldaltip.SelectedIndex,
                idoszak_azonosito = prgvar.Aktidoszak_id,
                idoszak_nev = prgvar.Aktidoszak.idoszak_nev,
                tipus = Tipus
            };
            // Akkpblista fills pdffilename through the ref parameter, and that name goes to
            // ListaView with the output kind.
            if (dbclient.Akkpblista(ref par)) prgvar.ListaView(par.pdffilename, par.output);
            else MessageBox.Show("Hiba a lista hívásnál!");
        }
    }
}
