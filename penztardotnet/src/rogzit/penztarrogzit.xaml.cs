/*
 * A WPF window records one voucher at a time for the desk in prgvar.defpenztar: header fields, a
 * list of items in dgItemsbiz and, for the selected item, posting lines in dgItemssave. All reads
 * and writes go through one penztardataprovider, which is shared with the lookup controls.
 * btBevet_Click sets the direction (bevetel). Devpenztar_e switches between plain HUF amounts and
 * currency amounts that are multiplied by a rate. betolttip records whether the items were typed
 * in or loaded from a dialog. Setting State runs Statechanged, which enables or locks groups of
 * controls. Every save or delete reloads the grids through Gridfeltolt, which restores the
 * selection from aktbizonylatid and aktkulcs. Alapadatokfelkinal runs on focus loss and text
 * changes to prefill amounts, afa values and rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TextBox;

namespace penztardotnet.rogzit
{
    public partial class penztarrogzit : Window
    {
        /// <summary>
        /// True when the window was switched with btBevet, false with btKiad. It picks the K or T
        /// filter for akkpenztar, the s20 value of new posting lines and whether HUF amounts are
        /// computed in currency mode.
        /// </summary>
        private bool bevetel;
        private penztardataprovider dbclient;
        public hppenztar aktpenztar;
        public Boolean Indulok;
        /// <summary>
        /// Period id passed to the account lookups and posting rules. The constructor takes it from
        /// Aktidoszak.idoszak_azonosito, and the Loaded handler overwrites it with
        /// prgvar.Aktidoszak_id.
        /// </summary>
        private Int16 iid;
        private string nemzetivaluta;
        /// <summary>
        /// Read in the Loaded handler. Zero keeps the item date as posting date and as default item
        /// date. Any other value uses the voucher date instead.
        /// </summary>
        private int hp_konyvelesidatum;
        private kontirstate state;
        private Int16 betolttip; //0-Normál,1-Kalmar,2-Visszavesz
        /// <summary>
        /// Assigning a value always reruns Statechanged, even when the value is the same, so every
        /// assignment reapplies the enabled and read-only settings.
        /// </summary>
        public kontirstate State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
                this.Statechanged();
            }
        }
        private List<PartnerDisplay> partnerek;
        private List<afatip> afak;
        private List<akkpb> akkpk;
        private List<szamlatukor> tukor;
        private List<szamlatukor> tukorAFA;
        private List<apeh_agy> afagyujtok;
        private string Hpparam;
        private string Devrovnev;
        /// <summary>
        /// Id of the item to reselect after Gridfeltolt reloads the list. Zero means "select the
        /// first row".
        /// </summary>
        private int aktbizonylatid;
        /// <summary>
        /// Key of the posting line to reselect after a reload. Zero means the first line. It also
        /// mirrors the line currently shown in the posting controls.
        /// </summary>
        private int aktkulcs;
        private PBEgyenleg egyp;
        private PBEgyenleg rogzitettegyenleg;
        /// <summary>
        /// Loaded from HP_AFAGYUJTO_KELL. When false, penztaragy is never enabled and is not handed
        /// to akkpenztar as its gyujtokod control.
        /// </summary>
        private bool afagyujtokell;
        private bool sorszamkell;
        /// <summary>
        /// True when any of kt_mkell, kt_khkell or kt_kvkell is set. It gates cbfelbontaskell and
        /// both ways into Felbontasindit.
        /// </summary>
        private bool felbontaskell;
        /// <summary>
        /// Passed to mker when a currency posting's HUF value s60 is computed.
        /// HP_PENZTAR_DEVKEREKIT set gives 0, otherwise 2.
        /// </summary>
        private UInt16 devkerekit;
        /// <summary>
        /// True when kt_alapra is 0. Felbontasindit then offers the net value as its maximum when
        /// the line has an s30 account, and the gross value otherwise.
        /// </summary>
        private bool felbontasnetto;
        private int defbankid;
        private bool vankalmar;
        /// <summary>
        /// The checkbox that last received focus. The Return key handler reads it to decide whether
        /// to open a new item, then clears it.
        /// </summary>
        private object mysender;
        /// <summary>
        /// True when the desk's devrovnev is anything other than HUF. For example, "EUR" gives true
        /// and "HUF" gives false. It is evaluated on each access, so it always follows the current
        /// prgvar.defpenztar.
        /// </summary>
        public Boolean Devpenztar_e
        {
            get
            {
                return prgvar.defpenztar.devrovnev != nemzetivaluta;
            }
        }

        /// <summary>
        /// Field defaults are set before InitializeComponent. Most of them are replaced in the
        /// Loaded handler once the period parameters are read. The handler is subscribed last, so
        /// it runs after the XAML controls exist.
        /// </summary>
        public penztarrogzit()
        {
            bevetel = true;
            dbclient = new penztardataprovider();
            aktpenztar = new hppenztar();
            Indulok = true;
            iid = prgvar.Aktidoszak.idoszak_azonosito;
            nemzetivaluta = "HUF";
            hp_konyvelesidatum = 0;
            betolttip = 0;
            Hpparam = string.Empty;
            Devrovnev = string.Empty;
            aktbizonylatid = 0;
            aktkulcs = 0;
            egyp = new PBEgyenleg();
            rogzitettegyenleg = new PBEgyenleg();
            afagyujtokell = false;
            sorszamkell = false;
            felbontaskell = false;
            devkerekit = 2;
            felbontasnetto = true;
            defbankid = 1;
            vankalmar = false;
            mysender = null;
            InitializeComponent();
            Loaded += penztarrogzit_Loaded;
        }

        private void penztarrogzit_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup controls receive this window's data provider, so their queries go through
            // the same dbclient as the rest of the window.
            penztararfolyam.dbclient = dbclient;
            penztars40.dbclient = dbclient;
            partnerid.dbclient = dbclient;
            partneridtetel.dbclient = dbclient;

            LayoutRoot.Visibility = Visibility.Visible;
            iid = prgvar.Aktidoszak_id;
            Hpparam = prgvar.Aktidoszak.hpparam;
            // Torzsekfeltolt must run before btBevet_Click further down. That handler filters
            // akkpk, which GetAllAkkTukor fills; with akkpk still null the LINQ Where call would
            // throw.
            Torzsekfeltolt();
            vankalmar = dbclient.Kalmarvan();
            afagyujtokell = strproc.FindBooleanParam(Hpparam, "HP_AFAGYUJTO_KELL", false);
            sorszamkell = strproc.FindBooleanParam(Hpparam, "HP_PENZTAR_SORSZAM_KELL", false);
            // Equivalent to m || kh || kv. For example, kt_mkell=false, kt_khkell=true and
            // kt_kvkell=false gives true.
            felbontaskell = !(!strproc.FindBooleanParam(Hpparam, "kt_mkell", false) && !strproc.FindBooleanParam(Hpparam, "kt_khkell", false)) || strproc.FindBooleanParam(Hpparam, "kt_kvkell", false);
            felbontasnetto = strproc.FindIntegerParam(Hpparam, "kt_alapra", 0) == 0;
            devkerekit = strproc.FindBooleanParam(Hpparam, "HP_PENZTAR_DEVKEREKIT", false) ? Convert.ToUInt16(0) : Convert.ToUInt16(2);
            defbankid = strproc.FindIntegerParam(Hpparam, "HP_DEFAULT_BANKID", 1);
            // A missing, zero or negative HP_DEFAULT_BANKID is raised to 1. For example, -3
            // becomes 1.
            defbankid = Math.Max(defbankid, 1);

            dgItemsbiz.SelectionChanged += dgItemsbiz_SelectionChanged;
            dgItemssave.SelectionChanged += dgItemssave_SelectionChanged;

            // Typing in the item partner field or the name field reruns Alapadatokfelkinal with
            // that control as sender. This lets it enable only one of the two.
            partneridtetel._textbox.TextChanged += fokonyviszam_textbox_TextChanged;
            megnev.TextChanged += fokonyviszam_textbox_TextChanged;

            // Leaving any of these controls recomputes the suggested values. The handler rebuilds
            // both the item and the posting line from the controls each time, so every listed
            // control feeds the same recalculation.
            bizonylat_datuma.LostFocus += Alapadatokfelkinal;
            partnerid.LostFocus += Alapadatokfelkinal;
            edatum.LostFocus += Alapadatokfelkinal;
            sorszam.LostFocus += Alapadatokfelkinal;
            bizonylat_szama.LostFocus += Alapadatokfelkinal;
            osszeg1.LostFocus += Alapadatokfelkinal;
            osszeg2.LostFocus += Alapadatokfelkinal;
            penztars25.LostFocus += Alapadatokfelkinal;
            penztars30.LostFocus += Alapadatokfelkinal;
            penztaragy.LostFocus += Alapadatokfelkinal;
            penztars40.LostFocus += Alapadatokfelkinal;
            penztars45.LostFocus += Alapadatokfelkinal;
            penztararfolyam.LostFocus += Alapadatokfelkinal;
            penztars60.LostFocus += Alapadatokfelkinal;
            penztars55.LostFocus += Alapadatokfelkinal;
            penztars65.LostFocus += Alapadatokfelkinal;
            penztars70.LostFocus += Alapadatokfelkinal;
            penztars25._textbox.TextChanged += fokonyviszam_textbox_TextChanged;

            PreviewKeyDown += penztarrogzit_PreviewKeyDown;

            // akkpenztar writes into these controls. The gyujtokod target is only wired when that
            // feature is on.
            akkpenztar.focuscontrol = penztars45;
            akkpenztar.s25 = penztars25;
            akkpenztar.s30 = penztars30;
            if (afagyujtokell)
                akkpenztar.gyujtokod = penztaragy;
            akkpenztar.megjegyzes = penztars45;
            penztars30.enabledcontrols.Add(penztaragy);
            penztars30.enabledcontrols.Add(penztars55);
            penztars30.enabledcontrols.Add(penztars65);
            penztars30.enabledcontrols.Add(penztars70);
            penztars30.afagyujtokell = afagyujtokell;
            penztars40.brutto = penztars60;

            // Starts the window in the btBevet direction. This also loads the item grid and sets
            // the initial State.
            btBevet_Click(btBevet, null);

            cbfelad.GotFocus += cbfelad_GotFocus;
            cbElszamol.GotFocus += cbfelad_GotFocus;
            CheckBoxKerekitese.GotFocus += cbfelad_GotFocus;

            // The balance is shown once here and again only after a successful btsave_Click.
            Egyenlegkiir();
            hp_konyvelesidatum = strproc.FindIntegerParam(Hpparam, "hp_konyvelesidatum", 0);
        }

        /// <summary>
        /// dbclient.Fiokurit is called on close regardless of its result, and focus is then
        /// returned to the application's main window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            dbclient.Fiokurit();
            Application.Current.MainWindow.Focus();
        }

        /// <summary>
        /// Shared by both direction buttons: sender decides the direction, so btimport_Click can
        /// call it with either button. If the list already holds items, the user must confirm and
        /// dbclient.Fiokurit must succeed. Otherwise the handler leaves without switching.
        /// </summary>
        private void btBevet_Click(object sender, RoutedEventArgs e)
        {
            if (dgItemsbiz.ItemsSource != null && ((List<penztarteteldisplay>)dgItemsbiz.ItemsSource).Count > 0)
            {
                if (MessageBox.Show("Nyitott könyvelés esetén fiókzárás szükséges. Valóban le akar zárni?", "Vigyázat", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    if (dbclient.Fiokurit())
                    {
                        aktbizonylatid = 0;
                        aktkulcs = 0;
                        betolttip = 0;
                        Gridfeltolt();

                    }
                    else
                    {
                        MessageBox.Show("Adatbázis hiba! Nem sikerült a tétel rögzítése!");
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // Resets the selection memory and betolttip to 0, so a previously loaded voucher stops
            // locking the header and operation grids.
            aktbizonylatid = 0;
            aktkulcs = 0;
            betolttip = 0;
            Gridfeltolt();

            bevetel = sender == btBevet;
#pragma warning disable 612, 618
            // btn65mkieg is only visible in the btKiad direction.
            btn65mkieg.Visibility = prgvar.BooleanToVisibility(!bevetel);
#pragma warning restore 612, 618
            State = kontirstate.koNorm;
            var bc = new System.Windows.Media.BrushConverter();
            var bev = bc.ConvertFromString(prgvar.ColorBevet) as System.Windows.Media.SolidColorBrush;
            var kiad = bc.ConvertFromString(prgvar.ColorKiad) as System.Windows.Media.SolidColorBrush;

            if (sender == btBevet)
            {
                btBevet.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                btKiad.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                fejlec.Background = bev;
                // akkpenztar only offers entries whose akkpbkjell matches the direction: K for
                // btBevet, T for btKiad. This matches the s20 value that KontirsaveControlbol
                // writes.
                akkpenztar.tukor = akkpk.Where(x => x.akkpbkjell == "K").ToList();
#pragma warning disable 612, 618
                // The stored cbfelad setting is read with false for this direction and true for
                // the other. cbfelad_Click writes it back with !bevetel, which gives the same
                // pairing.
                cbfelad.IsChecked = dbclient.GetBizFeladParam(false, prgvar.defpenztar.hppenztarid);
#pragma warning restore 612, 618
            }

            if (sender == btKiad)
            {
                btKiad.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                btBevet.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                fejlec.Background = kiad;
                akkpenztar.tukor = akkpk.Where(x => x.akkpbkjell == "T").ToList();
#pragma warning disable 612, 618
                cbfelad.IsChecked = dbclient.GetBizFeladParam(true, prgvar.defpenztar.hppenztarid);
#pragma warning restore 612, 618
            }
            Title = (bevetel ? "Pénztár bevét" : "Pénztár kivét") + ". Pénztár azonosító: " + prgvar.defpenztar.penztarnev;

            stHuf.Text = prgvar.defpenztar.devrovnev;
            bizonylat_datuma.datum.SelectedDate = DateTime.Today;
            Gridfeltolt();
            bizonylat_datuma.datum.Focus();
        }

        /// <summary>
        /// Reloads the item list from dbclient and restores the selection. If aktbizonylatid is
        /// found, that row is selected and the posting grid is refreshed for it. Otherwise the
        /// first row is selected. On an empty list, the item and posting controls are filled from
        /// fresh, empty display objects. The casts require GetallPenztartetel to return a List.
        /// </summary>
        private void Gridfeltolt()
        {
            dgItemsbiz.ItemsSource = dbclient.GetallPenztartetel(0, false);
            if (((List<penztarteteldisplay>)dgItemsbiz.ItemsSource).Count > 0)
            {
                if (aktbizonylatid != 0)
                {
                    var aktdisplayitem = ((List<penztarteteldisplay>)dgItemsbiz.ItemsSource).Find(dsp => dsp.hptetelid == aktbizonylatid);
                    if (aktdisplayitem != null)
                    {
                        dgItemsbiz.SelectedItem = aktdisplayitem;
                        dgItemsbiz.UpdateLayout();
                        dgItemsbiz.ScrollIntoView(dgItemsbiz.SelectedItem, dgItemsbiz.Columns[0]);
                        // The selection handler is also called directly here, so the posting grid
                        // is reloaded for the restored item.
                        dgItemsbiz_SelectionChanged(null, null);
                    }
                    else
                    {
                        dgItemsbiz.SelectedIndex = 0;
                        dgItemsbiz.UpdateLayout();
                        dgItemsbiz.ScrollIntoView(dgItemsbiz.SelectedItem, dgItemsbiz.Columns[0]);
                    }
                }
                else
                {
                    dgItemsbiz.SelectedIndex = 0;
                    dgItemsbiz.UpdateLayout();
                    dgItemsbiz.ScrollIntoView(dgItemsbiz.SelectedItem, dgItemsbiz.Columns[0]);
                }
            }
            else
            {
                TeteladatControlba(new penztarteteldisplay());
                KontirsaveControlba(new kontirsavdisplay(), new penztarteteldisplay());
            }
        }

        /// <summary>
        /// Shows the selected item and loads its posting lines. The query's 1 and 11 are the
        /// konyvtip and fiokkod that KontirsaveControlbol stamps on every line it builds, so the
        /// grid lists the lines this window writes. Line selection then follows the same rules as
        /// Gridfeltolt, using aktkulcs.
        /// </summary>
        private void dgItemsbiz_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            penztarteteldisplay curtetel = dgItemsbiz.SelectedItem as penztarteteldisplay;
            if (curtetel == null)
            {
                TeteladatControlba(new penztarteteldisplay());
            }
            else
            {
                aktbizonylatid = curtetel.hptetelid;
                TeteladatControlba(curtetel);
            }
            dgItemssave.ItemsSource = dbclient.GetAllKontirsavrbizonylathoz(aktbizonylatid, 1, 11, string.Empty, 0);
            dgItemssave.UpdateLayout();
            if (((List<kontirsavdisplay>)dgItemssave.ItemsSource).Count > 0)
            {
                if (aktkulcs != 0)
                {
                    // The null check skips empty entries in the returned list while searching for
                    // the remembered key.
                    var aktdisplayitem = ((List<kontirsavdisplay>)dgItemssave.ItemsSource).Find(dsp => dsp != null && dsp.kulcs == aktkulcs);
                    if (aktdisplayitem != null)
                    {
                        dgItemssave.SelectedItem = aktdisplayitem;
                        dgItemssave.UpdateLayout();
                        dgItemssave.ScrollIntoView(dgItemssave.SelectedItem, dgItemssave.Columns[0]);
                    }
                    else
                    {
                        dgItemssave.SelectedIndex = 0;
                        dgItemssave.UpdateLayout();
                        dgItemssave.ScrollIntoView(dgItemssave.SelectedItem, dgItemssave.Columns[0]);
                    }
                }
                else
                {
                    dgItemssave.SelectedIndex = 0;
                    dgItemssave.UpdateLayout();
                    dgItemssave.ScrollIntoView(dgItemssave.SelectedItem, dgItemssave.Columns[0]);
                }
            }
            else
            {
                // With no lines, the posting controls are cleared, and the selected item (or an
                // empty one) supplies the item id shown with them.
                aktkulcs = 0;
                KontirsaveControlba(new kontirsavdisplay(), curtetel ?? new penztarteteldisplay());
            }
        }

        /// <summary>
        /// Keeps aktkulcs in step with the selected line and copies that line into the posting
        /// controls. With nothing selected, both the key and the controls fall back to empty
        /// values.
        /// </summary>
        private void dgItemssave_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            penztarteteldisplay curtetel = dgItemsbiz.SelectedItem as penztarteteldisplay;
            kontirsavdisplay savolas = dgItemssave.SelectedItem as kontirsavdisplay;
            if (savolas == null)
            {
                aktkulcs = 0;
            }
            else
            {
                aktkulcs = savolas.kulcs;
            }
            KontirsaveControlba(savolas ?? new kontirsavdisplay(), curtetel ?? new penztarteteldisplay());
        }

        /// <summary>
        /// Builds the voucher header from the controls and the desk settings, then totals the items
        /// through Szamolgatok. biztipus is set first because Szamolgatok reads it. ev, biztipid
        /// and bszam go through Convert, which throws FormatException on non-numeric text. The
        /// print settings come from the period parameters, and both copy counts default to 1.
        /// </summary>
        private penztarfejdisplay FejlecadatControlbol()
        {
            penztarfejdisplay fej = new penztarfejdisplay
            {
                penztarfejid = 0,
                bdatum = Convert.ToDateTime(bizonylat_datuma.datum.SelectedDate)
            };
            // A HUF desk stores 1 when CheckBoxKerekitese is ticked and 0 otherwise. A currency
            // desk starts at 0, uses 2 for a btKiad voucher with cbElszamol ticked, and uses 3 for
            // a btBevet voucher loaded through btback_Click (betolttip 2).
            if (!Devpenztar_e)
            {
                fej.biztipus = Convert.ToInt16(CheckBoxKerekitese.IsChecked == true);
            }
            else
            {
                fej.biztipus = 0;
                if (!bevetel && cbElszamol.IsChecked == true) fej.biztipus = 2;
                if (bevetel && betolttip == 2) fej.biztipus = 3;
            }
            fej.ev = Convert.ToInt16(ev.Text);
            fej.biztipid = Convert.ToInt32(biztipid.Text);
            fej.bszam = Convert.ToInt32(bszam.Text);
            fej.devrovnev = prgvar.defpenztar.devrovnev;
            fej.felad = Convert.ToInt16(cbfelad.IsChecked);
            fej.hppenztarid = prgvar.defpenztar.hppenztarid;
            fej.idoszak_azonosito = prgvar.Aktidoszak.idoszak_azonosito;
            fej.kiorbe = Convert.ToInt16(bevetel);
            fej.kruserid = prgvar.Aktuseradat.kruserid;
            fej.mgj = megjegyzes.Text;
            fej.partnerid = partnerid.LastPartner;
            fej.pnev = partnerid.Text;
            fej.pbizszam = 0;
            fej.pr = 0;
            fej.storno = 0;
            // The header carries the grid's own item list, so the totals below are computed from
            // what is displayed.
            fej.tetelek = (List<penztarteteldisplay>)dgItemsbiz.ItemsSource;
            fej.nowprint = strproc.FindBooleanParam(Hpparam, "hp_nowprint", false);
            fej.sorszammegjelenik = strproc.FindBooleanParam(Hpparam, "HP_PENZTAR_SORSZAM_MEGJELENIK", false);
            fej.biznewpage = strproc.FindBooleanParam(Hpparam, "hp_biznewpage", false);
            fej.peldnewpage = strproc.FindBooleanParam(Hpparam, "hp_peldnewpage", false);
            fej.kiadpeldany = (Int16)strproc.FindIntegerParam(Hpparam, "hp_peldki", 1);
            fej.bevetpeldany = (Int16)strproc.FindIntegerParam(Hpparam, "hp_peldbe", 1);
            fej.telephelycim = prgvar.defpenztar.telephelycim;
            fej.cegnev = prgvar.Listarakerulocegnev;
            fej.adoszam = prgvar.Listarakeruloadoszam;
            Szamolgatok(fej);
            return fej;
        }

        private void FejlecadatControlba(penztarfejdisplay fej)
        {
            bizonylat_datuma.datum.SelectedDate = fej.bdatum;
            ev.Text = fej.ev.ToString();
            biztipid.Text = fej.biztipid.ToString();
            bszam.Text = fej.bszam.ToString();
            cbfelad.IsChecked = fej.felad == 1;
            megjegyzes.Text = fej.mgj;
            partnerid.LastPartner = fej.partnerid;
            partnerid.Text = fej.pnev;
        }

        /// <summary>
        /// Recomputes both totals from the items. On a currency desk, osszegdeviza sums the
        /// currency amounts. osszeg adds each amount times its rate passed through mker, but only
        /// for btBevet vouchers whose biztipus is not 3; otherwise it stays 0. For example, items
        /// of 100 and 50 at rate 400 give osszegdeviza 150 and osszeg as the mker results of 40000
        /// and 20000. On a HUF desk, osszeg sums brutto_osszesen_ft, and null counts as 0.
        /// </summary>
        private void Szamolgatok(penztarfejdisplay fej)
        {
            fej.osszeg = 0;
            fej.osszegdeviza = 0;
            foreach (penztarteteldisplay dsp in fej.tetelek)
            {
                if (Devpenztar_e)
                {
                    fej.osszegdeviza += dsp.brutto_osszesen;
                    if ((bevetel) && (fej.biztipus != 3))
                    {
                        fej.osszeg += (dsp.brutto_osszesen * dsp.arfolyam).GetValueOrDefault().mker();
                    }
                }
                else
                {
                    fej.osszeg += dsp.brutto_osszesen_ft.GetValueOrDefault();
                }
            }
        }

        /// <summary>
        /// Copies one item into the item controls. A new display object has edatum equal to
        /// DateTime.MinValue, and that case shows today's date instead.
        /// </summary>
        private void TeteladatControlba(penztarteteldisplay tetel)
        {
            sorszam.Text = tetel.sorszam;
            bizonylat_szama.Text = tetel.ebszam;
            edatum.datum.SelectedDate = tetel.edatum != DateTime.MinValue ? tetel.edatum : DateTime.Today;
            partneridtetel.LastPartner = tetel.partnerid.GetValueOrDefault();
            megnev.Text = tetel.megnevezes;
            megjegyzestetel.Text = tetel.mgj;
            osszeg1.Value = Convert.ToDouble(tetel.brutto_osszesen);
            osszeg2.Text = string.Format(prgvar.numformategesz, tetel.brutto_osszesen_ft);
            penztararfolyam.LastArfolyam = Convert.ToDouble(tetel.arfolyam);
            hptetelid.Text = tetel.hptetelid.ToString();
        }

        /// <summary>
        /// Builds an item from the controls. It calls FejlecadatControlbol only to get biztipus, so
        /// every header conversion runs here too, and a bad ev text fails item building as well.
        /// The amount goes through mker with 2 on a currency desk and 0 on a HUF desk.
        /// </summary>
        private penztarteteldisplay TeteladatControlbol()
        {
            penztarfejdisplay fejadat = FejlecadatControlbol();
            penztarteteldisplay tetel = new penztarteteldisplay
            {
                penztarfejid = prgvar.defpenztar.hppenztarid,
                sorszam = sorszam.Text,
                ebszam = bizonylat_szama.Text,
                edatum = edatum.datum.SelectedDate ?? DateTime.Today,
                partnerid = partneridtetel.LastPartner,
                megnevezes = megnev.Text,
                mgj = megjegyzestetel.Text,
                brutto_osszesen = Convert.ToDecimal(osszeg1.Value.mker(Devpenztar_e ? 2 : 0)),
                arfolyam = Convert.ToDecimal(penztararfolyam.LastArfolyam)
            };
            // A currency item's HUF amount is amount times rate through mker for btBevet unless
            // biztipus is 3, and 0 otherwise. For example, 100 at rate 400 gives the mker result
            // of 40000 for btBevet and 0 for btKiad. A HUF item copies its own amount.
            if (Devpenztar_e)
            {
                tetel.brutto_osszesen_ft = (bevetel && (fejadat.biztipus != 3)) ? (tetel.brutto_osszesen * tetel.arfolyam).mker() : 0;
            }
            else
            {
                tetel.brutto_osszesen_ft = tetel.brutto_osszesen;
            }
            // Throws FormatException if hptetelid.Text is not a number. TeteladatControlba always
            // fills it with the shown item's id.
            tetel.hptetelid = Convert.ToInt32(hptetelid.Text);
            tetel.penztarfejid = prgvar.Aktuseradat.kruserid;
            tetel.bevetel = bevetel;
            return tetel;
        }

        /// <summary>
        /// Fills the posting controls. Null strings become empty. The amount controls show the
        /// currency values on a currency desk and the HUF values otherwise. Null nullable amounts
        /// reach Convert as null and show as 0.
        /// </summary>
        private void KontirsaveControlba(kontirsavdisplay adat, penztarteteldisplay badat)
        {
            kulcs.Text = adat.kulcs.ToString();
            bizonylatid.Text = badat.hptetelid.ToString();
            penztars25.Text = adat.s25 ?? string.Empty;
            penztars30.Text = adat.s30 ?? string.Empty;
            penztaragy.Text = adat.afagyujt ?? string.Empty;
            penztars40.Text = adat.s40 ?? string.Empty;
            penztars45.Text = adat.s45 ?? string.Empty;
            if (Devpenztar_e)
            {
                penztars60.Value = Convert.ToDouble(adat.devertek);
                penztars55.LastAfa = Convert.ToDouble(adat.s55);
                penztars55.LastAfatipid = Convert.ToInt32(adat.afatipid);
                penztars65.Value = Convert.ToDouble(adat.devnetto);
                penztars70.Value = Convert.ToDouble(adat.devafa);
            }
            else
            {
                penztars60.Value = Convert.ToDouble(adat.s60);
                penztars55.LastAfa = Convert.ToDouble(adat.s55);
                penztars55.LastAfatipid = Convert.ToInt32(adat.afatipid);
                penztars65.Value = Convert.ToDouble(adat.s65);
                penztars70.Value = Convert.ToDouble(adat.s70);
            }
        }

        /// <summary>
        /// Builds a posting line from the controls and the item passed in. The fixed konyvtip 1 and
        /// fiokkod 11 are what the posting grid filters on. s20 is K for btBevet and T for btKiad.
        /// The item's partner id is used when it is nonzero; otherwise its name goes into s50. s40
        /// is kept only when Vevovagyszallito_e accepts the s25 account, and hivjell is D exactly
        /// when s40 is non-empty.
        /// </summary>
        private kontirsavdisplay KontirsaveControlbol(penztarteteldisplay badat)
        {
            kontirsavdisplay adat = new kontirsavdisplay
            {
                kulcs = Convert.ToInt32(kulcs.Text),
                bizonylatid = Convert.ToInt32(bizonylatid.Text),
                s25 = penztars25.Text
            };
            Boolean vevoszallito_e = strproc.Vevovagyszallito_e(adat.s25, "v", iid, "");
            adat.s27 = prgvar.defpenztar.szamlaszam;
            adat.s30 = penztars30.Text;
            adat.s35 = badat.ebszam;
            adat.bankid = 0;
            adat.fiokkod = 11;
            adat.idoszak_azonosito = iid;
            adat.s20 = bevetel ? "K" : "T";
            adat.konyvtip = 1;
            adat.kruserid = prgvar.Aktuseradat.kruserid;
            adat.devrovnev = prgvar.defpenztar.devrovnev;
            if (badat.partnerid != 0)
            {
                adat.partnerid = badat.partnerid;
                adat.s50 = null;
            }
            else
            {
                adat.partnerid = 0;
                adat.s50 = badat.megnevezes;
            }
            adat.s40 = vevoszallito_e ? penztars40.Text : null;
            adat.hivjell = !string.IsNullOrEmpty(adat.s40) ? "D" : null;
            adat.sorszam = badat.sorszam;
            // The posting date is the item date by default. hp_konyvelesidatum nonzero switches
            // it to the voucher date.
            adat.s05 = hp_konyvelesidatum == 0 ? edatum.datum.SelectedDate : bizonylat_datuma.datum.SelectedDate;
            adat.s45 = penztars45.Text;
            adat.arfolyam = badat.arfolyam;
            adat.devarf = "K";
            // On a currency desk, s60 is devertek times rate through mker(devkerekit). With an s30
            // account on a btBevet line, s70 is devafa times rate and s65 is the rest. For
            // example, devertek 127, devafa 27 and rate 400 give s60 50800, s70 10800 and s65
            // 40000.
            if (Devpenztar_e)
            {
                adat.devertek = Convert.ToDecimal(penztars60.Value);
                adat.s60 = (adat.devertek * adat.arfolyam).mker(devkerekit);
                if (!string.IsNullOrEmpty(adat.s30))
                {
                    adat.afagyujt = penztaragy.Text;
                    adat.afadat = badat.edatum;
                    adat.s55 = Convert.ToDecimal(penztars55.LastAfa);
                    adat.afatipid = penztars55.LastAfatipid;
                    adat.devnetto = Convert.ToDecimal(penztars65.Value);
                    adat.devafa = Convert.ToDecimal(penztars70.Value);
                    if (bevetel)
                    {
                        adat.s70 = (adat.devafa * adat.arfolyam).mker();
                        adat.s65 = adat.s60 - adat.s70;
                    }
                    else
                    {

                        adat.s60 = 0;
                        adat.arfolyam = 0;
                        adat.s70 = 0;
                        adat.s65 = adat.s60 - adat.s70;
                    }
                }
                else
                {
                    adat.afagyujt = null;
                    adat.afadat = null;
                    adat.s55 = 0;
                    adat.afatipid = 0;
                    adat.devnetto = 0;
                    adat.devafa = 0;
                }
            }
            else
            {
                // A HUF line stores rate 0 and takes s60, s65 and s70 directly from the amount
                // controls. The afa fields are filled only when an s30 account is given, and are
                // zeroed otherwise.
                adat.arfolyam = 0;
                adat.s60 = Convert.ToDecimal(penztars60.Value);
                if (!string.IsNullOrEmpty(adat.s30))
                {
                    adat.afagyujt = penztaragy.Text;
                    adat.afadat = badat.edatum;
                    adat.s55 = Convert.ToDecimal(penztars55.LastAfa);
                    adat.afatipid = penztars55.LastAfatipid;
                    adat.s65 = Convert.ToDecimal(penztars65.Value);
                    adat.s70 = Convert.ToDecimal(penztars70.Value);
                }
                else
                {
                    adat.afagyujt = null;
                    adat.afadat = null;
                    adat.s55 = 0;
                    adat.afatipid = 0;
                    adat.s65 = 0;
                    adat.s70 = 0;
                }
            }
            adat.afabais = "2";
            adat.valos = 1;
            adat.vegleges = 0;
            return adat;
        }

        /// <summary>
        /// Loads the lookup lists into the controls. Partners, afa types and collectors are fetched
        /// only on the first call, which then clears Indulok. The akk list and both account lists
        /// are fetched on every call. The wait cursor is restored when the using block ends, even
        /// on an exception.
        /// </summary>
        private void Torzsekfeltolt()
        {
            using (new StackedCursorOverride(Cursors.Wait))
            {
                if (Indulok)
                {
                    partnerek = dbclient.GetAllPartnerDisplayKontirozashoz(1, 0, 0, null);
                    partnerid.tukor = partnerek;
                    partnerid.NewPartnerEnable = ujogok.JogaVan(20);
                    partneridtetel.tukor = partnerek;
                    partneridtetel.NewPartnerEnable = ujogok.JogaVan(20);
                    afak = dbclient.GetAllAfatip(DateTime.Today);
                    penztars55.tukor = afak;
                    afagyujtok = dbclient.GetAllAfagyujto();
                    penztaragy.tukor = afagyujtok;
                    Indulok = false;
                }
                GetAllAkkTukor();
                // akkpenztar gets GetAllAkkTukor as a callback, so it can reload its list through
                // this window later.
                akkpenztar.Getalltukor = GetAllAkkTukor;
                akkpenztar.NewAkkEnable = ujogok.JogaVan(20);
                akkpenztar.afagyujtok = afagyujtok;
                tukor = dbclient.GetAllSzamlatukor(iid, false);
                tukorAFA = dbclient.AFAszamlaszamok(iid);
                penztars25.tukor = tukor;
                penztars30.tukor = tukorAFA;
            }
        }

        /// <summary>
        /// Reloads the akk list for the period and gives it to akkpenztar unfiltered. btBevet_Click
        /// later narrows akkpenztar.tukor by akkpbkjell.
        /// </summary>
        public void GetAllAkkTukor()
        {
            akkpk = dbclient.GetAllAkk(iid, 0);
            akkpenztar.Tipus = 0;
            akkpenztar.tukor = akkpk;
        }

        /// <summary>
        /// Shows the T, K and E values of the desk's balance for the current period, each formatted
        /// with prgvar.numformat.
        /// </summary>
        private void Egyenlegkiir()
        {
            PBEgyenleg p = dbclient.penztaregyenleg(prgvar.defpenztar.hppenztarid, prgvar.Aktidoszak.idoszak_azonosito);
            stT.Text = string.Format(prgvar.numformat, p.T);
            stK.Text = string.Format(prgvar.numformat, p.K);
            stE.Text = string.Format(prgvar.numformat, p.E);
        }

        /// <summary>
        /// Applies the control layout for the current State. koNothing leaves everything as it is.
        /// The first block depends only on the desk's currency and direction. The later blocks
        /// enable or lock whole container grids per state. koBizIns, koBizKontIns and koBizModi
        /// apply identical settings, and so do koKontIns and koKontModi.
        /// </summary>
        private void Statechanged()
        {
            if (State == kontirstate.koNothing) return;
            using (new StackedCursorOverride(Cursors.Wait))
            {
                #region Engedélyező oldal
                sorszam.IsEnabled = sorszamkell;
                // On a HUF desk the rounding checkbox is offered and the rate and HUF-amount
                // controls are hidden. On a currency desk they appear only for btBevet, and
                // cbElszamol only for btKiad.
                if (!Devpenztar_e)
                {
#pragma warning disable 612, 618
                    CheckBoxKerekitese.Visibility = prgvar.BooleanToVisibility(true);
                    cbElszamol.Visibility = prgvar.BooleanToVisibility(false);
                    penztararfolyam.Visibility = prgvar.BooleanToVisibility(false);
                    arfolyamtxt.Visibility = prgvar.BooleanToVisibility(false);
                    osszeg2txt.Visibility = prgvar.BooleanToVisibility(false);
                    osszeg2.Visibility = prgvar.BooleanToVisibility(false);
                    osszeg1txt.Text = "Bizonylatérték";
                    penztars70.Mask = "12 999 999 999";
                    btback.Visibility = Visibility.Collapsed;
#pragma warning restore 612, 618
                }
                else
                {
#pragma warning disable 612, 618
                    CheckBoxKerekitese.Visibility = prgvar.BooleanToVisibility(false);
                    CheckBoxKerekitese.IsChecked = false;
                    cbElszamol.Visibility = prgvar.BooleanToVisibility(!bevetel);
                    penztararfolyam.Visibility = prgvar.BooleanToVisibility(bevetel);
                    arfolyamtxt.Visibility = prgvar.BooleanToVisibility(bevetel);
                    osszeg2txt.Visibility = prgvar.BooleanToVisibility(bevetel);
                    osszeg2.Visibility = prgvar.BooleanToVisibility(bevetel);
                    osszeg1txt.Text = "Bizonylatérték ( " + prgvar.defpenztar.devrovnev + " )";
                    osszeg2txt.Text = "Bizonylatérték ( HUF )";
                    penztars70.Mask = "999 999 999,99";
                    // btback is shown only on a currency desk, for btBevet, with no loaded
                    // voucher. btimport is shown only when nothing is loaded.
                    btback.Visibility = prgvar.BooleanToVisibility(bevetel && (betolttip == 0));
                    btimport.Visibility = prgvar.BooleanToVisibility(betolttip == 0);
#pragma warning restore 612, 618

                }
                #endregion
                // Browsing state. If a voucher was loaded (betolttip 1 or 2), the header and the
                // item and posting operation grids stay disabled and rounding is switched off.
                // btimport is enabled only when dbclient reported that the Kalmar source exists.
                if (State == kontirstate.koNorm)
                {
                    strproc.Controlsenable(true, gridkonyvtip);

                    strproc.Controlsenable(betolttip == 0, fejlec);

                    strproc.Controlsenable(true, tetelek);
                    strproc.Controlsenable(true, kontirozasok);

                    strproc.ControlsReadOnly(true, gridfej);
                    strproc.Controlsenable(false, teteltarolgrid);
                    strproc.Controlsenable(betolttip == 0, tetelmuveletgrid);

                    strproc.ControlsReadOnly(true, gridpenztar);
                    strproc.Controlsenable(false, savetarolgrid);

                    strproc.Controlsenable(betolttip == 0, savemuveletgrid);
                    CheckBoxKerekitese.IsEnabled = betolttip == 0;
                    if (betolttip != 0) CheckBoxKerekitese.IsChecked = false;
                    megjegyzes.IsEnabled = true;
                    btimport.IsEnabled = vankalmar;
                }

                // Item-editing states unlock the item fields and their save buttons, and disable
                // the item grid so the selection cannot move during editing.
                if (State == kontirstate.koBizIns)
                {
                    strproc.Controlsenable(false, gridkonyvtip);

                    strproc.Controlsenable(false, fejlec);

                    strproc.Controlsenable(true, tetelek);
                    strproc.Controlsenable(false, kontirozasok);

                    strproc.ControlsReadOnly(false, gridfej);
                    strproc.Controlsenable(true, teteltarolgrid);
                    strproc.Controlsenable(false, tetelmuveletgrid);

                    strproc.ControlsReadOnly(true, gridpenztar);
                    strproc.Controlsenable(false, savetarolgrid);
                    strproc.Controlsenable(false, savemuveletgrid);
                    dgItemsbiz.IsEnabled = false;
                    sorszam.IsEnabled = sorszamkell;
                }

                if (State == kontirstate.koBizKontIns)
                {
                    strproc.Controlsenable(false, gridkonyvtip);

                    strproc.Controlsenable(false, fejlec);

                    strproc.Controlsenable(true, tetelek);
                    strproc.Controlsenable(false, kontirozasok);

                    strproc.ControlsReadOnly(false, gridfej);
                    strproc.Controlsenable(true, teteltarolgrid);
                    strproc.Controlsenable(false, tetelmuveletgrid);

                    strproc.ControlsReadOnly(true, gridpenztar);
                    strproc.Controlsenable(false, savetarolgrid);
                    strproc.Controlsenable(false, savemuveletgrid);
                    dgItemsbiz.IsEnabled = false;
                    sorszam.IsEnabled = sorszamkell;
                }

                if (State == kontirstate.koBizModi)
                {
                    strproc.Controlsenable(false, gridkonyvtip);

                    strproc.Controlsenable(false, fejlec);

                    strproc.Controlsenable(true, tetelek);
                    strproc.Controlsenable(false, kontirozasok);

                    strproc.ControlsReadOnly(false, gridfej);
                    strproc.Controlsenable(true, teteltarolgrid);
                    strproc.Controlsenable(false, tetelmuveletgrid);

                    strproc.ControlsReadOnly(true, gridpenztar);
                    strproc.Controlsenable(false, savetarolgrid);
                    strproc.Controlsenable(false, savemuveletgrid);
                    dgItemsbiz.IsEnabled = false;
                    sorszam.IsEnabled = sorszamkell;
                }

                // Posting-editing states unlock the posting fields and their save buttons, and
                // disable the posting grid in the same way.
                if (State == kontirstate.koKontIns)
                {
                    strproc.Controlsenable(false, gridkonyvtip);

                    strproc.Controlsenable(false, fejlec);

                    strproc.Controlsenable(false, tetelek);
                    strproc.Controlsenable(true, kontirozasok);

                    strproc.ControlsReadOnly(true, gridfej);
                    strproc.Controlsenable(false, teteltarolgrid);
                    strproc.Controlsenable(false, tetelmuveletgrid);

                    strproc.ControlsReadOnly(false, gridpenztar);
                    strproc.Controlsenable(true, savetarolgrid);
                    strproc.Controlsenable(false, savemuveletgrid);
                    dgItemssave.IsEnabled = false;
                }

                if (State == kontirstate.koKontModi)
                {
                    strproc.Controlsenable(false, gridkonyvtip);

                    strproc.Controlsenable(false, fejlec);

                    strproc.Controlsenable(false, tetelek);
                    strproc.Controlsenable(true, kontirozasok);

                    strproc.ControlsReadOnly(true, gridfej);
                    strproc.Controlsenable(false, teteltarolgrid);
                    strproc.Controlsenable(false, tetelmuveletgrid);

                    strproc.ControlsReadOnly(false, gridpenztar);
                    strproc.Controlsenable(true, savetarolgrid);
                    strproc.Controlsenable(false, savemuveletgrid);
                    dgItemssave.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Recomputes suggestions whenever a watched control loses focus or changes text. It
        /// rebuilds the item and a posting line from the controls, then reacts to the sender. In
        /// posting-capable states it sets the enabled controls and prefills amounts; in
        /// item-capable states it fetches the rate. koNorm falls into both groups.
        /// </summary>
        private void Alapadatokfelkinal(object sender, RoutedEventArgs e)
        {
            penztarteteldisplay badat = TeteladatControlbol();
            kontirsavdisplay sav = KontirsaveControlbol(badat);
            // The HUF amount shown is amount times rate through mker. For example, 250 at rate 400
            // gives the mker result of 100000.
            if (sender == osszeg1 || sender == penztararfolyam)
                osszeg2.Text = string.Format(prgvar.numformategesz, (osszeg1.Value * penztararfolyam.LastArfolyam).mker());
            // The item partner and the free-text name exclude each other: text in one disables the
            // other, and clearing it enables the other again.
            if (sender == partneridtetel._textbox)
                megnev.IsEnabled = string.IsNullOrEmpty(partneridtetel.Text);
            if (sender == megnev)
                partneridtetel.IsEnabled = string.IsNullOrEmpty(megnev.Text);
            arfolyam arf = new arfolyam();
            if (State == kontirstate.koNorm || State == kontirstate.koKontIns || State == kontirstate.koKontModi)
            {
                // s40 can only be entered for an item with a partner whose s25 account passes
                // Vevovagyszallito_e. Such an account also disables the s30 account.
                Boolean vevoszallito_e = (!string.IsNullOrEmpty(sav.s25) && strproc.Vevovagyszallito_e(sav.s25, "v", iid, ""));
                penztars40.partnerid = badat.partnerid.GetValueOrDefault();
                penztars40.fsz = sav.s25;
#pragma warning disable 612, 618
                penztars40.IsEnabled = badat.partnerid.GetValueOrDefault() != 0 && vevoszallito_e;
#pragma warning restore 612, 618
                penztars40.devizabiz = Devpenztar_e;
                penztars40.iid = iid;
                penztars30.IsEnabled = !vevoszallito_e;
                penztaragy.IsEnabled = afagyujtokell && !string.IsNullOrEmpty(sav.s30);
                // Only afa types whose ervkezd is on or before the item date are offered.
                penztars55.tukor = afak.Where(x => x.ervkezd <= badat.edatum).ToList();
                // An empty amount is prefilled with what is still unposted on the item: currency
                // amount on a currency desk, HUF amount otherwise, minus Eddigkonyvelt. For
                // example, an item of 10000 with 6000 already posted suggests 4000.
                if (penztars60.Value == 0)
                {
                    Double eddigfel = Convert.ToDouble(Eddigkonyvelt(badat.hptetelid));
                    penztars60.Value = Devpenztar_e ? Convert.ToDouble(badat.brutto_osszesen) - eddigfel : Convert.ToDouble(badat.brutto_osszesen_ft) - eddigfel;
                }
                penztars55.IsEnabled = !string.IsNullOrEmpty(sav.s30);
                penztars65.IsEnabled = !string.IsNullOrEmpty(sav.s30);
                penztars70.IsEnabled = !string.IsNullOrEmpty(sav.s30);
                // Choosing an afa rate r splits the gross amount: afa = gross*r/(100+r), with 2
                // decimals on a currency desk, and net = gross - afa. For example, 12700 at 27
                // gives afa 2700 and net 10000.
                if (sender == penztars55)
                {
                    if (Devpenztar_e)
                    {
                        penztars70.Mask = "999 999 999,99";
                        penztars70.Value = (penztars60.Value * (penztars55.LastAfa / (100 + penztars55.LastAfa))).mker(2);
                    }
                    else
                    {
                        penztars70.Mask = "12 999 999 999";
                        penztars70.Value = (penztars60.Value * (penztars55.LastAfa / (100 + penztars55.LastAfa))).mker();
                    }
                    penztars65.Value = penztars60.Value - penztars70.Value;
                }
                cbfelbontaskell.IsEnabled = felbontaskell;
            }
            if (State == kontirstate.koNorm || State == kontirstate.koBizIns || State == kontirstate.koBizModi)
            {
                // The rate is editable only for a currency desk in the btBevet direction. The
                // lookup below is skipped when the rate control itself is the sender, so a rate
                // typed by the user is not overwritten.
                penztararfolyam.IsEnabled = Devpenztar_e && bevetel;
                if ((sender != penztararfolyam) && (penztararfolyam.IsEnabled))
                {
                    penztararfolyam.Devrovnev = prgvar.defpenztar.devrovnev;
                    // KontirsaveControlbol always sets bankid to 0, so this picks defbankid.
                    penztararfolyam.Bank = sav.bankid.GetValueOrDefault() != 0 ? sav.bankid ?? 1 : defbankid;
                    penztararfolyam.ArfolyamTipus = sav.devarf;
                    penztararfolyam.Devdat = badat.edatum;
                    // A new item date clears the rate, so the next lines fetch the rate for that
                    // date.
                    if (sender == edatum)
                        badat.arfolyam = 0;
                    if ((badat.arfolyam.GetValueOrDefault() == 0) && (sav.devrovnev!="HUF"))
                    {
                        dbclient.GetAktualisArfolyam(dbclient.wkdc, penztararfolyam.Bank, sav.devrovnev, badat.edatum, ref arf);
                        // The devertk, deverte or devertv field is chosen by devarf.
                        // KontirsaveControlbol always sets devarf to K, so devertk is used here.
                        badat.arfolyam = sav.devarf == "K" ? arf.devertk : (sav.devarf == "/" ? arf.deverte : arf.devertv);
                    }
                    // Writing 0 first means the following assignment always changes the value,
                    // even when the fetched rate equals the one already shown.
                    penztararfolyam.LastArfolyam = 0;
                    penztararfolyam.LastArfolyam = Convert.ToDouble(badat.arfolyam);
                }
            }
        }

        private void fokonyviszam_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Forwards to Alapadatokfelkinal with null event args; that handler only reads sender.
            Alapadatokfelkinal(sender, null);
        }

        /// <summary>
        /// Shows the posting panel and gives its row 0.45 star height while cbfelad is ticked, and
        /// collapses the row to 0 otherwise. It stores the choice per direction with the same
        /// true/false pairing that btBevet_Click reads. The null check covers a Click raised before
        /// kontirozasok exists.
        /// </summary>
        private void cbfelad_Click(object sender, RoutedEventArgs e)
        {
            if (kontirozasok == null) return;
            kontirozasok.Visibility = prgvar.BooleanToVisibility(cbfelad.IsChecked == true);
            if (cbfelad.IsChecked == true)
                krow.Height = new GridLength(0.45, GridUnitType.Star);
            else
                krow.Height = new GridLength(0, GridUnitType.Star);
            UpdateLayout();
            dbclient.BizFeladParamModi(!bevetel, cbfelad.IsChecked == true, prgvar.defpenztar.hppenztarid);
        }

        private void cbfelad_LostFocus(object sender, RoutedEventArgs e) { }

        /// <summary>
        /// Closes the popups of the listed lookup controls among the grid's direct children.
        /// Because it compares exact types, subclasses and nested controls are not affected.
        /// </summary>
        private void PopupsClose(Grid _Grid)
        {
            foreach (UIElement c in _Grid.Children)
            {
                if (c.GetType() == typeof(AfagyujtoTextBox)) ((AfagyujtoTextBox)c).popup1.IsOpen = false;
                if (c.GetType() == typeof(AfaTextBox)) ((AfaTextBox)c).popup1.IsOpen = false;
                if (c.GetType() == typeof(AkkTextBox)) ((AkkTextBox)c).popup1.IsOpen = false;
                if (c.GetType() == typeof(ArfolyamTextBox)) ((ArfolyamTextBox)c).popup1.IsOpen = false;
                if (c.GetType() == typeof(EszkozTextBox)) ((EszkozTextBox)c).popup1.IsOpen = false;
                if (c.GetType() == typeof(HivTextBox)) ((HivTextBox)c).popup1.IsOpen = false;
                if (c.GetType() == typeof(MunkaszamTextBox)) ((MunkaszamTextBox)c).popup1.IsOpen = false;
                if (c.GetType() == typeof(PartnerTextBox)) ((PartnerTextBox)c).popup1.IsOpen = false;
                if (c.GetType() == typeof(SzamlaszamTextBox)) ((SzamlaszamTextBox)c).popup1.IsOpen = false;
            }
        }

        private void cbfelad_GotFocus(object sender, RoutedEventArgs e)
        {
            mysender = sender;
        }

        /// <summary>
        /// Keyboard handling for the whole window runs before the focused control sees the key.
        /// Escape closes popups and cancels from any listed state. Return acts on the checkbox that
        /// last had focus. F3 and F4 fill the next number into the focused number field.
        /// </summary>
        private void penztarrogzit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if ((State == kontirstate.koNorm) || (State == kontirstate.koBizIns) || (State == kontirstate.koBizModi) || (State == kontirstate.koKontIns) || (State == kontirstate.koKontModi) || (State == kontirstate.koBizKontIns))
                {
                    PopupsClose(gridfej);
                    PopupsClose(gridpenztar);
                    PopupsClose(fejlec);
                    btCancel_Click(btCancel, null);
                }
            }
            if (e.Key == Key.Return)
            {
                #region Bevétel felad/kerekítése miatti könyvelési tétel készítése
                // Return on cbfelad opens a new item only for a currency desk in the btBevet
                // direction. Return on cbElszamol or on the rounding checkbox opens one in any
                // direction. All three require koNorm and use koBizKontIns, so saving the item can
                // lead straight to its postings.
                if ((mysender == cbfelad) && (State == kontirstate.koNorm) && (Devpenztar_e) && (bevetel))
                {
                    Ujtetel(kontirstate.koBizKontIns);
                }
                else if ((mysender == cbElszamol) && (State == kontirstate.koNorm))
                {
                    Ujtetel(kontirstate.koBizKontIns);
                }
                else if ((mysender == CheckBoxKerekitese) && (State == kontirstate.koNorm) )
                {
                    Ujtetel(kontirstate.koBizKontIns);
                }
                #endregion
                mysender = null;
            }
            if (e.Key == Key.F3)
            {
                if (((State == kontirstate.koNorm) || (State == kontirstate.koBizModi) || (State == kontirstate.koBizIns))
                    && (Keyboard.FocusedElement == bizonylat_szama))
                {
                    // The number to step from is the field's text, else its elozoadat, else the
                    // last stored voucher number for this direction. F3 passes true to
                    // IncrementBizAzon, and F4 passes false.
                    string asz = string.IsNullOrEmpty(bizonylat_szama.Text) ? bizonylat_szama.elozoadat : bizonylat_szama.Text;
                    asz = string.IsNullOrEmpty(asz) ? dbclient.UtolsoPenztarBizonylatszam(Convert.ToInt16(bevetel)) : asz;
                    bizonylat_szama.Text = strproc.IncrementBizAzon(asz, true);
                }
                if (((State == kontirstate.koNorm) || (State == kontirstate.koBizModi) || (State == kontirstate.koBizIns))
                    && (Keyboard.FocusedElement == sorszam))
                {
                    string asz = string.IsNullOrEmpty(sorszam.Text) ? sorszam.elozoadat : sorszam.Text;
#pragma warning disable 612, 618
                    asz = string.IsNullOrEmpty(asz) ? dbclient.UtolsoBizonylatszamvagysorszam(1, false) : asz;
#pragma warning restore 612, 618
                    sorszam.Text = strproc.IncrementBizAzon(asz, true);
                }
            }
            if (e.Key == Key.F4)
            {
                if (((State == kontirstate.koNorm) || (State == kontirstate.koBizModi) || (State == kontirstate.koBizIns))
                    && (Keyboard.FocusedElement == bizonylat_szama))
                {
                    string asz = string.IsNullOrEmpty(bizonylat_szama.Text) ? bizonylat_szama.elozoadat : bizonylat_szama.Text;
                    asz = string.IsNullOrEmpty(asz) ? dbclient.UtolsoPenztarBizonylatszam(Convert.ToInt16(bevetel)) : asz;
                    bizonylat_szama.Text = strproc.IncrementBizAzon(asz, false);
                }
                if (((State == kontirstate.koNorm) || (State == kontirstate.koBizModi) || (State == kontirstate.koBizIns))
                    && (Keyboard.FocusedElement == sorszam))
                {
                    string asz = string.IsNullOrEmpty(sorszam.Text) ? sorszam.elozoadat : sorszam.Text;
#pragma warning disable 612, 618
                    asz = string.IsNullOrEmpty(asz) ? dbclient.UtolsoBizonylatszamvagysorszam(1, false) : asz;
#pragma warning restore 612, 618
                    sorszam.Text = strproc.IncrementBizAzon(asz, false);
                }
            }
        }

        /// <summary>
        /// Sets the state first, so the item controls are unlocked, then shows an empty item with
        /// the date chosen by hp_konyvelesidatum and moves focus into the item fields.
        /// </summary>
        private void Ujtetel(kontirstate tetelstate)
        {
            State = tetelstate;
            // The new item's date follows the same rule as the posting date: the item date, or the
            // voucher date when hp_konyvelesidatum is set.
            penztarteteldisplay bizdsp = new penztarteteldisplay
            {
                edatum = hp_konyvelesidatum == 0 ? Convert.ToDateTime(edatum.datum.SelectedDate) : Convert.ToDateTime(bizonylat_datuma.datum.SelectedDate)
            };
            TeteladatControlba(bizdsp);
            strproc.FocusKeres(gridfej);
        }

        private void bttnew_Click(object sender, RoutedEventArgs e)
        {
            Ujtetel(kontirstate.koBizIns);
        }

        /// <summary>
        /// Edits the selected item in place. With no selection nothing changes.
        /// </summary>
        private void bttModi_Click(object sender, RoutedEventArgs e)
        {
            penztarteteldisplay curtetel = dgItemsbiz.SelectedItem as penztarteteldisplay;
            if (curtetel == null) return;
            State = kontirstate.koBizModi;
            TeteladatControlba(curtetel);
            strproc.FocusKeres(gridfej);
        }

        /// <summary>
        /// Leaves any editing state and reloads the item list, which refills every control from the
        /// stored data and drops unsaved input.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            State = kontirstate.koNorm;
            Gridfeltolt();
        }

        /// <summary>
        /// Saves the item in the controls after dbclient.KisTetelcheck accepts it. An item with
        /// neither partner nor name inherits the header partner. The next step depends on State and
        /// on whether cbfelad was ticked: it opens postings for the saved item, starts another
        /// item, or returns to browsing. Each branch leaves State at a value that the later checks
        /// do not match, so only one branch runs.
        /// </summary>
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            penztarfejdisplay fejadat = FejlecadatControlbol();
            penztarteteldisplay tetel = TeteladatControlbol();
            if (tetel.partnerid == 0 && string.IsNullOrEmpty(tetel.megnevezes))
            {
                tetel.partnerid = fejadat.partnerid;
                partneridtetel.LastPartner = tetel.partnerid.GetValueOrDefault();
            }
            string uzenet = string.Empty;
            if (!dbclient.KisTetelcheck(fejadat, tetel, ref uzenet, Devpenztar_e, bevetel))
            {
                errorPopup hibaablak = new errorPopup(uzenet, "Rögzítési probléma!");
                hibaablak.ShowDialog();
                return;
            }
            if (!dbclient.Penztartetelrujmodi(null, tetel))
            {
                MessageBox.Show("Adatbázis hiba! Nem sikerült a tétel rögzítése!");
                return;
            }
            // Gridfeltolt then reselects the item with the id held in tetel.hptetelid.
            aktbizonylatid = tetel.hptetelid;
            Gridfeltolt();
            if (State == kontirstate.koBizKontIns)
            {
                if (fejadat.felad == 1)
                {
                    btstnew_Click(btstnew, null);
                }
                else
                {
                    Ujtetel(kontirstate.koBizKontIns);
                }
            }
            if (State == kontirstate.koBizIns)
            {
                if (fejadat.felad == 1)
                {
                    btstnew_Click(btstnew, null);
                }
                else
                {
                    btCancel_Click(btCancel, null);
                }
            }
            if (State == kontirstate.koBizModi)
            {
                btCancel_Click(btCancel, null);
            }
        }

        /// <summary>
        /// Opens an empty posting line for the selected item. Its key is 0, so btsOk_Click stores
        /// it as a new line.
        /// </summary>
        private void btstnew_Click(object sender, RoutedEventArgs e)
        {
            penztarteteldisplay tetel = dgItemsbiz.SelectedItem as penztarteteldisplay;
            if (tetel == null) return;
            State = kontirstate.koKontIns;
            TeteladatControlba(tetel);
            KontirsaveControlba(new kontirsavdisplay(), tetel);
            strproc.FocusKeres(gridpenztar);
        }

        /// <summary>
        /// Sums what the item's posting lines already cover: devertek on a currency desk, s60
        /// otherwise, with null counted as 0. It uses the same query as the posting grid.
        /// </summary>
        private decimal Eddigkonyvelt(int id)
        {
            decimal eddig = 0;
            var eddigtetelek = dbclient.GetAllKontirsavrbizonylathoz(id, 1, 11, string.Empty, 0);
            foreach (var dsp in eddigtetelek)
                eddig = eddig + (Devpenztar_e ? dsp.devertek.GetValueOrDefault() : dsp.s60.GetValueOrDefault());
            return eddig;
        }

        /// <summary>
        /// Saves the posting line in the controls against the item whose id is shown in
        /// bizonylatid, after EgySorCheck accepts it. Key 0 inserts and any other key modifies.
        /// When splitting is enabled and ticked, the split dialog follows in saving mode.
        /// </summary>
        private void btsOk_Click(object sender, RoutedEventArgs e)
        {
            penztarteteldisplay tetel = ((List<penztarteteldisplay>)dgItemsbiz.ItemsSource).Find(x => x.hptetelid == Convert.ToInt32(bizonylatid.Text));
            if (tetel == null) return;
            kontirsavdisplay adat = KontirsaveControlbol(tetel);
            string uzenet = string.Empty;
            if (!dbclient.EgySorCheck(adat, ref uzenet))
            {
                errorPopup hibaablak = new errorPopup(uzenet, "Rögzítési probléma!");
                hibaablak.ShowDialog();
                return;
            }
            if (!dbclient.KontirsavrUjmodi(dbclient.wkdc, adat, (Int16)(adat.kulcs == 0 ? MuvFajta.New : MuvFajta.Modi)))
            {
                MessageBox.Show("Adatbázis hiba! Nem sikerült a tétel rögzítése!");
                return;
            }
            aktbizonylatid = tetel.hptetelid;
            aktkulcs = adat.kulcs;
            Gridfeltolt();
            if (felbontaskell && (cbfelbontaskell.IsChecked ?? false))
                Felbontasindit(true, adat);
            // While entering, another posting line is opened until the posted total equals the
            // item amount; then a new item starts. For a HUF item, brutto_osszesen equals its HUF
            // amount, so the comparison holds on both desk types. For example, item 10000 with
            // 6000 posted continues, and after 4000 more it moves on.
            if (State == kontirstate.koKontIns || State == kontirstate.koBizKontIns)
            {
                decimal eddig = Eddigkonyvelt(tetel.hptetelid);
                if (eddig != tetel.brutto_osszesen)
                {
                    btstnew_Click(btstnew, null);
                }
                else
                {
                    bttnew_Click(bttnew, null);
                }
            }
            if (State == kontirstate.koKontModi)
            {
                btCancel_Click(btCancel, null);
            }
        }

        /// <summary>
        /// Deletes the selected item after confirmation. On success, the remembered selection is
        /// cleared and the list reloads.
        /// </summary>
        private void bttDel_Click(object sender, RoutedEventArgs e)
        {
            penztarteteldisplay curtetel = dgItemsbiz.SelectedItem as penztarteteldisplay;
            if (curtetel == null) return;
            if (MessageBox.Show("Valóban törölni akarja?", "Vigyázat", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                if (dbclient.Penztartetelrtorol(null, curtetel))
                {
                    aktbizonylatid = 0;
                    aktkulcs = 0;
                    Gridfeltolt();
                }
                else
                {
                    MessageBox.Show("Adatbázis hiba! Nem sikerült a tétel rögzítése!");
                }
            }
        }

        private void btsModi_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay savolas = dgItemssave.SelectedItem as kontirsavdisplay;
            if (savolas == null) return;
            penztarteteldisplay curtetel = dgItemsbiz.SelectedItem as penztarteteldisplay;
            if (curtetel == null) return;
            State = kontirstate.koKontModi;
            TeteladatControlba(curtetel);
            KontirsaveControlba(savolas, curtetel);
            strproc.FocusKeres(gridpenztar);
        }

        /// <summary>
        /// Deletes the selected posting line after confirmation, then reloads with the selection
        /// reset to the first item.
        /// </summary>
        private void btsDel_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay savolas = dgItemssave.SelectedItem as kontirsavdisplay;
            if (savolas == null) return;
            if (MessageBox.Show("Valóban törölni akarja?", "Vigyázat", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                if (dbclient.EgykontirsavrTorol(savolas))
                {
                    aktbizonylatid = 0;
                    aktkulcs = 0;
                    Gridfeltolt();
                }
                else
                {
                    MessageBox.Show("Adatbázis hiba! Nem sikerült a tétel rögzítése!");
                }
            }
        }

        /// <summary>
        /// Validates the voucher without storing it. The header from the controls is completed
        /// through Penztaradatokkiolvas, then PenztaradatokCheck returns a message shown in
        /// errorPopup on failure.
        /// </summary>
        private void btcheck_Click(object sender, RoutedEventArgs e)
        {
            penztarfejdisplay fej = FejlecadatControlbol();
            if (dbclient.Penztaradatokkiolvas(ref fej))
            {
                string vissza = string.Empty;
                if (!dbclient.PenztaradatokCheck(ref vissza, fej))
                {
                    errorPopup hibaablak = new errorPopup(vissza, "Rögzítési probléma!");
                    hibaablak.ShowDialog();
                    return;
                }
                else
                {
                    MessageBox.Show("Rögzítés ellenörzése rendben");
                }
            }
            else
            {
                MessageBox.Show("Rögzítés előkészítése sikertelen!");
            }
        }

        private void btnfelbont_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay savolas = dgItemssave.SelectedItem as kontirsavdisplay;
            if (savolas == null) return;
            if (felbontaskell)
                Felbontasindit(false, savolas);
        }

        /// <summary>
        /// Opens the split dialog for a posting line. rogzit is true when called right after saving
        /// and false from btnfelbont_Click. maxertek is the net value when felbontasnetto is on and
        /// the line has an s30 account, and the gross value otherwise. For konyvtip 1 or 2 lines
        /// whose s27 account passes Penztarvagybank_e, it uses the currency fields; K lines also
        /// pass the rate with kellszamolni. Other konyvtip values leave maxertek at its default.
        /// </summary>
        private void Felbontasindit(Boolean rogzit, kontirsavdisplay kadat)
        {
            felbontas fb = new felbontas
            {
                Owner = this,
                tools = false,
                kvkell = strproc.FindBooleanParam(Hpparam, "kt_kvkell", false),
                khkell = strproc.FindBooleanParam(Hpparam, "kt_khkell", false),
                mkell = strproc.FindBooleanParam(Hpparam, "kt_mkell", false),
                kulcs = kadat.kulcs,
                rogzit = rogzit
            };
            switch (kadat.konyvtip)
            {
                case 1:
                    if (strproc.Penztarvagybank_e(kadat.s27, "ÉRT", iid, ""))
                    {
                        if ((felbontasnetto) && !string.IsNullOrEmpty(kadat.s30))
                            fb.maxertek = Convert.ToDouble(kadat.devnetto);
                        if ((felbontasnetto) && string.IsNullOrEmpty(kadat.s30))
                            fb.maxertek = Convert.ToDouble(kadat.devertek);
                        if (!felbontasnetto)
                            fb.maxertek = Convert.ToDouble(kadat.devertek);
                        if (kadat.s20 == "K")
                        {
                            fb.arfolyam = Convert.ToDouble(kadat.arfolyam);
                            fb.kellszamolni = true;
                        }
                        // The currency name is read from the HP_BANKSZLA_ parameter for this s27
                        // account, and is empty when that parameter is missing.
                        fb.devrovnev = strproc.FindStringParam(Hpparam, "HP_BANKSZLA_" + kadat.s27, string.Empty);
                    }
                    else
                    {
                        if ((felbontasnetto) && !string.IsNullOrEmpty(kadat.s30))
                            fb.maxertek = Convert.ToDouble(kadat.s65);
                        if ((felbontasnetto) && string.IsNullOrEmpty(kadat.s30))
                            fb.maxertek = Convert.ToDouble(kadat.s60);
                        if (!felbontasnetto)
                            fb.maxertek = Convert.ToDouble(kadat.s60);
                    }
                    break;
                case 2:
                    if (strproc.Penztarvagybank_e(kadat.s27, "KBK", iid, ""))
                    {
                        if ((felbontasnetto) && !string.IsNullOrEmpty(kadat.s30))
                            fb.maxertek = Convert.ToDouble(kadat.devnetto);
                        if ((felbontasnetto) && string.IsNullOrEmpty(kadat.s30))
                            fb.maxertek = Convert.ToDouble(kadat.devertek);
                        if (!felbontasnetto)
                            fb.maxertek = Convert.ToDouble(kadat.devertek);
                        if (kadat.s20 == "K")
                        {
                            fb.arfolyam = Convert.ToDouble(kadat.arfolyam);
                            fb.kellszamolni = true;
                        }
                        fb.devrovnev = strproc.FindStringParam(Hpparam, "HP_BANKSZLA_" + kadat.s27, string.Empty);
                    }
                    else
                    {
                        if ((felbontasnetto) && !string.IsNullOrEmpty(kadat.s30))
                            fb.maxertek = Convert.ToDouble(kadat.s65);
                        if ((felbontasnetto) && string.IsNullOrEmpty(kadat.s30))
                            fb.maxertek = Convert.ToDouble(kadat.s60);
                        if (!felbontasnetto)
                            fb.maxertek = Convert.ToDouble(kadat.s60);
                    }
                    break;
                // For these types the HUF fields always give the limit. For example, with
                // felbontasnetto on, s30 set and s65 10000, maxertek is 10000.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    if ((felbontasnetto) && !string.IsNullOrEmpty(kadat.s30))
                        fb.maxertek = Convert.ToDouble(kadat.s65);
                    if ((felbontasnetto) && string.IsNullOrEmpty(kadat.s30))
                        fb.maxertek = Convert.ToDouble(kadat.s60);
                    if (!felbontasnetto)
                        fb.maxertek = Convert.ToDouble(kadat.s60);
                    break;
            }
            fb.ShowDialog();
        }

        /// <summary>
        /// Stores the whole voucher after confirmation, reading and checking it the same way as
        /// btcheck_Click. On success it clears the selection, reloads, optionally prints, refreshes
        /// the balance and unticks rounding. The focus returns to the voucher date whenever the
        /// read-back succeeded, whether checking or storing failed or not.
        /// </summary>
        private void btsave_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Biztosan rögzíteni akarja ezt a bizonylatot?", "Vigyázat", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;
            penztarfejdisplay fej = FejlecadatControlbol();
            if (dbclient.Penztaradatokkiolvas(ref fej))
            {
                string vissza = string.Empty;
                if (!dbclient.PenztaradatokCheck(ref vissza, fej))
                {
                    errorPopup hibaablak = new errorPopup(vissza, "Rögzítési probléma!");
                    hibaablak.ShowDialog();
                    return;
                }
                else
                {
                    if (dbclient.Penztaradatoktarol(fej))
                    {
                        aktbizonylatid = 0;
                        aktkulcs = 0;
                        Gridfeltolt();
                        if (fej.nowprint)
                        {
                            // The saved voucher is read back by its new id, so the PDF shows
                            // stored data, not the form; the print settings are the window's.
                            penztarfejdisplay rogzfej = new penztarfejdisplay
                            {
                                sorszammegjelenik = fej.sorszammegjelenik, biznewpage = fej.biznewpage, peldnewpage = fej.peldnewpage,
                                kiadpeldany = fej.kiadpeldany, bevetpeldany = fej.bevetpeldany,
                                telephelycim = fej.telephelycim, cegnev = fej.cegnev, adoszam = fej.adoszam
                            };
                            // The print copy is read back by the header id left in fej after
                            // storing, and only this copy is marked printed, and only when the PDF
                            // was produced.
                            rogzfej.penztarfejid = fej.penztarfejid;
                            dbclient.Penztaradatokkiolvas(ref rogzfej);
                            hpbiz2pdf pdffile = new hpbiz2pdf();
                            var fejadatok = new List<penztarfejdisplay>();
                            fejadatok.Add(rogzfej);
                            string nev = string.Empty;
                            if (pdffile.Allnyomtat(fejadatok, ref nev))
                            {
                                prgvar.PdfView(nev, true);
                                dbclient.Penztarfejnyomtatva(rogzfej.penztarfejid, 1);
                            }
                            else
                            {
                                MessageBox.Show("Nyomtatási hiba!");
                            }
                        }
                        Egyenlegkiir();
                        CheckBoxKerekitese.IsChecked = false;
                    }
                    else
                    {
                        MessageBox.Show("Adatbázis hiba! Nem sikerült a tétel rögzítése!");
                    }
                }
                bizonylat_datuma.datum.Focus();
            }
            else
            {
                MessageBox.Show("Rögzítés előkészítése sikertelen!");
            }
        }

        /// <summary>
        /// Prints a preview from the unsaved controls with pr set to 2. It passes false to PdfView
        /// and does not mark anything printed, unlike the print after saving.
        /// </summary>
        private void btview_Click(object sender, RoutedEventArgs e)
        {
            penztarfejdisplay fej = FejlecadatControlbol();
            if (dbclient.Penztaradatokkiolvas(ref fej))
            {
                fej.pr = 2;
                hpbiz2pdf pdffile = new hpbiz2pdf();
                var fejadatok = new List<penztarfejdisplay>();
                fejadatok.Add(fej);
                string nev = string.Empty;
                if (pdffile.Allnyomtat(fejadatok, ref nev))
                {
                    prgvar.PdfView(nev, false);
                }
                else
                {
                    MessageBox.Show("Nyomtatási hiba!");
                }
            }
            else
            {
                MessageBox.Show("Rögzítés előkészítése sikertelen!");
            }
        }

        /// <summary>
        /// Lets the user pick a stored voucher (dialog tip 1) and loads it into the header and item
        /// list. betolttip 2 then locks editing in koNorm and, for btBevet, gives biztipus 3, which
        /// leaves the HUF totals at 0.
        /// </summary>
        private void btback_Click(object sender, RoutedEventArgs e)
        {
            visszavesz todlg = new visszavesz
            {
                Owner = this,
                devrovnev = prgvar.defpenztar.devrovnev,
                hppenztarid = prgvar.defpenztar.hppenztarid,
                tip = 1,
                Title = "Visszavesz bizonylat választás"
            };
            todlg.ShowDialog();
            if (todlg.DialogResult == true)
            {
                penztarfejdisplay adat = new penztarfejdisplay();
                if (dbclient.FiokuritAndBetoltVisszavesz(todlg.penztarfejid, adat))
                {
                    FejlecadatControlba(adat);
                    betolttip = 2;
                    aktbizonylatid = 0;
                    aktkulcs = 0;
                    Gridfeltolt();
                    State = kontirstate.koNorm;
                }
            }
        }

        /// <summary>
        /// Imports a voucher chosen in the same dialog with tip 0. A non-negative brutto selects
        /// the btBevet direction and a negative one selects btKiad. The switch goes through
        /// btBevet_Click, which resets betolttip to 0 before this handler sets it to 1.
        /// </summary>
        private void btimport_Click(object sender, RoutedEventArgs e)
        {
            visszavesz todlg = new visszavesz
            {
                Owner = this,
                devrovnev = prgvar.defpenztar.devrovnev,
                hppenztarid = prgvar.defpenztar.hppenztarid,
                Title = "Kalmárból előkészített bizonylatok importálása",
                tip = 0
            };
            todlg.ShowDialog();
            if (todlg.DialogResult == true)
            {
                penztarfejdisplay adat = new penztarfejdisplay();
                penztarbetolt kalmar = todlg.dgItemsbiz.SelectedItem as penztarbetolt;
                if (kalmar.brutto >= 0)
                    btBevet_Click(btBevet, null);
                else
                    btBevet_Click(btKiad, null);
                if (dbclient.FiokuritAndBetoltKalmar(kalmar, adat))
                {
                    FejlecadatControlba(adat);
                    betolttip = 1;
                    aktbizonylatid = 0;
                    aktkulcs = 0;
                    Gridfeltolt();
                    State = kontirstate.koNorm;
                }
            }
        }

        /// <summary>
        /// Opens the ujosszerendeles65m dialog for the selected posting line. It requires the
        /// btKiad direction, a selected line and a selected item with a partner. The completion
        /// date defaults to the line's fdat, and to the item date when fdat is null.
        /// </summary>
        private void btn65mkieg_Click(object sender, RoutedEventArgs e)
        {
            if (dgItemssave.ItemsSource != null)
            {
                penztarteteldisplay curtetel = dgItemsbiz.SelectedItem as penztarteteldisplay;
                Boolean vankurzus = ((List<kontirsavdisplay>)dgItemssave.ItemsSource).Count() > 0;
                kontirsavdisplay kur = dgItemssave.SelectedItem as kontirsavdisplay;
                if (kur != null && vankurzus && bevetel==false && curtetel != null && curtetel.partnerid != 0)
                {
                    ujosszerendeles65m soregyzlg65m = new ujosszerendeles65m();
                    soregyzlg65m.txtTitle.Text = "Visszavesz bizonylat rögzítése 6-5m diáknál";
                    soregyzlg65m.Owner = Application.Current.MainWindow;
#pragma warning disable 612, 618
                    soregyzlg65m.bszTitle.Text = curtetel.ebszam;
                    soregyzlg65m.partnerid = curtetel.partnerid.GetValueOrDefault();
                    soregyzlg65m.bsz = curtetel.ebszam;
#pragma warning restore 612, 618
                    soregyzlg65m.eteljesites_datuma.SelectedDate = (kur.fdat == null) ? curtetel.edatum : kur.fdat;
                    soregyzlg65m.bizonylatid = curtetel.bizonylatid;
                    soregyzlg65m.tools = false;
                    soregyzlg65m.kulcs = kur.kulcs;
                    soregyzlg65m.ShowDialog();
                }
            }
        }
    }
}
