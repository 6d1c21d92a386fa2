/*
 * Builds the settings for a daily report (list code 201) from the form and asks the data provider
 * to produce it. On load the active cash desks and the users are bound to their combos and the
 * desk's denomination rows are fetched. Changing the desk fetches the rows again, and each count
 * spinner writes its value back into the shared cimletek list when it loses focus. The button
 * handler copies the controls into a Listaparams, checks the dates against the ledger period, runs
 * NapiJelentes under a wait cursor and shows the result through prgvar.ListaView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace penztardotnet.listak
{
  public partial class napijelentes : UserControl
  {
    penztardataprovider dbclient = null;

    public napijelentes()
    {
      dbclient = new penztardataprovider();
      this.InitializeComponent();
      this.Loaded += new System.Windows.RoutedEventHandler(napijelentes_Loaded);
    }

    private void napijelentes_Loaded(object sender, RoutedEventArgs e)
    {
      comboBoxpenztarak.ItemsSource = dbclient.GetAllHppenztarAktiv();
      comboBoxpenztarak.DisplayMemberPath = "devrovnev";
      // When the default desk id is zero or less, the combo is left with no selection, and the
      // first manual SelectionChanged call below then loads no rows.
      if (prgvar.defpenztar.hppenztarid > 0)
      {
        // The cast relies on GetAllHppenztarAktiv returning a List. A default desk that is missing
        // from the active list falls back to the first entry.
        var cp = (comboBoxpenztarak.ItemsSource as List<hppenztar>).Find(x => x.hppenztarid == prgvar.defpenztar.hppenztarid);
        if (cp != null)
          comboBoxpenztarak.SelectedItem = cp;
        else
          comboBoxpenztarak.SelectedIndex = 0;
      }

      var felhasznalok = dbclient.GaetAllUser();
      // A placeholder with id 0 is inserted at index 0 and selected, so no single user is chosen
      // by default. Controlbol maps id 0 back to the same label.
      var ures = new kruser();
      ures.krusernev = "Minden felhasználó";
      ures.kruserid = 0;
      felhasznalok.Insert(0, ures);
      comboBoxfelhasznalok.ItemsSource = felhasznalok;
      comboBoxfelhasznalok.DisplayMemberPath = "krusernev";
      comboBoxfelhasznalok.SelectedIndex = 0;

      datumtol.SelectedDate = DateTime.Today;
      datumig.SelectedDate = DateTime.Today;
      // The handler is attached only after the selection above is set, so that selection does not
      // trigger it. It is then called once by hand with null arguments, which it never reads, to
      // load the rows for the starting desk.
      comboBoxpenztarak.SelectionChanged += comboBoxpenztarak_SelectionChanged;
      comboBoxpenztarak_SelectionChanged(null, null);
    }

    /// <summary>
    /// The grid's ItemsSource is this same list, so counts written by darab_LostFocus reach
    /// Controlbol through par.cimletek.
    /// </summary>
    private List<cimletdisplay> cimletek;

    private void comboBoxpenztarak_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (!(comboBoxpenztarak.SelectedItem is hppenztar pt))
        return;

      dgItemscimlet.ItemsSource = null;
      cimletek = dbclient.GetAllCimletDarab(pt.devrovnev);
      // Rows get serial numbers 0, 1, 2 and so on in list order. darab_LostFocus finds a row by
      // comparing the spinner's Tag with this number.
      int srsz = 0;
      foreach (cimletdisplay item in cimletek)
      {
        item.srsz = srsz++;
      }
      dgItemscimlet.ItemsSource = cimletek;
    }

    private void darab_LostFocus(object sender, RoutedEventArgs e)
    {
      // The spinner's Tag holds the row's srsz. A null Value converts to 0, and Convert.ToInt32
      // rounds a fraction to the nearest even number, so 2.5 becomes 2.
      var srsz = Convert.ToInt32((sender as Xceed.Wpf.Toolkit.DecimalUpDown).Tag);
      var item = cimletek.Where(x => x.srsz == srsz).FirstOrDefault();
      if (item != null)
      {
        item.darab = Convert.ToInt32((sender as Xceed.Wpf.Toolkit.DecimalUpDown).Value);
        dgItemscimlet.UpdateLayout();
      }
    }

    /// <summary>
    /// Empty date pickers fall back to today here, so btnlista_Click checks the pickers themselves
    /// rather than par. With no desk selected, the id is 0 and the name fields are empty strings.
    /// </summary>
    private void Controlbol(ref Listaparams par)
    {
      par.listakod = 201;
      par.output = (short)cbListatip.SelectedIndex;
      par.pdfoldaltip = cbOldaltip.SelectedIndex;
      par.pdffont = betutipcombo.SelectedIndex;
      par.datumtol = datumtol.SelectedDate ?? DateTime.Today;
      par.datumig = datumig.SelectedDate ?? DateTime.Today;
      par.hppenztarid = (comboBoxpenztarak.SelectedItem != null ? (comboBoxpenztarak.SelectedItem as hppenztar).hppenztarid : 0);
      par.kruserid = (comboBoxfelhasznalok.SelectedItem != null ? (comboBoxfelhasznalok.SelectedItem as kruser).kruserid : 0);
      par.cimletek = dgItemscimlet.ItemsSource as List<cimletdisplay>;
      par.reszletes = cbreszletes.IsChecked == true;
      par.cimletkell = cbcimletmegjelenik.IsChecked == true;
      par.krusernev = comboBoxfelhasznalok.SelectedItem != null ? ((comboBoxfelhasznalok.SelectedItem as kruser).kruserid !=0 ? (comboBoxfelhasznalok.SelectedItem as kruser).krusernev : "Minden felhasználó"): "Minden felhasználó";
      par.penztar = comboBoxpenztarak.SelectedItem != null ? (comboBoxpenztarak.SelectedItem as hppenztar).penztarnev : String.Empty;
      par.devrovnev = comboBoxpenztarak.SelectedItem != null ? (comboBoxpenztarak.SelectedItem as hppenztar).devrovnev : String.Empty;
      par.fokonyviszamtol = comboBoxpenztarak.SelectedItem != null ? (comboBoxpenztarak.SelectedItem as hppenztar).szamlaszam : String.Empty;
      // A checked box gives tipus 1; an unchecked or indeterminate box gives 0.
      par.tipus = cbKonyvelesbol.IsChecked == true ? (short)1 : (short)0;
    }

    private void btnlista_Click(object sender, RoutedEventArgs e)
    {
      var par = new Listaparams();
      Controlbol(ref par);
      DateTime datetol, dateig;
      // An empty picker becomes DateTime.MinValue and is rejected with a message before any query
      // runs.
      if ((datetol = (datumtol.SelectedDate ?? DateTime.MinValue)) == DateTime.MinValue)
        MessageBox.Show("Kezdődátum nem lehet üres!");
      else
      if ((dateig = (datumig.SelectedDate ?? DateTime.MinValue)) == DateTime.MinValue)
        MessageBox.Show("Végdátum nem lehet üres!");
      else
      {
        var aktido = dbclient.GetIdoszak(datetol);
        // The end date must lie within the period found for the start date. A period with no end
        // is treated as ending one year from today, so any end date up to that bound is accepted.
        if (aktido.idoszak_kezdete > dateig || dateig > (aktido.idoszak_vege ?? DateTime.Today.AddYears(1)))
          MessageBox.Show("A főkönyvi időszak lezárt!");
        else
        {
          par.idoszak_azonosito = aktido.idoszak_azonosito;
          bool lekerdezesOk = false;
          // The wait cursor is restored when the using block ends, even if the query throws.
          using (new StackedCursorOverride(Cursors.Wait))
          {
            // par is passed by ref and its pdffilename is read afterwards for ListaView. A false
            // result shows a no-match message instead.
            lekerdezesOk = dbclient.NapiJelentes(ref par);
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
