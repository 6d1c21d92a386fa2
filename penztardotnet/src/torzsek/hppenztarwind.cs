/*
 * A user control that lists hppenztar records from penztardataprovider in a grid and offers two
 * popups for the selected record: one edits its fields and one sets its opening value for the
 * active period. The Loaded handler fetches the list and binds it. It also runs again after a
 * successful save, reselecting the record whose id hppenztarid remembers, or the first row when
 * that id is 0. The edit popup is filled from the selected row. On confirm, its fields are read
 * back into a new object and sent to Hppenztarmuv. The opening-value popup reads and writes
 * through NyitoPenztarErtek and NyitoPenztarModi.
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
    public partial class hppenztarwind : UserControl
    {
        penztardataprovider dbclient;
        List<hppenztar> save;
        /// <summary>
        /// Id of the last record opened in either popup. It is 0 until then, so the first load
        /// selects row 0 and later reloads reselect that record.
        /// </summary>
        int hppenztarid;
        public hppenztarwind()
        {
            dbclient = new penztardataprovider();
            hppenztarid = 0;
            InitializeComponent();
            this.Loaded += hppenztarwind_Loaded;
        }

        private void hppenztarwind_Loaded(object sender, RoutedEventArgs e)
        {
            dgItems.ItemsSource = null;
            save = dbclient.GetAllHppenztar();
            dgItems.ItemsSource = save;    
              
            // With an empty list both buttons are disabled, and nothing in this control sets them
            // back to enabled.
            if ((dgItems.ItemsSource as List<hppenztar>).Count > 0)
            {

                if (hppenztarid != 0)
                {
                    hppenztar find = (dgItems.ItemsSource as List<hppenztar>).Find(x => x.hppenztarid == hppenztarid);
                    // If the remembered record is no longer in the list, no row is selected.
                    if (find != null)
                    {
                        dgItems.SelectedItem = find;
                        // UpdateLayout lets the grid generate its rows first, so ScrollIntoView
                        // can reach the selected one.
                        dgItems.UpdateLayout();
                        dgItems.ScrollIntoView(dgItems.SelectedItem, dgItems.Columns[0]);
                    }
                }
                else
                {
                    dgItems.SelectedIndex = 0;
                    dgItems.UpdateLayout();
                    dgItems.ScrollIntoView(dgItems.SelectedItem, dgItems.Columns[0]);
                                                
                }
            }
            else
            {
                btn_modi.IsEnabled = false;
                btn_nyit.IsEnabled = false;
            }
        }

        private void dgItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            hppenztar akt = dgItems.SelectedItem as hppenztar;
            if (akt == null)
                return;
            // When Vanbizonylatapenztarban is true for this record, betujel and devrovnev are
            // disabled in the popup and so cannot be changed.
            bool hasznalt = dbclient.Vanbizonylatapenztarban(akt.hppenztarid);

            hppenztarpopup dl = new hppenztarpopup();
            dl.txtTitle.Text = res.hppenztar;
            dl.devrovnevstr = akt.devrovnev;
            dl.penztarnev.Text = akt.penztarnev;
            dl.telephelycim.Text = akt.telephelycim;
            dl.betujel.Text = akt.betujel;
            dl.szamlaszamstr = akt.szamlaszam;
            // hasznalt_penztar is numeric: only 1 shows as checked. On save, Convert.ToInt16 turns
            // true into 1, and false or an unset state into 0.
            dl.hasznalt_penztar.IsChecked = akt.hasznalt_penztar == 1;
            dl.hppenztarid = akt.hppenztarid;
            dl.betujel.IsEnabled = !hasznalt;
            dl.devrovnev.IsEnabled = !hasznalt;
            dl.Owner = Application.Current.MainWindow;
            dl.ShowDialog();
            // Stored even if the dialog is cancelled, so the next reload reselects this record.
            hppenztarid = akt.hppenztarid;
            if (dl.DialogResult.HasValue && dl.DialogResult.Value)
                OnHppenztarDialogClosed(dl);
        }
        private void OnHppenztarDialogClosed(object sender)
        {
            hppenztarpopup penztardl = sender as hppenztarpopup;
            hppenztar mod = new hppenztar();
            mod.betujel = penztardl.betujel.Text;
            // devrovnev comes from the devizatip item selected in the popup's combo box, not from
            // the devrovnevstr used to fill it.
            mod.devrovnev = (penztardl.devrovnev.SelectedItem as devizatip).devrovnev;
            mod.hasznalt_penztar = Convert.ToInt16(penztardl.hasznalt_penztar.IsChecked);
            mod.hppenztarid = penztardl.hppenztarid;
            mod.penztarnev = penztardl.penztarnev.Text;
            mod.szamlaszam = penztardl.szamlaszam.Text;
            mod.telephelycim = penztardl.telephelycim.Text;
            // Hppenztarmuv runs synchronously, and its bool result goes straight to the completion
            // handler.
            dbclient_hppenztarMuvCompleted(dbclient.Hppenztarmuv(mod));
        }
        private void dbclient_hppenztarMuvCompleted(bool Result)
        {
            if (Result)
                {
                // On success, the Loaded handler is called directly with null arguments, which it
                // does not use, to reload and reselect.
                hppenztarwind_Loaded(null, null);
            }
            else
            {
                MessageBox.Show(res.adatbaziskapcsolatihiba);
            }            
        }
        private void btn_nyit_Click(object sender, RoutedEventArgs e)
        {
            hppenztar akt = dgItems.SelectedItem as hppenztar;
            if (akt == null)
                return;

            // The stored opening value for the active period and the selected record is read
            // first, so the popup starts from it.
            double nyit =dbclient.NyitoPenztarErtek(prgvar.Aktidoszak.idoszak_azonosito, akt.hppenztarid);
            hpnyitopopup d = new hpnyitopopup();
            d.inev.Text = res.hppenztar+ akt.penztarnev + res.azevidoszak+prgvar.Aktidoszak.idoszak_nev;
            d.nyitoertek.Value = nyit;
            d.Owner = Application.Current.MainWindow;
            d.ShowDialog();
            hppenztarid = akt.hppenztarid;
            if (d.DialogResult.HasValue && d.DialogResult.Value)
            {
                // A value is written only when the dialog is confirmed. On failure a message is
                // shown, and the grid is not reloaded in either case.
                if (!dbclient.NyitoPenztarModi(prgvar.Aktidoszak.idoszak_azonosito, akt.hppenztarid, d.nyitoertek.Value))
                    MessageBox.Show(res.adatbaziskapcsolatihiba);
            }


        }

    }


}
