/*
 * Lets the user pick a currency from a combo box, shows that currency's cimlet rows in a grid, and
 * adds, edits or deletes them through a modal cimletpopup and dbclient.CimletMuv. Each button sets
 * newoermodi to the operation kind before the shared completion path runs. On success that path
 * reloads the grid by calling the combo's selection handler directly. The certek field carries the
 * saved value across that reload so the saved row can be reselected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace penztardotnet.torzsek
{
    public partial class cimletwind : UserControl
    {
        // Declare the DataProvider object.
        private penztardataprovider dbclient;
        /// <summary>
        /// The list last loaded for the selected currency, bound as the grid's ItemsSource.
        /// </summary>
        private List<cimlet> save;
        /// <summary>
        /// Value of the row just saved; the next reload reads it once and then clears it.
        /// </summary>
        private decimal certek;
        /// <summary>
        /// MuvFajta value of the pending operation, passed to CimletMuv.
        /// </summary>
        private short newoermodi;

        public cimletwind()
        {
            // Instantiate the dataprovider object.
            dbclient = new penztardataprovider();
            certek = 0;
            newoermodi = 0;
            // Required to initialize variables
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(cimletwind_Loaded);
        }
        void cimletwind_Loaded(object sender, RoutedEventArgs e)
        {
            List<devizatip> dtL = dbclient.GetAllDevizatip();
            devizatip dt = new devizatip();
            dt.devnev = "Ft";
            dt.devrovnev = "HUF";
            // The HUF entry is built locally and inserted at index 0, so it is listed ahead of the
            // provider's entries.
            dtL.Insert(0, dt);

            cb_devtip.ItemsSource = dtL;
            cb_devtip.DisplayMemberPath = "devnev";

        }

        private void dgItems_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            cimlet dsp = dgItems.SelectedItem as cimlet;
            btn_modi.IsEnabled = dsp != null;
            btn_del.IsEnabled = dsp != null;

        }
        private void cb_devtip_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            devizatip aktd = cb_devtip.SelectedItem as devizatip;
            if (aktd == null) return;
            // Clearing ItemsSource before assigning the new list drops the old binding and
            // selection first.
            this.dgItems.ItemsSource = null;
            this.save = dbclient.GetAllCimlet(aktd.devrovnev);
            this.dgItems.ItemsSource = save;
            // SelectedIndex visszaállítása
            if ((this.dgItems.ItemsSource as List<cimlet>).Count > 0)
            {
                // A nonzero certek means a save just happened, so the row with that value is
                // reselected, once. Zero, which a delete or an earlier refresh sets, falls back to
                // the first row.
                if (certek != 0)
                {
                    // Both currency and value must match, so saving a 500 row in HUF reselects the
                    // HUF 500 row.
                    cimlet rec = (this.dgItems.ItemsSource as List<cimlet>).Find(x => x.devrovnev == aktd.devrovnev && x.certek == certek);
                    // Reset before the null check, so a value that is not found does not carry
                    // over to a later refresh.
                    certek = 0;
                    if (rec != null)
                    {
                        this.dgItems.SelectedItem = rec;
                        this.dgItems.UpdateLayout();
                        // UpdateLayout first lets the grid generate the rows that ScrollIntoView
                        // needs; Columns[0] assumes the grid has at least one column.
                        this.dgItems.ScrollIntoView(this.dgItems.SelectedItem, this.dgItems.Columns[0]);
                    }
                }
                else
                {
                    this.dgItems.SelectedIndex = 0; this.dgItems.UpdateLayout();
                    this.dgItems.ScrollIntoView(this.dgItems.SelectedItem, this.dgItems.Columns[0]);
                }


            }
            else
            {
                // With an empty list there is no selection to drive dgItems_SelectionChanged, so
                // the buttons are disabled here.
                this.btn_modi.IsEnabled = false;
                this.btn_del.IsEnabled = false;
            }
        }
        private void btn_uj_Click(object sender, RoutedEventArgs e)
        {
            devizatip aktd = cb_devtip.SelectedItem as devizatip;
            if (aktd == null) return;

            cimletpopup popup = new cimletpopup();
            popup.txtTitle.Text = "Új címlet " + aktd.devrovnev;
            newoermodi = (short)MuvFajta.New;
            popup.devrovnev = aktd.devrovnev;
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
            // Only a true DialogResult writes anything; Cancel or closing the window leaves the
            // data untouched.
            if (popup.DialogResult.HasValue && popup.DialogResult.Value) OnCimletDialogClosed(popup);
        }
        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            devizatip aktd = cb_devtip.SelectedItem as devizatip;
            if (aktd == null) return;
            cimlet dsp = dgItems.SelectedItem as cimlet; if (dsp == null) return;

            cimletpopup popup = new cimletpopup();
            popup.txtTitle.Text = "Címlet módosítás " + aktd.devrovnev;
            newoermodi = (short)MuvFajta.Modi;
            popup.devrovnev = aktd.devrovnev;
            popup.cnev.Text = dsp.cnev;
            // The popup edits the value as a double; OnCimletDialogClosed converts it back to
            // decimal.
            popup.certek.Value = Convert.ToDouble(dsp.certek);
            popup.ervkezd.SelectedDate = dsp.ervkezd;
            popup.ervveg.SelectedDate = dsp.ervveg;
            popup.Owner = Application.Current.MainWindow;
            // The value cannot be changed on modify, so the refresh can find the edited row again
            // by certek.
            popup.certek.IsEnabled = false;
            popup.ShowDialog();
            if (popup.DialogResult.HasValue && popup.DialogResult.Value) OnCimletDialogClosed(popup);

        }
        private void OnCimletDialogClosed(Object sender)
        {
            cimletpopup senderwind = sender as cimletpopup;

            cimlet dsp = new cimlet();
            dsp.certek = Convert.ToDecimal(senderwind.certek.Value);
            dsp.cnev = senderwind.cnev.Text;
            // The currency comes from the current combo selection, not from the popup.
            dsp.devrovnev = (cb_devtip.SelectedItem as devizatip).devrovnev;
            dsp.ervkezd = senderwind.ervkezd.SelectedDate;
            dsp.ervveg = senderwind.ervveg.SelectedDate;
            // Set before the provider call so the reload triggered on success can reselect this
            // row.
            certek = dsp.certek;
            // Meghívjuk az UPDATEALL vagy INSERT művelet, ha igen akkor lista vis
            dbclient_cimletMuvCompleted(dbclient.CimletMuv(dsp, newoermodi));
        }
        private void dbclient_cimletMuvCompleted(Boolean Result)
        {
            if (Result)
            {
                // The handler reads only cb_devtip and ignores its arguments, so calling it with
                // nulls works as a plain reload.
                this.cb_devtip_SelectionChanged(null, null);
            }
            else
            {
                MessageBox.Show("Hiba a cimlet muveletnél!");
            }
        }

        private void btn_del_Click(object sender, RoutedEventArgs e)
        {
            cimlet rekord = dgItems.SelectedItem as cimlet; if (rekord == null) return;

            if (MessageBox.Show("Biztosan törli?", "Törlés", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                newoermodi = (short)MuvFajta.Torol;
                // Zero makes the reload after a delete select the first row.
                certek = 0;
                dbclient_cimletMuvCompleted(dbclient.CimletMuv(rekord, newoermodi));
            }
        }
    }
}
