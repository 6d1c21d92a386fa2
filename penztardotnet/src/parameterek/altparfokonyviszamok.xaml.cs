/*
 * Edits six account text fields of one period, stored in the period's parameter text under keys
 * equal to the field names, plus a currency per account under keys built from "szamlaszam".
 * Changing the period reads pending field edits back and compares them with the copy last loaded
 * or saved. If they differ, it offers to save them, then loads the new period's text and chart of
 * accounts. The currency popup edits its rows in memory and only its btnPopupK path writes them
 * into hpparam. Only the save button or a confirmed period switch stores hpparam in the database.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace penztardotnet.parameterek
{
    /// <summary>
    /// Interaction logic for altparfokonyviszamok.xaml
    /// </summary>
    public partial class altparfokonyviszamok : UserControl
    {
        private penztardataprovider dbclient;
        /// <summary>
        /// Holds both the six field values and the per-account currency keys of the loaded period.
        /// </summary>
        private string hpparam;
        /// <summary>
        /// Baseline for change detection; currency choices confirmed in the popup also count as
        /// changes.
        /// </summary>
        private string hpparam_save;
        private List<szamlatukor> tukor;
        private List<afatip> afak;
        /// <summary>
        /// Stays 0 until the first period is loaded, which is what the selection handler tests.
        /// </summary>
        private int idoszak_azonosito;

        public altparfokonyviszamok()
        {
            dbclient = new penztardataprovider();
            hpparam = String.Empty;
            hpparam_save = String.Empty;
            idoszak_azonosito = 0;
            InitializeComponent();
        }

        /// <summary>
        /// The active period is selected if it is listed, otherwise the first one; the resulting
        /// selection change does the loading.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            afak = dbclient.GetAllAfakulcs();
            comboBoxidoszak.ItemsSource = prgvar.idoszakok;
            comboBoxidoszak.DisplayMemberPath = ConstList.idoszakmegjelenites;
            if ((comboBoxidoszak.ItemsSource as List<idoszakwidthparams>).Count > 0)
            {
                if (prgvar.Aktidoszak_id == 0)
                {
                    comboBoxidoszak.SelectedIndex = 0;
                }
                else
                {
                    idoszakwidthparams dat = prgvar.idoszakok.Find(dsp => dsp.idoszak_azonosito == prgvar.Aktidoszak_id);
                    if (dat != null)
                        comboBoxidoszak.SelectedItem = dat;
                    else
                        comboBoxidoszak.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// The first load skips the prompt because no period is loaded yet. After that, pending
        /// edits are read back first so they can be offered for saving before the new period
        /// replaces them.
        /// </summary>
        private void comboBoxidoszak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (idoszak_azonosito != 0)
            {
                ertekvesz();
                if (hpparam != hpparam_save)
                {
                    if (MessageBox.Show(Application.Current.MainWindow, "A paraméterek tartalma megváltozott, elmenti?", "Idõszak váltás", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        if (!dbclient.SaveParam(idoszak_azonosito, hpparam))
                            MessageBox.Show("Hiba a paraméterek mentése során");
                        else
                            hpparam_save = hpparam;
                    }
                }
            }
            idoszak_azonosito = (comboBoxidoszak.SelectedItem as idoszakwidthparams).idoszak_azonosito;
            hpparam = dbclient.GetIdoszakParam(idoszak_azonosito);
            hpparam_save = hpparam;
            // The new period's chart of accounts is handed to every field before ertekad fills
            // their text.
            tukor = dbclient.GetAllSzamlatukor(idoszak_azonosito, true);
            kt_belf_vevo_fkszamok.tukor = tukor;
            kt_belf_szall_fkszamok.tukor = tukor;
            kt_eu_vevo_fkszamok.tukor = tukor;
            kt_eu_szall_fkszamok.tukor = tukor;
            kt_kulf_vevo_fkszamok.tukor = tukor;
            kt_kulf_szall_fkszamok.tukor = tukor;
            ertekad();
        }

        /// <summary>
        /// Reads each field from hpparam by its fixed key, passing an empty fallback.
        /// </summary>
        private void ertekad()
        {
            kt_belf_vevo_fkszamok.Text = strproc.FindStringParam(hpparam, "kt_belf_vevo_fkszamok", "");
            kt_belf_szall_fkszamok.Text = strproc.FindStringParam(hpparam, "kt_belf_szall_fkszamok", "");
            kt_eu_vevo_fkszamok.Text = strproc.FindStringParam(hpparam, "kt_eu_vevo_fkszamok", "");
            kt_eu_szall_fkszamok.Text = strproc.FindStringParam(hpparam, "kt_eu_szall_fkszamok", "");
            kt_kulf_vevo_fkszamok.Text = strproc.FindStringParam(hpparam, "kt_kulf_vevo_fkszamok", "");
            kt_kulf_szall_fkszamok.Text = strproc.FindStringParam(hpparam, "kt_kulf_szall_fkszamok", "");
        }

        /// <summary>
        /// Writes only the six field keys back in place, so currency keys set through the popup are
        /// kept.
        /// </summary>
        private void ertekvesz()
        {
            strproc.SetStringParam(ref hpparam, "kt_belf_vevo_fkszamok", kt_belf_vevo_fkszamok.Text);
            strproc.SetStringParam(ref hpparam, "kt_belf_szall_fkszamok", kt_belf_szall_fkszamok.Text);
            strproc.SetStringParam(ref hpparam, "kt_eu_vevo_fkszamok", kt_eu_vevo_fkszamok.Text);
            strproc.SetStringParam(ref hpparam, "kt_eu_szall_fkszamok", kt_eu_szall_fkszamok.Text);
            strproc.SetStringParam(ref hpparam, "kt_kulf_vevo_fkszamok", kt_kulf_vevo_fkszamok.Text);
            strproc.SetStringParam(ref hpparam, "kt_kulf_szall_fkszamok", kt_kulf_szall_fkszamok.Text);
        }

        /// <summary>
        /// Opens the currency popup with the foreign customer and supplier accounts of the period,
        /// each with its currency as the parameters hold it.
        /// </summary>
        private void btn_deviza_Click(object sender, RoutedEventArgs e)
        {
            // The account list is the two field texts joined by a comma, e.g. "311" and "454" give
            // "311,454"; it is taken from the fields as typed, even before ertekvesz has run.
            devizadatagrid.ItemsSource = dbclient.GetAlldevizaszamlaszamdisplay(idoszak_azonosito, kt_kulf_vevo_fkszamok.Text + "," + kt_kulf_szall_fkszamok.Text, hpparam);
            popupDeviza.IsOpen = true;
        }

        /// <summary>
        /// Any button using this handler closes the popup, but only btnPopupK copies each row's
        /// currency into hpparam, under "szamlaszam" plus the row's f01, e.g. f01 "3841" gives key
        /// "szamlaszam3841"; nothing is written to the database here.
        /// </summary>
        private void btnPopupK_Click(object sender, RoutedEventArgs e)
        {
            popupDeviza.IsOpen = false;
            if (sender == btnPopupK)
            {
                foreach (devizaszamlaszamdisplay dso in devizadatagrid.ItemsSource as List<devizaszamlaszamdisplay>)
                {
                    strproc.SetStringParam(ref hpparam, "szamlaszam" + dso.f01, dso.selecteddeviza);
                }
            }

        }

        /// <summary>
        /// hpparam already carries currencies confirmed in the popup, so they are saved together
        /// with the fields; the baseline moves only on success.
        /// </summary>
        private void btn_saver_Click(object sender, RoutedEventArgs e)
        {
            ertekvesz();
            if (!dbclient.SaveParam(idoszak_azonosito, hpparam))
                MessageBox.Show("Hiba a paraméterek mentése során");
            else
            {
                hpparam_save = hpparam;
                MessageBox.Show("A paraméterek módosítása elmentve.");
            }

        }

        /// <summary>
        /// Handles the per-row currency combos in the popup grid: the matching row gets the
        /// devrovnev of the chosen currency. A null selection is ignored, so the row keeps its
        /// earlier currency. The change reaches hpparam only through btnPopupK.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each row combo's Tag carries its row's f01, which identifies the row to update.
            string selectedpopitemtag = (sender as ComboBox).Tag.ToString();
            if ((sender as ComboBox).SelectedItem != null)
            {
                foreach (devizaszamlaszamdisplay dso in devizadatagrid.ItemsSource as List<devizaszamlaszamdisplay>)
                {
                    if (dso.f01 == selectedpopitemtag)
                        dso.selecteddeviza = ((sender as ComboBox).SelectedItem as devizatipdispl).devrovnev;
                }
            }
        }
    }
}
