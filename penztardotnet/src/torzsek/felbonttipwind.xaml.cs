/*
 * Manages the felbonttipkhp rows of one kind, chosen by the Tipus dependency property, in a
 * searchable grid. It also adds, edits and deletes them through ProjektPopup and FelbontastipkMuv,
 * and prints a list report. The Loaded handler doubles as the reload: the completion handler
 * stores the id to reselect in felbonttipkhpid and then calls it. save keeps the full unfiltered
 * list, and cb_order decides how tb_src is used. At index 1 the search text filters by
 * description; otherwise it jumps to the first name with that prefix. Controlbol must fill par
 * from the controls before the report call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace penztardotnet.torzsek
{
    public partial class felbonttipwind : UserControl
    {
        // Declare the DataProvider object.
        private penztardataprovider dbclient;
        /// <summary>
        /// Full unfiltered list from the provider; filtering builds new lists from it and never
        /// changes it.
        /// </summary>
        private List<felbonttipkhp> save;
        /// <summary>
        /// Id to reselect on the next load; 0 means the first row.
        /// </summary>
        private int felbonttipkhpid;
        /// <summary>
        /// Report parameters reused across runs; Controlbol overwrites the fields it sets each
        /// time.
        /// </summary>
        private Listaparams par;

        private short newoermodi;

        /// <summary>
        /// Defaults to 0. TipusChanged is empty, so a change does not reload the grid; the value is
        /// read when the Loaded handler runs.
        /// </summary>
        public static readonly DependencyProperty TipusProperty = DependencyProperty.Register("Tipus", typeof(short), typeof(felbonttipwind), new PropertyMetadata(Convert.ToInt16(0), TipusChanged));
        public short Tipus
        {
            get { return (short)GetValue(TipusProperty); }
            set { SetValue(TipusProperty, value); }
        }

        private static void TipusChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public felbonttipwind()
        {
            // Instantiate the dataprovider object.
            dbclient = new penztardataprovider();
            felbonttipkhpid = 0;
            par = new Listaparams();
            newoermodi = 0;
            // Required to initialize variables
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(felbonttipwind_Loaded);
        }
        void felbonttipwind_Loaded(object sender, RoutedEventArgs e)
        {
            this.dgItems.ItemsSource = null;
            this.save = dbclient.GetAllFelbonttipmind(Tipus,null);
            this.dgItems.ItemsSource = save; 
            if ((this.dgItems.ItemsSource as List<felbonttipkhp>).Count > 0)
            {
                if (felbonttipkhpid != 0)
                {
                    // felbonttipkhpid is not cleared here, so later reloads keep reselecting the
                    // same id until a delete sets it to 0.
                    felbonttipkhp dsp = (this.dgItems.ItemsSource as List<felbonttipkhp>).Find(x => x.felbonttipid == felbonttipkhpid);
                    if (dsp != null)
                    {
                        this.dgItems.SelectedItem = dsp; this.dgItems.UpdateLayout();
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
                this.btn_modi.IsEnabled = false;
                this.btn_del.IsEnabled = false;
            }
            // Focus goes to the search box so typing and the paging keys reach the tb_src
            // handlers.
            this.tb_src.Focus();

        }
        private void dgItems_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            felbonttipkhp dsp = dgItems.SelectedItem as felbonttipkhp;
            btn_modi.IsEnabled = dsp != null;
            btn_del.IsEnabled = dsp != null;
        }
        private void cb_order_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (dgItems.ItemsSource == null) return;
            // The selection is remembered before the list is swapped so it can be kept if it is
            // still shown.
            felbonttipkhp dsp = dgItems.SelectedItem as felbonttipkhp;
            if (cb_order.SelectedIndex == 1)
            {

                // The search text is uppercased and split on spaces, so "ab cd" gives the terms AB
                // and CD, which go to ContainsAnyAnd; a null description is matched as an empty
                // string.
                var finds = this.tb_src.Text.ToUpper().Split(' ');
                this.dgItems.ItemsSource = (from x in save where (x.fbontleiras??"").ToUpper().ContainsAnyAnd(finds) select x).ToList();
            }
            else
            {
                // Any other index shows the full list again.
                this.dgItems.ItemsSource = this.save;
            }

            if (dsp == null)
            {
                if ((this.dgItems.ItemsSource as List<felbonttipkhp>).Count > 0) dsp = (this.dgItems.ItemsSource as List<felbonttipkhp>).First();
            }
            // If the remembered row is not in the filtered list and the grid does not take it,
            // SelectedItem stays null and the next check falls back to the first row.
            this.dgItems.SelectedItem = dsp;

            if (this.dgItems.SelectedItem == null)
            {
                if ((this.dgItems.ItemsSource as List<felbonttipkhp>).Count > 0) dsp = (this.dgItems.ItemsSource as List<felbonttipkhp>).First();
            }
            if (dsp != null)
            {
                this.dgItems.SelectedItem = dsp;
                this.dgItems.UpdateLayout();
                this.dgItems.ScrollIntoView(this.dgItems.SelectedItem, this.dgItems.Columns[0]);
            }
            this.tb_src.Focus();
        }
        private void tb_src_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.dgItems.ItemsSource == null) return;

            // In filter mode each keystroke refilters through the order handler, which does not
            // read its arguments.
            if (cb_order.SelectedIndex == 1)
                this.cb_order_SelectionChanged(this.cb_order, null);

            else
            {
                string keres = (sender as System.Windows.Controls.TextBox).Text.ToUpper();
                // Compares only the first keres.Length characters, ignoring case, so "PRO" matches
                // "Projekt A"; empty text matches the first row.
                felbonttipkhp dsp = (this.dgItems.ItemsSource as List<felbonttipkhp>).Find(x => string.Compare(x.fbontnev.ToUpper(), 0, keres, 0, keres.Length, true) == 0);
                if (dsp != null)
                {
                    this.dgItems.SelectedItem = dsp; this.dgItems.UpdateLayout();
                    this.dgItems.ScrollIntoView(this.dgItems.SelectedItem, this.dgItems.Columns[0]);
                }
            }
        }
        private void tb_src_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            felbonttipkhp dsp = dgItems.SelectedItem as felbonttipkhp; if (dsp == null) return;

            // PageUp and PageDown move five rows rather than a screen.
            int shift = 5;
            int totalcount = (this.dgItems.ItemsSource as List<felbonttipkhp>).Count;

            if (totalcount > 0)
            {
                int pos = dgItems.SelectedIndex;
                switch (e.Key)
                {
                    case System.Windows.Input.Key.PageUp:
                        {
                            // Clamped at the top: from row 3, PageUp gives -2, which becomes 0.
                            pos -= shift; if (pos < 0) pos = 0;
                            break;
                        }
                    case System.Windows.Input.Key.PageDown:
                        {
                            // Clamped at the bottom: with 10 rows, PageDown from row 8 gives 13,
                            // which becomes 9.
                            pos += shift; if (pos >= totalcount) pos = totalcount - 1;
                            break;
                        }
                    case System.Windows.Input.Key.Down:
                        {
                            if (pos < totalcount - 1) pos++;
                            break;
                        }
                    case System.Windows.Input.Key.Up:
                        {
                            if (pos > 0) pos--;
                            break;
                        }
                }
                // Other keys leave pos unchanged and just reselect the current row.
                dgItems.SelectedIndex = pos;
                dgItems.SelectedItem = (this.dgItems.ItemsSource as List<felbonttipkhp>)[pos];
                this.dgItems.UpdateLayout();
                this.dgItems.ScrollIntoView(this.dgItems.SelectedItem, this.dgItems.Columns[0]);
            }
        }
        private void btn_uj_Click(object sender, RoutedEventArgs e)
        {
            ProjektPopup popup = new ProjektPopup();
            // Tipus 0 and 1 have their own titles; any other value gets the third.
            popup.txtTitle.Text = "Új felbonttipus: " + (Tipus == 0 ? "Projektek" : Tipus == 1 ? "Munkaszámok" : "Pénztarak") + "";
            newoermodi = (short)MuvFajta.New;
            // Id 0 marks a new row; the id returned on success becomes the row to reselect.
            popup.felbonttipid = 0;
            popup.cbaktip.IsChecked = true;
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
            if (popup.DialogResult.HasValue && popup.DialogResult.Value) OnProjektDialogClosed(popup);
        }
        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            felbonttipkhp dsp = dgItems.SelectedItem as felbonttipkhp; if (dsp == null) return;
            ProjektPopup popup = new ProjektPopup();
            popup.txtTitle.Text = (Tipus == 0 ? "Projektek" : Tipus == 1 ? "Munkaszámok" : "Pénztarak") + " módosítása";
            newoermodi = (short)MuvFajta.Modi;
            popup.felbonttipid = dsp.felbonttipid;
            popup.tb_nev.Text = dsp.fbontnev;
            popup.tb_megj.Text = dsp.fbontleiras;
            // Only felbaktiv equal to 1 shows as checked.
            popup.cbaktip.IsChecked = Convert.ToInt32(dsp.felbaktiv) == 1;
            popup.Owner = Application.Current.MainWindow;
            popup.ShowDialog();
            if (popup.DialogResult.HasValue && popup.DialogResult.Value) OnProjektDialogClosed(popup);
        }
        private void OnProjektDialogClosed(Object sender)
        {
            ProjektPopup senderwind = sender as ProjektPopup;
            felbonttipkhp dsp = new felbonttipkhp();
            dsp.felbonttipid = senderwind.felbonttipid;
            dsp.fbontnev = senderwind.tb_nev.Text.Trim();
            dsp.fbontleiras = senderwind.tb_megj.Text.Trim();
            // The checkbox state becomes 1 when checked and 0 when unchecked; a null IsChecked
            // also converts to 0.
            dsp.felbaktiv = Convert.ToInt16(senderwind.cbaktip.IsChecked);
            // The row is tagged with this window's Tipus, so it is saved under the kind being
            // shown.
            dsp.fbonttip = Tipus;
            // Meghívjuk az UPDATEALL vagy INSERT művelet, ha igen akkor lista vis
            dbclient_projektekMuvCompleted(dbclient.FelbontastipkMuv(dsp, newoermodi));
        }
        /// <summary>
        /// A negative result is an error. Zero after a delete means the row is still in use and was
        /// kept. After a save the result is the id to reselect; after a delete the first row is.
        /// </summary>
        private void dbclient_projektekMuvCompleted(int Result)
        {
            if (Result >= 0)
            {
                if (newoermodi == (short)MuvFajta.Torol && Result == 0)
                {
                    MessageBox.Show("Ez a namű 1 vagy több tételen szerepel, ezért nem S itörölhető!");
                    return;
                }
                // After a save the returned id is reselected; after a delete 0 falls back to the
                // first row.
                felbonttipkhpid = newoermodi == (short)MuvFajta.Torol ? 0 : Result;
                this.felbonttipwind_Loaded(null, null);

            }
            else
            {
                MessageBox.Show("Hiba a felbontási típus műveletnél!");
            }
        }
        private void btn_del_Click(object sender, RoutedEventArgs e)
        {
            felbonttipkhp dsp = dgItems.SelectedItem as felbonttipkhp; if (dsp == null) return;

            if (!dbclient.FelbontastipTorolheto(dsp)) MessageBox.Show("Ez a namű 1 vagy több tételen szerepel, ezért nem S itörölhető!");

            if (MessageBox.Show("Biztosan törli?", "Törlés", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                newoermodi = (short)MuvFajta.Torol;
                dbclient_projektekMuvCompleted(dbclient.FelbontastipkMuv(dsp, newoermodi));
            }
        }
        #region "AFAwindlista eljárások"
        private void Controlbol(ref Listaparams par)
        {
            // Every run of this list uses the same fixed listakod.
            par.listakod = 103;
            // The list-type combo index becomes output, which the completion handler passes to
            // ListaView together with pdffilename.
            par.output = Convert.ToInt16(this.cbListatip.SelectedIndex);
            par.pdfoldaltip = this.cbOldaltip.SelectedIndex;
            par.pdffont = this.betutipcombo.SelectedIndex;
            par.pdffont = this.betutipcombo.SelectedIndex;
            par.tipus = Tipus;
        }
        private void btnLista_Click(object sender, RoutedEventArgs e)
        {         
            Controlbol(ref par);
            // Controls stay disabled during the call and are re-enabled in the completion handler,
            // whatever the result.
            strproc.Controlsenable(false, LayoutRoot);
            // Passing par by ref lets the provider's changes reach it; the completion handler then
            // reads par.pdffilename.
            dbclient_felbonttiplistaCompleted(dbclient.felbonttipkhplista(ref par));
        }
        private void dbclient_felbonttiplistaCompleted(Boolean Result)
        {
            // Clears any application-wide cursor override.
            Mouse.OverrideCursor = null;
            strproc.Controlsenable(true, LayoutRoot);
            if (Result)
            {
                prgvar.ListaView(par.pdffilename, par.output);
            }
            else
            {
                MessageBox.Show("Hiba a lista hívásnál!");
            }
        }
        #endregion   
    }
}
