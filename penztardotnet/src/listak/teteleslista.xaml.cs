/*
 * Collects the settings for an itemised list (list code 202) and asks the data provider to build
 * it. On load the active cash desks and the users are bound, with a placeholder user of id 0 at
 * the top, and both dates are set to today. The button handler copies the controls into a
 * Listaparams, rejects empty dates and an end date outside the ledger period of the start date,
 * then runs Teteleslista under a wait cursor. It opens the result through prgvar.ListaView.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace penztardotnet.listak
{
  public partial class teteleslista : UserControl
  {
    penztardataprovider dbclient = null;

    public teteleslista()
    {
      dbclient = new penztardataprovider();
      this.InitializeComponent();
      this.Loaded += new System.Windows.RoutedEventHandler(teteleslista_Loaded);
    }

    private void teteleslista_Loaded(object sender, RoutedEventArgs e)
    {
      comboBoxpenztarak.ItemsSource = dbclient.GetAllHppenztarAktiv();
      comboBoxpenztarak.DisplayMemberPath = "devrovnev";
      // If the default desk id is zero or less, no desk is preselected and Controlbol then sends
      // id 0.
      if (prgvar.defpenztar.hppenztarid > 0)
      {
        var cp = (comboBoxpenztarak.ItemsSource as List<hppenztar>).Find(x => x.hppenztarid == prgvar.defpenztar.hppenztarid);
        if (cp != null)
          comboBoxpenztarak.SelectedItem = cp;
        else
          comboBoxpenztarak.SelectedIndex = 0;
      }

      var felhasznalok = dbclient.GaetAllUser();
      var ures = new kruser();
      ures.krusernev = "Minden felhasználó";
      ures.kruserid = 0;
      // The placeholder sits at index 0 and is selected, so no single user is chosen by default.
      felhasznalok.Insert(0, ures);
      comboBoxfelhasznalok.ItemsSource = felhasznalok;
      comboBoxfelhasznalok.DisplayMemberPath = "krusernev";
      comboBoxfelhasznalok.SelectedIndex = 0;

      datumtol.SelectedDate = DateTime.Today;
      datumig.SelectedDate = DateTime.Today;
    }

    /// <summary>
    /// Only the fields set here are filled in. Other Listaparams members, such as cimletek or
    /// tipus, keep the values of a freshly created instance.
    /// </summary>
    private void Controlbol(ref Listaparams par)
    {
      par.listakod = 202;
      par.output = (short)cbListatip.SelectedIndex;
      par.pdfoldaltip = cbOldaltip.SelectedIndex;
      par.pdffont = betutipcombo.SelectedIndex;
      par.datumtol = datumtol.SelectedDate ?? DateTime.Today;
      par.datumig = datumig.SelectedDate ?? DateTime.Today;
      par.hppenztarid = (comboBoxpenztarak.SelectedItem != null ? (comboBoxpenztarak.SelectedItem as hppenztar).hppenztarid : 0);
      par.kruserid = (comboBoxfelhasznalok.SelectedItem != null ? (comboBoxfelhasznalok.SelectedItem as kruser).kruserid : 0);
      // In this list the cbcimletmegjelenik checkbox sets sorszamis.
      par.sorszamis = cbcimletmegjelenik.IsChecked == true;
      par.krusernev = comboBoxfelhasznalok.SelectedItem != null ? ((comboBoxfelhasznalok.SelectedItem as kruser).kruserid != 0 ? (comboBoxfelhasznalok.SelectedItem as kruser).krusernev : "Minden felhasználó") : "Minden felhasználó";
      par.penztar = comboBoxpenztarak.SelectedItem != null ? (comboBoxpenztarak.SelectedItem as hppenztar).penztarnev : String.Empty;
      par.devrovnev = comboBoxpenztarak.SelectedItem != null ? (comboBoxpenztarak.SelectedItem as hppenztar).devrovnev : String.Empty;
      // bevetel is true only when radioButton1 is checked.
      par.bevetel = radioButton1.IsChecked == true;
    }

    private void btnlista_Click(object sender, RoutedEventArgs e)
    {
      var par = new Listaparams();
      Controlbol(ref par);
      DateTime datetol, dateig;
      // The pickers are checked directly, because Controlbol has already replaced empty dates with
      // today.
      if ((datetol = (datumtol.SelectedDate ?? DateTime.MinValue)) == DateTime.MinValue)
        MessageBox.Show("Kezdődátum nem lehet üres!");
      else
      if ((dateig = (datumig.SelectedDate ?? DateTime.MinValue)) == DateTime.MinValue)
        MessageBox.Show("Végdátum nem lehet üres!");
      else
      {
        var aktido = dbclient.GetIdoszak(datetol);
        // A missing period end counts as one year from today. An end date before the period start
        // or past that bound stops the run.
        if (aktido.idoszak_kezdete > dateig || dateig > (aktido.idoszak_vege ?? DateTime.Today.AddYears(1)))
          MessageBox.Show("A főkönyvi időszak lezárt!");
        else
        {
          par.idoszak_azonosito = aktido.idoszak_azonosito;
          bool lekerdezesOk = false;
          using (new StackedCursorOverride(Cursors.Wait))
          {
            // par is passed by ref and its pdffilename is read afterwards. A false result shows a
            // no-match message.
            lekerdezesOk = dbclient.Teteleslista(ref par);
          }
          if (lekerdezesOk)
            prgvar.ListaView(par.pdffilename, par.output);
          else
            MessageBox.Show("A megadott feltételnek egy jelentés sem felel meg!");
        }
      }
    }
  }
}
