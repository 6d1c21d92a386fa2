/*
 * Keeps two grids in step: TipusBetolt fills the type grid and then runs the type selection
 * handler directly, which loads that type's rates, reselects one and updates the rate buttons.
 * Each new, modify or delete passes the record and a MuvFajta code cast to short to the provider's
 * AfatipusokMuv or AfaMuv. A negative result is shown as an error and nothing is reloaded. Any
 * other result is stored in afatipusid or afatipid as the row to reselect, and the grid concerned
 * is refilled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using penztardotnet.usercontrols;

namespace penztardotnet.torzsek
{
    /// <summary>
    /// VAT types and, beside them, the rates of the selected type by start date: new, modify and
    /// delete of both through torzspopup. A rate on a posting is not deleted, nor a type that has
    /// rates or postings.
    /// </summary>
    public partial class wind_afatipusok : UserControl
    {
        private penztardataprovider dbclient = new penztardataprovider();
        // The type and the rate reselected after a reload.
        private int afatipusid, afatipid;

        public wind_afatipusok()
        {
            InitializeComponent();
            // Loaded can fire again when the control is shown again, so the types are reread each
            // time and the last selected type is kept by afatipusid.
            Loaded += (s, e) => TipusBetolt();
        }

        void TipusBetolt()
        {
            var lista = dbclient.GetAllAfatipus();
            dgTipus.ItemsSource = lista;
            // When the stored id is not listed, for example on the first load while afatipusid is
            // still 0, the first type is selected, or none on an empty list.
            dgTipus.SelectedItem = lista.Find(x => x.afatipusid == afatipusid) ?? lista.FirstOrDefault();
            // The handler ignores its arguments, so calling it directly keeps the rates and
            // buttons in step even when no event was raised, as with an empty list where the
            // selection stays null.
            dgTipus_SelectionChanged(null, null);
        }

        private void dgTipus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var t = dgTipus.SelectedItem as afatipusok;
            btn_tmodi.IsEnabled = btn_tdel.IsEnabled = btn_uj.IsEnabled = t != null;
            var lista = t == null ? new List<afatip>() : dbclient.GetAllAfatipusAfaja(t.afatipusid);
            dgAfa.ItemsSource = lista;
            dgAfa.SelectedItem = lista.Find(x => x.afatipid == afatipid) ?? lista.FirstOrDefault();
            dgAfa_SelectionChanged(null, null);
        }

        private void dgAfa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btn_modi.IsEnabled = btn_del.IsEnabled = dgAfa.SelectedItem != null;
        }

        private void btn_tuj_Click(object sender, RoutedEventArgs e) => TipusSzerkeszt(new afatipusok(), (short)MuvFajta.New);

        private void btn_tmodi_Click(object sender, RoutedEventArgs e)
        {
            if (dgTipus.SelectedItem is afatipusok t) TipusSzerkeszt(t, (short)MuvFajta.Modi);
        }

        void TipusSzerkeszt(afatipusok adat, short newormodi)
        {
            var dl = new torzspopup(newormodi == (short)MuvFajta.New ? "Új ÁFA típus" : "ÁFA típus módosítása");
            dl.Szoveg("Megnevezés", adat, "afatipus_nev", true);
            // On modify adat is the grid's own item; the bound name reaches it only on OK, so a
            // cancel leaves it unchanged and saves nothing.
            if (dl.Megnyit()) TipusKesz(dbclient.AfatipusokMuv(adat, newormodi));
        }

        private void btn_tdel_Click(object sender, RoutedEventArgs e)
        {
            if (!(dgTipus.SelectedItem is afatipusok t)) return;
            // dgAfa always holds the rates of the selected type, so a count above 0 means this
            // type has rates.
            if (t.hasznalt == 1 || dgAfa.Items.Count > 0)
                MessageBox.Show("Az ÁFA típusnak kulcsa van vagy használatban van, nem törölhető!");
            else if (MessageBox.Show("Biztosan törli?", "Törlés", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                TipusKesz(dbclient.AfatipusokMuv(t, (short)MuvFajta.Torol));
        }

        void TipusKesz(int id)
        {
            if (id < 0)
            {
                MessageBox.Show("Hiba az ÁFA típus műveletnél!");
                return;
            }
            afatipusid = id;
            TipusBetolt();
        }

        private void btn_uj_Click(object sender, RoutedEventArgs e)
        {
            if (dgTipus.SelectedItem is afatipusok t) AfaSzerkeszt(new afatip { afatipusid = t.afatipusid, ervkezd = DateTime.Today }, (short)MuvFajta.New);
        }

        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            if (dgAfa.SelectedItem is afatip a) AfaSzerkeszt(a, (short)MuvFajta.Modi);
        }

        void AfaSzerkeszt(afatip adat, short newormodi)
        {
            var dl = new torzspopup(newormodi == (short)MuvFajta.New ? "Új ÁFA kulcs" : "ÁFA kulcs módosítása");
            // The rate and the date are not bound, so they reach adat only in the lines after
            // Megnyit, and only on OK.
            var afa = dl.Mezo("Kulcs %", new TextBox.NumericTextBox { Value = Convert.ToDouble(adat.afa) });
            dl.Szoveg("Név a bizonylaton", adat, "afabiznev", true);
            dl.Szoveg("Név a tételen", adat, "afatetnev");
            var ervkezd = dl.Mezo("Érvényesség kezdete", new MDatePicker { SelectedDate = adat.ervkezd });
            if (!dl.Megnyit()) return;
            adat.afa = Convert.ToDecimal(afa.Value);
            // A cleared date picker saves today as the start date.
            adat.ervkezd = ervkezd.SelectedDate ?? DateTime.Today;
            AfaKesz(dbclient.AfaMuv(adat, newormodi));
        }

        private void btn_del_Click(object sender, RoutedEventArgs e)
        {
            if (!(dgAfa.SelectedItem is afatip a)) return;
            // Saving a posting flags its rate as used (Hasznalttatesz).
            if (a.hasznalt == 1)
                MessageBox.Show("Az ÁFA kulcs könyvelési tételen szerepel, nem törölhető!");
            else if (MessageBox.Show("Biztosan törli?", "Törlés", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                AfaKesz(dbclient.AfaMuv(a, (short)MuvFajta.Torol));
        }

        void AfaKesz(int id)
        {
            if (id < 0)
            {
                MessageBox.Show("Hiba az ÁFA kulcs műveletnél!");
                return;
            }
            afatipid = id;
            // Only the rate grid of the current type is refilled; the type grid and its selection
            // stay as they are.
            dgTipus_SelectionChanged(null, null);
        }
    }
}
