/*
 * A view for reversing (storno) cash documents, chosen by cash desk, period and a radio button
 * filter. On Loaded it fills both combo boxes and preselects the current period and default desk.
 * Only after that does it attach the change handlers, then it loads the grid once. Every filter
 * change reloads the grid through dgItemsfej_load, which reselects the document stored in
 * aktpenztarfejid or else the first row. The reverse button runs several checks, asks for
 * confirmation, calls the data provider and reloads the grid on success.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace penztardotnet.muveletek
{
    /// <summary>
    /// Interaction logic for sztorno.xaml
    /// </summary>
    public partial class sztorno : UserControl
    {
        private penztardataprovider dbclient;
        /// <summary>
        /// Id of the last document the user tried to reverse; 0 means none, and reloads then select
        /// the first row.
        /// </summary>
        private int aktpenztarfejid;
        public sztorno()
        {
            dbclient = new penztardataprovider();
            aktpenztarfejid = 0;
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(sztorno_Loaded);
        }
        private void sztorno_Loaded(object sender, RoutedEventArgs e)
        {
            this.comboBoxidoszak.ItemsSource = prgvar.idoszakok;
            this.comboBoxidoszak.DisplayMemberPath = ConstList.idoszakmegjelenites;
            if ((comboBoxidoszak.ItemsSource as List<idoszakwidthparams>).Count > 0)
            {
                // With no current period (0), or a period id missing from the list, the first
                // period is selected.
                if (prgvar.Aktidoszak_id == 0)
                {
                    this.comboBoxidoszak.SelectedIndex = 0;
                }
                else
                {
                    idoszakwidthparams aktido = prgvar.idoszakok.Find(dsp => dsp.idoszak_azonosito == prgvar.Aktidoszak_id);
                    if (aktido != null)
                    {
                        this.comboBoxidoszak.SelectedItem = aktido;
                    }
                    else
                    {
                        this.comboBoxidoszak.SelectedIndex = 0;
                    }
                }
            }
            this.comboBoxpenztarak.ItemsSource=dbclient.GetAllHppenztarAktiv();
            this.comboBoxpenztarak.DisplayMemberPath = "penztarnev";

            // If the default desk id is 0 or less, no desk is selected, so dgItemsfej_load returns
            // at once until the user picks one.
            if (prgvar.defpenztar.hppenztarid > 0)
            {
                hppenztar aktpenztar = (this.comboBoxpenztarak.ItemsSource as List<hppenztar>).Find(x => x.hppenztarid == prgvar.defpenztar.hppenztarid);
                if (aktpenztar != null)
                    this.comboBoxpenztarak.SelectedItem = aktpenztar;
                else
                    this.comboBoxpenztarak.SelectedIndex = 0;
            }
            // Handlers are attached after the preselection above, so setting the initial
            // selections does not trigger extra reloads. Both combo boxes share one handler.
            this.comboBoxidoszak.SelectionChanged += new SelectionChangedEventHandler(comboBoxidoszak_SelectionChanged);
            this.comboBoxpenztarak.SelectionChanged += new SelectionChangedEventHandler(comboBoxidoszak_SelectionChanged);
            this.radioButton1.Checked += new RoutedEventHandler(radioButton1_Checked);
            this.radioButton1.Unchecked += new RoutedEventHandler(radioButton1_Checked);
            this.radioButton2.Checked += new RoutedEventHandler(radioButton1_Checked);
            this.radioButton2.Unchecked += new RoutedEventHandler(radioButton1_Checked);
            this.dgItemsfej_load();
        }

        private void radioButton1_Checked(object sender, RoutedEventArgs e)
        {
            this.dgItemsfej_load();
        }
        private void comboBoxidoszak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.dgItemsfej_load();
        }
        /// <summary>
        /// Returns without touching the grid if either a desk or a period is missing. The third
        /// query argument is 1 when radioButton1 is checked and 0 otherwise.
        /// </summary>
        private void dgItemsfej_load()
        {
            hppenztar aktpenztar = this.comboBoxpenztarak.SelectedItem as hppenztar;
            if (aktpenztar == null) return;
            idoszakwidthparams aktido = this.comboBoxidoszak.SelectedItem as idoszakwidthparams;
            if (aktido == null) return;
            this.dgItemsfej.ItemsSource = null;
            this.dgItemsfej.ItemsSource = dbclient.GetAllPenztarfej(aktpenztar.hppenztarid,aktido.idoszak_azonosito,
                this.radioButton1.IsChecked == true ? (short)1 : (short)0);
            if ((this.dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Count > 0)
            {
                // For example, after document 57 is reversed, the reload finds row 57 and keeps it
                // selected; if the new filter no longer lists it, the first row is selected
                // instead.
                if (aktpenztarfejid != 0)
                {
                    penztarfejdisplay_gridhez selected = (this.dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Find(dsp=>dsp.penztarfejid==aktpenztarfejid);
                    if (selected != null)
                    {
                        dgItemsfej.SelectedItem = selected;
                        // The layout is updated first so the grid has realized its rows before
                        // ScrollIntoView, which also needs at least one column.
                        dgItemsfej.UpdateLayout();

                        dgItemsfej.ScrollIntoView(dgItemsfej.SelectedItem, dgItemsfej.Columns[0]);
                    }
                    else
                    {
                        dgItemsfej.SelectedIndex = 0;
                        this.dgItemsfej.UpdateLayout();
                        dgItemsfej.ScrollIntoView(dgItemsfej.SelectedItem, dgItemsfej.Columns[0]);
                    }
                }
                else
                {
                    this.dgItemsfej.SelectedIndex = 0;
                    this.dgItemsfej.UpdateLayout();
                    dgItemsfej.ScrollIntoView(dgItemsfej.SelectedItem, dgItemsfej.Columns[0]);
                }
            }
        }
        private void btsztorno_Click(object sender, RoutedEventArgs e)
        {
            penztarfejdisplay_gridhez aktselal = this.dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            hppenztar akpenztar = this.comboBoxpenztarak.SelectedItem as hppenztar;
            if (aktselal != null)
            {
                // A storno value other than 0 means the document is already reversed, and the
                // click does nothing.
                if (aktselal.storno == 0)
                {

                    if (aktselal.fdate == null || aktselal.fdate == DateTime.MinValue) {
                        MessageBox.Show("A bizonylathoz nem tartozik dátum! Sztornó nem lehetséges!");
                        return;
                    }
                    if (dbclient.Penztarbizonylatsztrahivatkozikesnemsztornozott(aktselal.penztarfejid))
                    {
                        MessageBox.Show("A kiválasztott bizonylatra hivatkoznak, míg az a bizonylat amire hivatkoznak nincs sztornózva! Sztornó nem lehetséges!");
                        return;
                    }
                    
                     string hibaszoveg = string.Empty;
                    // Because && short-circuits, Sztornozhato runs only when Penztarvagybank_e
                    // returns true. It fills hibaszoveg through ref with the message shown on
                    // refusal.
                    if (strproc.Penztarvagybank_e(akpenztar.szamlaszam, "Pénztár állapotellenőrzés",aktselal.idoszak_azonosito, "") && !this.dbclient.Sztornozhato(aktselal,ref hibaszoveg)){
                        MessageBox.Show(hibaszoveg);
                        return;
                    }
                    
                    // This is stored before the confirmation, so even a cancelled attempt makes
                    // later reloads reselect this document.
                    aktpenztarfejid = aktselal.penztarfejid;
                    if (MessageBox.Show("Valóban ezt a bizonylatot sztorno?",prgvar._msg_fuggveny_megerosites_cim,MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        if (dbclient.Penztarbizonylatsztorno(aktselal.penztarfejid))
                        {
                            // The reload reselects the reversed document through aktpenztarfejid.
                            this.dgItemsfej_load();
                        }
                        else
                        {
                            MessageBox.Show("Sikertelen sztornó!");
                        }
                    }
                }
                else
                {
                    return; 
                }
            }
            else { }
        }
    }
}
