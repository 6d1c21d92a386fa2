/*
 * Lets the user pick an active cash desk and a date range, choose an .xls file name, and pass both
 * to penztardataprovider.Feladom. On load the desk combo is filled and the default desk is
 * preselected when one is configured, and the range is set to the current calendar month. The
 * button handler checks the inputs, shows the save dialog, and builds a Listaparams from the
 * selections. It then calls Feladom, which reports error text through a ref string. That text
 * decides whether an error popup or the success message is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Win32;

namespace penztardotnet.muveletek
{
    /// <summary>
    /// Interaction logic for feladas.xaml
    /// </summary>
    public partial class feladas : UserControl
    {
        /// <summary>
        /// Created in the constructor and kept for the control's lifetime; both handlers use this
        /// one instance.
        /// </summary>
        private penztardataprovider dbclient;
        
        public feladas()
        {
            dbclient = new penztardataprovider();
            InitializeComponent();
            Loaded += new RoutedEventHandler(feladas_Loaded);
        }
        void feladas_Loaded(object sender, RoutedEventArgs e)
        {
            comboBoxpenztarak.ItemsSource = dbclient.GetAllHppenztarAktiv();
            comboBoxpenztarak.DisplayMemberPath = ConstList.megjelenites;
            // With no default desk (id 0 or less) nothing is selected, so btnfelad_Click returns
            // at its null check until the user picks a desk.
            if (prgvar.defpenztar.hppenztarid > 0)
            {
                // When the default desk is not among the active ones, the first active desk is
                // selected instead.
                hppenztar aktualispt = (comboBoxpenztarak.ItemsSource as List<hppenztar>).Find(x => x.hppenztarid == prgvar.defpenztar.hppenztarid);
                if (aktualispt != null)
                    comboBoxpenztarak.SelectedItem = aktualispt;
                else
                    comboBoxpenztarak.SelectedIndex = 0;
            }
            datumtol.SelectedDate=new DateTime(DateTime.Today.Year,(DateTime.Today.Month), 1);
            // First day of the month plus one month minus one day gives the last day of the month,
            // so a February range ends on the 28th or 29th.
            datumig.SelectedDate = new DateTime(DateTime.Today.Year,(DateTime.Today.Month), 1).AddMonths(1).AddDays(-1);
        }

        private void btnfelad_Click(object sender, RoutedEventArgs e)
        {
            hppenztar selectedpenztar = comboBoxpenztarak.SelectedItem as hppenztar;
            // A missing desk ends the click silently, unlike the two date checks that show a
            // message.
            if (selectedpenztar == null) return;
            if (datumtol.SelectedDate == null) { MessageBox.Show("Kezdődátum nem lehet üres!"); return; }
            if (datumig.SelectedDate == null) { MessageBox.Show("Végdátum nem lehet üres!"); return; }
            SaveFileDialog savefiledialog = new SaveFileDialog();
            savefiledialog.DefaultExt = ".xls";
            // The suggested name is "export_" followed by today's date in the
            // ConstList.fullhungdate format.
            savefiledialog.FileName = "export_" + DateTime.Today.ToString(ConstList.fullhungdate) + ".xls";
            savefiledialog.Filter = "Excel Files (*.xls)|*.xls";
            // Show save file dialog box
            bool? result = savefiledialog.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                Listaparams listaparamosok = new Listaparams();
                // SelectedDate is known to be non-null here because of the checks above, so the
                // conversion keeps the picked date.
                listaparamosok.datumig = Convert.ToDateTime(datumig.SelectedDate);
                listaparamosok.datumtol = Convert.ToDateTime(datumtol.SelectedDate);
                listaparamosok.hppenztarid = selectedpenztar.hppenztarid;
                // hibas collects error text from Feladom; res is also passed by reference but is
                // not read afterwards.
                string hibas = string.Empty;
                string fnev = savefiledialog.FileName;
                string res = string.Empty;

                    // A true result with non-empty hibas still shows the error popup instead of
                    // the success message. A false result with empty hibas shows nothing.
                    if (dbclient.Feladom(listaparamosok, ref hibas, fnev, ref res))
                    {
                        Mouse.OverrideCursor = null;
                        if (!string.IsNullOrEmpty(hibas))
                        {
                            
                            errorPopup errorpopup = new errorPopup(hibas,ConstList.errordetails);
                            errorpopup.ShowDialog();
                        }
                        else
                        {
                            MessageBox.Show(ConstList.success);
                        }
                    }
                    else
                    {
                        Mouse.OverrideCursor = null;
                        if (!string.IsNullOrEmpty(hibas))
                        {
                            
                            errorPopup errorpopup = new errorPopup(hibas,ConstList.errordetails);
                            errorpopup.ShowDialog();
                        }
                    }
                Mouse.OverrideCursor = null;
            }
        }
    }
}
