/*
 * Edits the miscellaneous parameters of one accounting period, which are held as one parameter
 * text per period. The period combo drives the whole control. Picking a period first reads the
 * controls back into the current text and offers to save it if it differs from the copy last
 * loaded or saved. It then loads the new period's text and pushes it into the controls. ertekad
 * and ertekvesz map every CheckBox, ComboBox and NumericTextBox placed directly in fogrid by its
 * Name, so a control added there is stored under its own name with no further code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;

namespace penztardotnet.parameterek
{
    /// <summary>
    /// Interaction logic for altparegyeb.xaml
    /// </summary>
    public partial class altparegyeb : UserControl
    {
        private penztardataprovider dbclient;
        /// <summary>
        /// Parameter text of the loaded period; it stays empty until the first load, which lets the
        /// selection handler skip the save prompt.
        /// </summary>
        private string hpparam;
        /// <summary>
        /// Copy of hpparam as last loaded or saved; a plain string comparison against it is the
        /// only change detection.
        /// </summary>
        private string hpparam_save;
        private List<szamlatukor> tukor;
        /// <summary>
        /// Period whose parameters hpparam holds and SaveParam writes to.
        /// </summary>
        private int idoszak_azonosito;

        public altparegyeb()
        {
            dbclient = new penztardataprovider();
            hpparam = String.Empty;
            hpparam_save = String.Empty;
            idoszak_azonosito = 0;
            InitializeComponent();
        }

        /// <summary>
        /// Selecting an item here raises comboBoxidoszak_SelectionChanged, which does the loading;
        /// with an empty period list nothing is selected and the controls stay unfilled.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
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

        private void comboBoxidoszak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(hpparam))
            {
                // The controls still show the old period, so they are read back before the
                // comparison; declining the prompt drops those edits, since hpparam is overwritten
                // below.
                ertekvesz();
                if (hpparam != hpparam_save)
                {
                    if (MessageBox.Show(Application.Current.MainWindow, "A paraméterek tartalma megváltozott, elmenti?", "Idõszak váltás", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        // The baseline moves only on a successful save, but the period switch goes
                        // ahead either way.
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
            tukor = dbclient.GetAllSzamlatukor(idoszak_azonosito, true);
            kt_fifo_bank.ItemsSource = dbclient.GetAllBanktip(); //előszőr feltöltöm az értékekkel a kitöltés elõtt, különben nem lesz egy elemem sem null esetén
            kt_fifo_bank.DisplayMemberPath = "displ";
            ertekad();
            // The bank combo is filled and selected regardless, but is editable only when
            // Van500asprogramkod reports true for the period.
            kt_fifo_bank.IsEnabled = dbclient.Van500asprogramkod(idoszak_azonosito);
        }

        /// <summary>
        /// Pushes hpparam into the controls; the third argument of each Find call is the fallback
        /// passed along: true for check boxes, 0 for combos, 1 for numeric boxes.
        /// </summary>
        private void ertekad()
        {
            XElement tmp = XElement.Parse(hpparam);
            IEnumerable<CheckBox> childrenchbox = fogrid.Children.OfType<CheckBox>();
            foreach (CheckBox chbox in childrenchbox)
            {
                chbox.IsChecked = strproc.FindBooleanParam(hpparam, chbox.Name, true);
            }
            IEnumerable<ComboBox> childrenccbox = fogrid.Children.OfType<ComboBox>();
            foreach (ComboBox ccbox in childrenccbox)
            {
                if (ccbox != comboBoxidoszak)
                {
                    ccbox.SelectedIndex = strproc.FindIntegerParam(hpparam, ccbox.Name, 0);
                    // ertekvesz stores -1 for a combo with no selection, so reading it back would
                    // leave it empty; the first item is chosen instead.
                    if (ccbox.SelectedIndex == -1)
                        ccbox.SelectedIndex = 0;
                }
                // kt_fifo_bank has just gone through the index branch, but its stored value is a
                // bank id, so the selection is redone by matching dt.bankid; an unknown id leaves
                // the combo empty.
                if (ccbox == kt_fifo_bank)
                {
                    int id = strproc.FindIntegerParam(hpparam, ccbox.Name, 0);
                    banktipdispl dat = (kt_fifo_bank.ItemsSource as List<banktipdispl>).Find(x => x.dt.bankid == id);
                    if (dat != null)
                        ccbox.SelectedItem = dat;
                    else
                        ccbox.SelectedItem = null;
                }
            }
            IEnumerable<TextBox.NumericTextBox> childrentbox = fogrid.Children.OfType<TextBox.NumericTextBox>();
            foreach (TextBox.NumericTextBox tbox in childrentbox)
            {
                tbox.Value = strproc.FindIntegerParam(hpparam, tbox.Name,1);
            }
        }

        /// <summary>
        /// Reverse of ertekad: rewrites hpparam in place from the same controls under the same
        /// names.
        /// </summary>
        private void ertekvesz()
        {
            XElement tmp = XElement.Parse(hpparam);
            IEnumerable<CheckBox> childrenchbox = fogrid.Children.OfType<CheckBox>();
            foreach (CheckBox chbox in childrenchbox)
            {
                strproc.SetBooleanParam(ref hpparam, chbox.Name, chbox.IsChecked == true);
            }
            IEnumerable<ComboBox> childrenccbox = fogrid.Children.OfType<ComboBox>();
            foreach (ComboBox ccbox in childrenccbox)
            {
                if (ccbox != comboBoxidoszak)
                    strproc.SetIntegerParam(ref hpparam, ccbox.Name, ccbox.SelectedIndex);
                // Must follow the index write above so that the bank id, not the index, stays
                // stored for kt_fifo_bank; an empty selection stores the bank id of a new
                // banktipdispl.
                if (ccbox == kt_fifo_bank)
                {
                    strproc.SetIntegerParam(ref hpparam, ccbox.Name, ((ccbox.SelectedItem ?? new banktipdispl()) as banktipdispl).dt.bankid);
                }
            }
            IEnumerable<TextBox.NumericTextBox> childrentbox = fogrid.Children.OfType<TextBox.NumericTextBox>();
            foreach (TextBox.NumericTextBox tbox in childrentbox)
            {
                strproc.SetIntegerParam(ref hpparam, tbox.Name, Convert.ToInt32(tbox.Value));
            }

        }

        /// <summary>
        /// On success hpparam_save is updated, so the next period switch does not prompt again.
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
    }
}
