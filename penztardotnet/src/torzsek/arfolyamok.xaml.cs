/*
 * One screen serves three linked masters: the currency and bank combo boxes drive the rate grid
 * through cb_SelectionChanged, and every successful rate write calls it too. Devizak and Bankok
 * reload their combo box and reselect by key, falling back to the first item, while the grid
 * reselects the date kept in devdat. Currency and bank edits go through popup dialogs and
 * DevizatipMuv or BanktipMuv. Rate edits, the Excel import and the MNB download write through
 * ArfolyamMuv or MnbExcelimport and end in Beolvasva, which refreshes the grid or reports the
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using Penztar.www.mnb.hu.webservices;

namespace penztardotnet.torzsek
{
    /// <summary>
    /// Devizák és bankok (új, módosítás, törlés), a kiválasztott deviza és bank árfolyamai dátum
    /// szerint (új, módosítás), MNB árfolyamlap importja és MNB letöltés a datumtol-datumig időszakra.
    /// </summary>
    public partial class arfolyamok : UserControl
    {
        private penztardataprovider dbclient = new penztardataprovider();
        // The date of the rate saved last, reselected after the reload.
        private DateTime devdat;

        public arfolyamok()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                // Both dates start at today; the imports also fall back to today when a picker is
                // cleared.
                datumtol.SelectedDate = datumig.SelectedDate = DateTime.Today;
                // Devizak(null) and Bankok(0) ask for the first currency and bank, as the delete
                // handlers do after a successful delete.
                Devizak(null);
                Bankok(0);
            };
        }

        /// <summary>
        /// Both follow the current combo selection, so they are null while a list is empty or
        /// nothing is selected; Bank unwraps the display item's dt.
        /// </summary>
        devizatip Deviza => cb_devtip.SelectedItem as devizatip;
        bank Bank => (cb_bank.SelectedItem as banktipdispl)?.dt;

        void Devizak(string devrovnev)
        {
            List<devizatip> l = dbclient.GetAllDevizatip();
            cb_devtip.ItemsSource = l;
            // Reselects the currency with the given code, for example the one just saved, else the
            // first; an empty list leaves nothing selected.
            cb_devtip.SelectedItem = l.Find(x => x.devrovnev == devrovnev) ?? l.FirstOrDefault();
        }

        void Bankok(int bankid)
        {
            List<banktipdispl> l = dbclient.GetAllBanktip();
            cb_bank.ItemsSource = l;
            // Reselects the bank whose id BanktipMuv answered, else the first.
            cb_bank.SelectedItem = l.Find(x => x.dt.bankid == bankid) ?? l.FirstOrDefault();
        }

        /// <summary>
        /// Reloads the rates of the chosen currency and bank; called with null arguments after saves.
        /// </summary>
        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A rate needs both a currency and a bank. Without either, new is disabled and the
            // grid gets an empty list, because btn_uj.IsEnabled serves as the condition below.
            btn_devmodi.IsEnabled = btn_devdel.IsEnabled = Deviza != null;
            btn_bankmodi.IsEnabled = btn_bankdel.IsEnabled = Bank != null;
            btn_uj.IsEnabled = Deviza != null && Bank != null;
            List<arfolyam> l = btn_uj.IsEnabled ? dbclient.GetAllArfolyam(Deviza.devrovnev, Bank.bankid) : new List<arfolyam>();
            dgItems.ItemsSource = l;
            // devdat holds the date of the last saved rate. Before any save it is the default
            // DateTime, matches nothing, and the first rate is selected.
            dgItems.SelectedItem = l.Find(x => x.devdat == devdat) ?? l.FirstOrDefault();
            if (dgItems.SelectedItem != null) dgItems.ScrollIntoView(dgItems.SelectedItem);
            btn_modi.IsEnabled = dgItems.SelectedItem != null;
        }

        private void dgItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btn_modi.IsEnabled = dgItems.SelectedItem != null;
        }

        private void btn_devuj_Click(object sender, RoutedEventArgs e) => Devizapopup(null);
        private void btn_devmodi_Click(object sender, RoutedEventArgs e) => Devizapopup(Deviza);

        /// <summary>
        /// With null the popup opens empty for a new currency; otherwise it is prefilled from dt.
        /// </summary>
        void Devizapopup(devizatip dt)
        {
            DevtipPopup popup = new DevtipPopup();
            popup.txtTitle.Text = dt == null ? "Új deviza" : "Deviza módosítás " + dt.devrovnev;
            if (dt != null)
            {
                // The code is the key DevizatipMuv updates by, so it stays.
                popup.tb_devrovnev.Text = dt.devrovnev;
                popup.tb_devrovnev.IsEnabled = false;
                popup.tb_devnev.Text = dt.devnev;
                // hasznalt passes through the popup into the saved object, so a modify keeps the
                // usage flag.
                popup.hasznalt = dt.hasznalt;
            }
            popup.Owner = Application.Current.MainWindow;
            if (popup.ShowDialog() != true) return;
            // The saved object is built from the popup's trimmed texts, not from dt, so dt stays
            // as loaded if the save fails.
            devizatip uj = new devizatip { devrovnev = popup.tb_devrovnev.Text.Trim(), devnev = popup.tb_devnev.Text.Trim(), hasznalt = popup.hasznalt };
            // The duplicate check runs only for new currencies, against the loaded list, with an
            // exact comparison: "usd" and "USD" count as different.
            if (dt == null && (cb_devtip.ItemsSource as List<devizatip>).Exists(x => x.devrovnev == uj.devrovnev))
                MessageBox.Show("Ez a deviza már létezik!");
            else if (dbclient.DevizatipMuv(uj, (short)(dt == null ? MuvFajta.New : MuvFajta.Modi)))
                Devizak(uj.devrovnev);
            else
                MessageBox.Show("Hiba a deviza műveletnél!");
        }

        private void btn_devdel_Click(object sender, RoutedEventArgs e)
        {
            // The else-if chain ends in exactly one outcome: in use, cancelled, deleted (reload
            // with the first currency), or failed.
            if (Deviza == null) return;
            // Saving a posting flags its currency as used (Hasznalttatesz).
            if (Deviza.hasznalt == 1) MessageBox.Show("A deviza használatban van, nem törölhető!");
            else if (MessageBox.Show("Biztosan törli? Az árfolyamai is törlődnek.", "Törlés", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;
            else if (dbclient.DevizatipMuv(Deviza, (short)MuvFajta.Torol)) Devizak(null);
            else MessageBox.Show("Hiba a deviza műveletnél!");
        }

        private void btn_bankuj_Click(object sender, RoutedEventArgs e) => Bankpopup(null);
        private void btn_bankmodi_Click(object sender, RoutedEventArgs e) => Bankpopup(Bank);

        void Bankpopup(bank b)
        {
            BanktipPopup popup = new BanktipPopup();
            popup.txtTitle.Text = b == null ? "Új bank" : "Bank módosítás " + b.rnev;
            if (b != null)
            {
                // The id travels through the popup so a modify saves the same record; a new bank
                // keeps the popup's own value.
                popup.bankid = b.bankid;
                popup.hasznalt = b.hasznalt;
                // BanktipMuv does not change the display name.
                popup.tb_rnev.Text = b.rnev;
                popup.tb_rnev.IsEnabled = false;
                popup.tb_banknev.Text = b.banknev;
            }
            popup.Owner = Application.Current.MainWindow;
            if (popup.ShowDialog() != true) return;
            // BanktipMuv answers the bank's id, negative on failure, and Bankok reselects that id.
            int id = dbclient.BanktipMuv(new bank { bankid = popup.bankid, rnev = popup.tb_rnev.Text.Trim(), banknev = popup.tb_banknev.Text.Trim(), hasznalt = popup.hasznalt }, (short)(b == null ? MuvFajta.New : MuvFajta.Modi));
            if (id >= 0) Bankok(id);
            else MessageBox.Show("Hiba a bank műveletnél!");
        }

        private void btn_bankdel_Click(object sender, RoutedEventArgs e)
        {
            // A delete succeeds when BanktipMuv answers 0, unlike new and modify, which answer the
            // id.
            if (Bank == null) return;
            // Saving a posting flags its bank as used (Hasznalttatesz).
            if (Bank.hasznalt == 1) MessageBox.Show("A bank használatban van, nem törölhető!");
            else if (MessageBox.Show("Biztosan törli? Az árfolyamai is törlődnek.", "Törlés", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;
            else if (dbclient.BanktipMuv(Bank, (short)MuvFajta.Torol) == 0) Bankok(0);
            else MessageBox.Show("Hiba a bank műveletnél!");
        }

        private void btn_uj_Click(object sender, RoutedEventArgs e) => Arfpopup(null);
        private void btn_modi_Click(object sender, RoutedEventArgs e) => Arfpopup(dgItems.SelectedItem as arfolyam);

        void Arfpopup(arfolyam a)
        {
            // A rate belongs to the selected currency and bank, so nothing opens without both.
            if (Deviza == null || Bank == null) return;
            ArftipPopup popup = new ArftipPopup();
            popup.txtTitle.Text = a == null ? "Új árfolyam" : "Árfolyam módosítás";
            popup.Devnev = Deviza.devnev;
            popup.Devrovnev = Deviza.devrovnev;
            popup.Banknev = Bank.banknev;
            popup.Bankid = Bank.bankid;
            // A new rate defaults to today.
            popup.dp_devdat.SelectedDate = a == null ? DateTime.Today : a.devdat;
            if (a != null)
            {
                // The date is part of the key, so a modify keeps it.
                popup.dp_devdat.IsEnabled = false;
                // The decimal rates are edited in double fields and converted back on save, so
                // digits a double cannot hold are lost.
                popup.ntb_devertv.Value = (double)a.devertv;
                popup.ntb_devertk.Value = (double)a.devertk;
                popup.ntb_deverte.Value = (double)a.deverte;
            }
            popup.Owner = Application.Current.MainWindow;
            // A cleared date picker counts as a cancel.
            if (popup.ShowDialog() != true || popup.dp_devdat.SelectedDate == null) return;
            // Set before the save so the reload reselects this date; the time part is dropped.
            devdat = popup.dp_devdat.SelectedDate.Value.Date;
            // The currency and bank saved are those copied into the popup when it opened. New and
            // modify use the same ArfolyamMuv call.
            Beolvasva(dbclient.ArfolyamMuv(new arfolyam
            {
                devrovnev = popup.Devrovnev, bankid = popup.Bankid, devdat = devdat,
                devertv = (decimal)popup.ntb_devertv.Value, devertk = (decimal)popup.ntb_devertk.Value, deverte = (decimal)popup.ntb_deverte.Value
            }));
        }

        private void btn_excel_Click(object sender, RoutedEventArgs e)
        {
            // The file is imported for the range datumtol to datumig, each defaulting to today,
            // with the wait cursor shown meanwhile.
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog { Filter = "Excel|*.xls;*.xlsx" };
            if (dlg.ShowDialog() != true) return;
            using (new StackedCursorOverride(Cursors.Wait))
                Beolvasva(dbclient.MnbExcelimport(datumtol.SelectedDate ?? DateTime.Today, datumig.SelectedDate ?? DateTime.Today, dlg.FileName));
        }

        /// <summary>
        /// Fetches the rates of every stored currency for the date range from the MNB service. As in
        /// MnbExcelimport, they belong to bank 1 and the one value fills all three rates.
        /// </summary>
        private void btn_mnb_Click(object sender, RoutedEventArgs e)
        {
            // The range is sent as yyyy-MM-dd, and the codes of every currency in the combo box
            // are joined by commas.
            var keres = new GetExchangeRatesRequestBody
            {
                startDate = (datumtol.SelectedDate ?? DateTime.Today).ToString("yyyy-MM-dd"),
                endDate = (datumig.SelectedDate ?? DateTime.Today).ToString("yyyy-MM-dd"),
                currencyNames = string.Join(",", (cb_devtip.ItemsSource as List<devizatip>).Select(x => x.devrovnev))
            };
            try
            {
                using (new StackedCursorOverride(Cursors.Wait))
                using (var cli = new MNBArfolyamServiceSoapClient())
                {
                    // Each Rate inside a Day gives one arfolyam, dated by the day and coded by its
                    // curr attribute. A comma decimal mark is turned into a point first, so
                    // "312,5" parses as 312.5.
                    var sorok = from d in XDocument.Parse(cli.GetExchangeRates(keres).GetExchangeRatesResult).Descendants("Day")
                                from r in d.Elements("Rate")
                                let ertek = decimal.Parse(r.Value.Replace(',', '.'), CultureInfo.InvariantCulture)
                                select new arfolyam { bankid = 1, devrovnev = (string)r.Attribute("curr"), devdat = DateTime.Parse((string)d.Attribute("date"), CultureInfo.InvariantCulture), devertk = ertek, deverte = ertek, devertv = ertek };
                    // The query runs at ToArray, so a parse error is raised before ArfolyamMuv and
                    // nothing is written; all rates then go in one call.
                    Beolvasva(dbclient.ArfolyamMuv(sorok.ToArray()));
                }
            }
            catch (Exception ex)
            {
                // Service, XML and number errors are shown in a message titled MNB.
                MessageBox.Show(ex.Message, "MNB");
            }
        }

        void Beolvasva(bool ok)
        {
            // Rate writes refresh only the grid, which reselects devdat; imports leave devdat
            // unchanged.
            if (ok) cb_SelectionChanged(null, null);
            else MessageBox.Show("Hiba az árfolyam műveletnél!");
        }
    }
}
