/*
 * Partners are filtered by the visibility check box, the order combo box and the chosen group, all
 * read in Betolt. Betolt reselects partnerid after each reload. Filter events go to Szures, which
 * ignores them until the control is loaded. Szerkeszt edits a partner fetched by id, with 0
 * meaning new, and saves it through PartnerMuv; a stored partner then joins the chosen group in a
 * second call. Delete and import reload the list on success.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace penztardotnet.torzsek
{
    /// <summary>
    /// Partners by group, order and visibility: new, modify and delete through torzspopup, and an
    /// import from an XML or XLS file.
    /// </summary>
    public partial class partnerek : UserControl
    {
        private penztardataprovider dbclient = new penztardataprovider();
        // The partner reselected after a reload.
        private int partnerid;

        public partnerek()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                // The first group, "-- Nincs csoport --" (id 0), lists every partner.
                cb_csoport.ItemsSource = dbclient.GetPartnerModiAdat(0).cs;
                // Its selection change loads the list.
                cb_csoport.SelectedIndex = 0;
            };
        }

        void Betolt()
        {
            // An unchecked box passes 0, the order is the combo index, and no selected group
            // counts as group 0.
            var lista = dbclient.GetAllPartnerDisplay((short)(cb_megjelenik.IsChecked == true ? 1 : 0), (short)cb_order.SelectedIndex,
                (cb_csoport.SelectedItem as pcsoptip)?.pcstipid ?? 0);
            dgItems.ItemsSource = lista;
            dgItems.SelectedItem = lista.Find(x => x.partnerid == partnerid) ?? lista.FirstOrDefault();
            if (dgItems.SelectedItem != null) dgItems.ScrollIntoView(dgItems.SelectedItem);
            dgItems_SelectionChanged(null, null);
        }

        private void Szures(object sender, RoutedEventArgs e)
        {
            // Events raised before the control is loaded are skipped.
            if (IsLoaded) Betolt();
        }

        private void dgItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btn_modi.IsEnabled = btn_del.IsEnabled = dgItems.SelectedItem != null;
        }

        /// <summary>
        /// Id 0 marks the edit as new throughout Szerkeszt.
        /// </summary>
        private void btn_uj_Click(object sender, RoutedEventArgs e) => Szerkeszt(0);

        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            if (dgItems.SelectedItem is PartnerDisplay dsp) Szerkeszt(dsp.partnerid);
        }

        /// <summary>
        /// A new partner joins the chosen group through PartnerMuv; a stored one through
        /// PartnerCsoportModi, which also takes a group the partner is already in.
        /// </summary>
        void Szerkeszt(int pid)
        {
            PartnerModiAdat adat = dbclient.GetPartnerModiAdat(pid);
            partner p = adat.p;
            var dl = new torzspopup(pid == 0 ? "Új partner" : "Partner módosítása");
            dl.Szoveg("Név", p, "nev1", true);
            dl.Szoveg("Név (folytatás)", p, "nev2");
            dl.Szoveg("Ország", p, "orszag");
            dl.Szoveg("Irányítószám", p, "irsz");
            dl.Szoveg("Település", p, "telepules");
            dl.Szoveg("Utca", p, "utca");
            dl.Szoveg("Házszám", p, "hazszam");
            dl.Szoveg("Adószám", p, "adoszam");
            dl.Szoveg("EU adószám", p, "euadoszam");
            dl.Szoveg("Bankszámla", p, "bankszam");
            dl.Szoveg("Ügyintéző", p, "ugyintezo");
            dl.Szoveg("Telefon", p, "telefon");
            dl.Szoveg("Fax", p, "fax");
            dl.Szoveg("E-mail", p, "email");
            dl.Szoveg("Megjegyzés", p, "megjegyzes");
            var megjelenik = dl.Jelolo("Megjelenik", p.megjelenik != 0);
            // The group box always starts at its first entry, whatever groups the partner is
            // already in.
            var csoport = dl.Mezo("Csoport", new ComboBox { ItemsSource = adat.cs, DisplayMemberPath = "pcsnev", SelectedIndex = 0 });
            if (!dl.Megnyit()) return;
            p.megjelenik = (short)(megjelenik.IsChecked == true ? 1 : 0);
            // A new partner takes the group inside PartnerMuv; a stored one sends 0 there and
            // joins the group afterwards.
            int pcsid = (csoport.SelectedItem as pcsoptip).pcstipid;
            adat.pcstipid = pid == 0 ? pcsid : 0;
            int id = dbclient.PartnerMuv(null, adat, (short)(pid == 0 ? MuvFajta.New : MuvFajta.Modi));
            // An id above 0 means PartnerMuv saved the partner. A new partner, or a stored one
            // left at group 0, needs nothing more. Otherwise PartnerCsoportModi must also succeed,
            // or the error message shows even though the partner data was already saved.
            if (id > 0 && (pid == 0 || pcsid == 0 || dbclient.PartnerCsoportModi(id, pcsid, 1, 1)))
            {
                // The answered id is reselected after the reload, which also covers a new
                // partner's fresh id.
                partnerid = id;
                Betolt();
            }
            else MessageBox.Show("Hiba a partner műveletnél!");
        }

        /// <summary>PartnerMuv deletes through partner_torol, which keeps a partner in use and answers 0.</summary>
        private void btn_del_Click(object sender, RoutedEventArgs e)
        {
            if (!(dgItems.SelectedItem is PartnerDisplay dsp)) return;
            if (MessageBox.Show("Biztosan törli?", "Törlés", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;
            // Only the id is sent. An answer of 1 means deleted, 0 means in use, and anything else
            // is an error.
            int res = dbclient.PartnerMuv(null, new PartnerModiAdat { p = new partner { partnerid = dsp.partnerid } }, (short)MuvFajta.Torol);
            if (res == 1) Betolt();
            else MessageBox.Show(res == 0 ? "A partner használatban van, nem törölhető!" : "Hiba a partner műveletnél!");
        }

        private void btn_import_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog { Filter = "Partnerek (*.xml;*.xls)|*.xml;*.xls" };
            if (dlg.ShowDialog() != true) return;
            // On a failed import the list is left as it was and an error message is shown.
            if (dbclient.PartnerImport(dlg.FileName)) Betolt();
            else MessageBox.Show("Hiba a partnerek importjánál!");
        }
    }
}
