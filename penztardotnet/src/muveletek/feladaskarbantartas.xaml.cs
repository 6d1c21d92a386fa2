/*
 * Shows cash desk headers for a chosen period and desk and lets the user take back a posting,
 * either for one header or through that header's posting date. Loading fills the period combo from
 * prgvar.idoszakok and the desk combo from the provider, preselecting the current or default
 * entries. Only then does it attach the change handlers and load the grid once. After that, any
 * change to either combo or either radio button reloads the grid through dgItemsfej_load. The
 * aktpenztarfejid field carries the header last acted on into the next reload, so its row is
 * selected again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace penztardotnet.muveletek
{
    /// <summary>
    /// Interaction logic for feladaskarbantartas.xaml
    /// </summary>
    public partial class feladaskarbantartas : UserControl
    {
        private penztardataprovider dbclient;
        /// <summary>
        /// Id of the header whose posting was last taken back; 0 means none. Only the two button
        /// handlers set it, and dgItemsfej_load reads it to restore the selection.
        /// </summary>
        private int aktpenztarfejid; 
        public feladaskarbantartas()
        {
            dbclient = new penztardataprovider();
            aktpenztarfejid = 0;
            InitializeComponent();
            Loaded += new RoutedEventHandler(feladaskarbantartas_Loaded);
        }
        void feladaskarbantartas_Loaded(object sender, RoutedEventArgs e)
        {
            comboBoxidoszak.ItemsSource = prgvar.idoszakok;
            comboBoxidoszak.DisplayMemberPath = ConstList.idoszakmegjelenites;
           
            // With an empty period list nothing is selected, so dgItemsfej_load returns early and
            // the grid stays empty.
            if ((comboBoxidoszak.ItemsSource as List<idoszakwidthparams>).Count > 0)
            {
                // An Aktidoszak_id of 0, or one not found in the list, selects the first period.
                if (prgvar.Aktidoszak_id == 0)
                {
                    comboBoxidoszak.SelectedIndex = 0;
                }
                else
                {
                    idoszakwidthparams aktualisizoszak = prgvar.idoszakok.Find(x => x.idoszak_azonosito == prgvar.Aktidoszak_id);
                    if (aktualisizoszak != null)
                    {
                        comboBoxidoszak.SelectedItem = aktualisizoszak;

                    }
                    else
                    {
                        comboBoxidoszak.SelectedIndex = 0;

                    }
               }
            }

            comboBoxpenztarak.ItemsSource = dbclient.GetAllHppenztarAktiv();
            comboBoxpenztarak.DisplayMemberPath = ConstList.megjelenites;
            // The desk is chosen the same way: the default desk if it is active, otherwise the
            // first desk. With no default, no desk is selected.
            if (prgvar.defpenztar.hppenztarid > 0)
            {
                hppenztar aktualispt = (comboBoxpenztarak.ItemsSource as List<hppenztar>).Find(x => x.hppenztarid == prgvar.defpenztar.hppenztarid);
                if (aktualispt != null)
                    comboBoxpenztarak.SelectedItem = aktualispt;
                else
                    comboBoxpenztarak.SelectedIndex = 0;
            }

            // The handlers are attached after the initial selections, so those selections do not
            // start reloads. The single explicit load follows on the next lines.
            comboBoxidoszak.SelectionChanged += new SelectionChangedEventHandler(comboBoxidoszak_SelectionChanged);
            comboBoxpenztarak.SelectionChanged += new SelectionChangedEventHandler(comboBoxidoszak_SelectionChanged);
            radioButton1.Checked += new RoutedEventHandler(radioButton1_Checked);
            // Both Checked and Unchecked of each radio button trigger a reload, so a switch that
            // unchecks one button and checks the other reloads once per event.
            radioButton1.Unchecked += new RoutedEventHandler(radioButton1_Checked);
            radioButton2.Checked += new RoutedEventHandler(radioButton1_Checked);
            radioButton2.Unchecked += new RoutedEventHandler(radioButton1_Checked);
            dgItemsfej_load();
        }

        void radioButton1_Checked(object sender, RoutedEventArgs e)
        {
            dgItemsfej_load();
        }

        void comboBoxidoszak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dgItemsfej_load();
        }

        /// <summary>
        /// Loads the headers for the selected desk and period. The receipt flag is 1 only when
        /// radioButton1 is checked. It is 0 when radioButton2 is checked or neither is, because a
        /// null IsChecked converts to false.
        /// </summary>
        private void dgItemsfej_load()
        {
            hppenztar selectedpenztar = comboBoxpenztarak.SelectedItem as hppenztar;
            if (selectedpenztar == null) return;
            idoszakwidthparams selectedidoszak = comboBoxidoszak.SelectedItem as idoszakwidthparams;
            if (selectedidoszak == null) return;
            // The grid is emptied before the new list is assigned, so it rebinds even if the lists
            // compare equal.
            dgItemsfej.ItemsSource = null;
            dgItemsfej.ItemsSource = dbclient.GetAllPenztarfej(selectedpenztar.hppenztarid, selectedidoszak.idoszak_azonosito,Convert.ToBoolean(radioButton1.IsChecked)?((Int16)1):((Int16)0));
            // Selection restore: the remembered header if it is still listed, otherwise the first
            // row. An empty result leaves nothing selected.
            if ((dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Count > 0)
            {
                if (aktpenztarfejid != 0)
                {
                    penztarfejdisplay_gridhez fordisp = (dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Find(dsp => dsp.penztarfejid == aktpenztarfejid);
                    if (fordisp != null)
                    {
                        dgItemsfej.SelectedItem = fordisp;
                        // UpdateLayout generates the rows before ScrollIntoView, which can then
                        // bring the selected row and first column into view.
                        dgItemsfej.UpdateLayout();
                        dgItemsfej.ScrollIntoView(dgItemsfej.SelectedItem, dgItemsfej.Columns[0]);
                    }
                    else
                    {
                        dgItemsfej.SelectedIndex = 0;
                        dgItemsfej.UpdateLayout();
                        dgItemsfej.ScrollIntoView(dgItemsfej.SelectedItem, dgItemsfej.Columns[0]);
                    }
                }
                else
                {
                    dgItemsfej.SelectedIndex = 0;
                    dgItemsfej.UpdateLayout();
                    dgItemsfej.ScrollIntoView(dgItemsfej.SelectedItem, dgItemsfej.Columns[0]);
                }
            }
        }
        /// <summary>
        /// Takes back the posting of the selected header by its id. Rows without fdate are not
        /// posted, so they are ignored silently.
        /// </summary>
        private void btvissza_Click(object sender, RoutedEventArgs e)
        {
            penztarfejdisplay_gridhez feladottelem = dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            if (feladottelem != null)
            {
                if (feladottelem.fdate.HasValue)
                {
                    if (dbclient.penztarfejfeladvisszatesz(feladottelem.penztarfejid))
                    {
                        // The id is stored before the reload, so the same row is selected again
                        // afterwards.
                        aktpenztarfejid = feladottelem.penztarfejid;
                        dgItemsfej_load();
                    }
                    else
                    {
                        MessageBox.Show("A visszavétel cselekvése nem sikerült!");
                    }
                }
                else
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Same flow as btvissza_Click, but it calls the penztarfejfeladvisszatesz overload that
        /// takes the selected header's fdate instead of its id.
        /// </summary>
        private void btdatumvissza_Click(object sender, RoutedEventArgs e)
        {
            penztarfejdisplay_gridhez feladottelem = dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            if (feladottelem != null)
            {
                if (feladottelem.fdate.HasValue)
                {
                    if (dbclient.penztarfejfeladvisszatesz(feladottelem.fdate))
                    {
                        aktpenztarfejid = feladottelem.penztarfejid;
                        dgItemsfej_load();
                    }
                    else
                    {
                        MessageBox.Show("A visszavétel cselekvése nem sikerült!");
                    }
                }
                else
                {
                    return;
                }
            }
        }
    }
}
