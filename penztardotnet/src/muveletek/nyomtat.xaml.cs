/*
 * Lets the user pick a period, a cash desk and a direction, lists the matching voucher headers in
 * `dgItemsfej`, and prints a voucher-number range as a PDF. On load it fills both combo boxes and
 * preselects the active period and the default cash desk. Only after that does it attach the
 * change handlers and load the grid once. Any later change of period, desk or radio button reloads
 * the grid. Printing records the selected header's id in `aktpenztarfejid`, so the reload that
 * follows the print reselects that row.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Thickness = System.Windows.Thickness;
using System.Windows.Media.Animation;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace penztardotnet.muveletek
{
    public partial class nyomtat : System.Windows.Controls.UserControl
    {
        private penztardataprovider dbclient;
        /// <summary>
        /// Header id remembered at the last print; 0 means none, so a reload selects the first row.
        /// </summary>
        private int aktpenztarfejid;
        public nyomtat()
        {
           dbclient = new penztardataprovider();
           aktpenztarfejid = 0;
           InitializeComponent();
           this.Loaded += nyomtat_Loaded;
        }

        void nyomtat_Loaded(object sender, RoutedEventArgs e)
        {
            comboBoxidoszak.ItemsSource = prgvar.idoszakok;
            comboBoxidoszak.DisplayMemberPath = ConstList.idoszakmegjelenites;
            // With an empty period list nothing is selected, and `dgItemsfej_load` then returns
            // without filling the grid.
            if ((comboBoxidoszak.ItemsSource as List<idoszakwidthparams>).Count > 0)
        {
            if (prgvar.Aktidoszak_id == 0)
            {
                comboBoxidoszak.SelectedIndex = 0;
            }
            else
            {
                // For example, with `Aktidoszak_id` 5 the period whose `idoszak_azonosito` is 5 is
                // selected. If there is no such period, the first one is selected.
                idoszakwidthparams item = prgvar.idoszakok.Find(dsp =>
                dsp.idoszak_azonosito == prgvar.Aktidoszak_id);
                if (item != null)
                {
                    comboBoxidoszak.SelectedItem = item;
                }
                else
                {
                    comboBoxidoszak.SelectedIndex = 0;
                }
            }
        }

            comboBoxpenztarak.ItemsSource = dbclient.GetAllHppenztarAktiv();
            comboBoxpenztarak.DisplayMemberPath = "penztarnev";

            // When the default desk id is not positive, no desk is preselected, and the grid stays
            // empty until the user picks one.
            if (prgvar.defpenztar.hppenztarid > 0)
            {
                hppenztar item = (comboBoxpenztarak.ItemsSource as List<hppenztar>).Find(x => x.hppenztarid == prgvar.defpenztar.hppenztarid);
                if (item != null) comboBoxpenztarak.SelectedItem = item; else comboBoxpenztarak.SelectedIndex = 0;
            }

            // Attached after the preselection above, so those assignments do not trigger loads;
            // the single explicit load at the end fills the grid.
            comboBoxidoszak.SelectionChanged += comboBoxidoszak_SelectionChanged;
            comboBoxpenztarak.SelectionChanged += comboBoxidoszak_SelectionChanged;
            radioButton1.Checked += radioButton1_Checked;
            radioButton1.Unchecked += radioButton1_Checked;
            radioButton2.Checked += radioButton1_Checked;
            radioButton2.Unchecked += radioButton1_Checked;
            dgItemsfej_load();
        }

        private void radioButton1_Checked(object sender, RoutedEventArgs e)
        {
           dgItemsfej_load();
        }


        void comboBoxidoszak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           dgItemsfej_load();
        }

        /// <summary>
        /// Needs both a cash desk and a period selected; otherwise it leaves the grid untouched.
        /// The flag is 1 for "Bevétel" (receipts) and 0 for "Kiadás" (payments).
        /// </summary>
        private void dgItemsfej_load()
        {
            hppenztar aktpenztar = comboBoxpenztarak.SelectedItem as hppenztar;
            if (aktpenztar == null)
                return;
            idoszakwidthparams aktidoszakwidth = comboBoxidoszak.SelectedItem as idoszakwidthparams;
            if (aktidoszakwidth == null)
                return;

            // The old list is unbound before the freshly fetched list is assigned.
            this.dgItemsfej.ItemsSource = null;
            this.dgItemsfej.ItemsSource = dbclient.GetAllPenztarfej(aktpenztar.hppenztarid, aktidoszakwidth.idoszak_azonosito,
              (short)((this.radioButton1.IsChecked == true) ? 1 : 0));
            if ((this.dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Count > 0)
            {
                // Restores the remembered row, or falls back to the first row when it is absent
                // from the new list. `UpdateLayout` runs before `ScrollIntoView` so the rows exist
                // for the grid to scroll to.
                if (aktpenztarfejid != 0)
                {
                    penztarfejdisplay_gridhez item = (this.dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Find(dsp => dsp.penztarfejid == aktpenztarfejid);
                    if (item != null)
                    {
                        this.dgItemsfej.SelectedItem = item;
                        this.dgItemsfej.UpdateLayout();
                        this.dgItemsfej.ScrollIntoView(this.dgItemsfej.SelectedItem, this.dgItemsfej.Columns[0]);
                    }
                    else
                    {
                        this.dgItemsfej.SelectedIndex = 0;
                        this.dgItemsfej.UpdateLayout();
                        this.dgItemsfej.ScrollIntoView(this.dgItemsfej.SelectedItem, this.dgItemsfej.Columns[0]);
                    }
                }
                else
                {
                    this.dgItemsfej.SelectedIndex = 0;
                    this.dgItemsfej.UpdateLayout();
                    this.dgItemsfej.ScrollIntoView(this.dgItemsfej.SelectedItem, this.dgItemsfej.Columns[0]);
                }
            }
        }


        private void btnyomtat_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            penztarfejdisplay_gridhez aktrow = dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            // Kept even when printing fails, since the grid is reloaded afterwards either way.
            if (aktrow != null) aktpenztarfejid = aktrow.penztarfejid;

            idoszakwidthparams aktidoszakwidth = comboBoxidoszak.SelectedItem as idoszakwidthparams;
            if (aktidoszakwidth == null)
                return;
            hpbiz2pdf hpb = new hpbiz2pdf();
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // The range bounds are passed as the raw text of the two boxes, together with the
                // selected period's id.
                System.Collections.Generic.List<penztarfejdisplay> bizonylatok =
                  dbclient.GetAllPenztarBizonylatNyomtatashoz(bizonylat_szamatol.Text, bizonylat_szamaig.Text, aktidoszakwidth.idoszak_azonosito);

                string path = string.Empty;
                // `Allnyomtat` writes the generated file's location into `path` and returns true
                // only when there was something to print.
                if (hpb.Allnyomtat(bizonylatok, ref path))
                {
                    // The wait cursor is cleared before the PDF viewer opens rather than when the
                    // using block ends.
                    Mouse.OverrideCursor = null;
                    prgvar.PdfView(path, false);
                }
                else
                {
                    MessageBox.Show("A nyomtatáshoz nem található adat!");
                }
                // Reloads after printing.
                dgItemsfej_load();
            }
        }

        /// <summary>
        /// Fills an empty range box, the `sender`, with the selected row's `bszamstr`; text already
        /// typed is left as is.
        /// </summary>
        private void bizonylat_szamatol_GotFocus(object sender, RoutedEventArgs e)
        {
            penztarfejdisplay_gridhez blokk = this.dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            if (blokk == null)
                return;
            if (string.IsNullOrEmpty((sender as System.Windows.Controls.TextBox).Text))
            {
                (sender as System.Windows.Controls.TextBox).Text = blokk.bszamstr;
            }
        }
    }
}
