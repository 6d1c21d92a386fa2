/*
 * Drives a WPF window for browsing cash-register documents and adding, changing, deleting or
 * splitting their booking lines. Choosing a period, a register or one of the two radio buttons
 * reloads three cascading grids: document heads, then the items of the selected head, then the
 * booking lines of the selected item. Each grid reselects its row by a remembered id
 * (aktpenztarfejid, aktbizonylatid, aktkulcs). The State property switches between browsing
 * (koNorm) and inserting or modifying a line; its setter calls Statechanged to enable or lock
 * groups of controls, and Gridfeltolt and the item handler do nothing outside koNorm.
 * KontirsaveControlba and KontirsaveControlbol copy a booking line into and out of the edit
 * controls, using the dev* amounts for foreign-currency registers and s60/s65/s70 otherwise, while
 * lost-focus handlers pre-fill remaining amounts, VAT splits and exchange rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using penztardotnet.rogzit;
using System.Windows.Input;

namespace penztardotnet.rogzit
{
    public partial class hptools : Window
    {
        /// <summary>
        /// Single data provider, created in the constructor and handed to several child controls in
        /// hptools_Loaded, so every query in this window goes through this one instance.
        /// </summary>
        private penztardataprovider dbclient;
        /// <summary>
        /// Remembered selection keys: the selected head, the selected item (hptetelid) and the
        /// selected booking line (kulcs). modikulcs is the line key that btCancel_Click reselects,
        /// which is 0 after a new insert and the edited line's key after a modify.
        /// </summary>
        private int aktpenztarfejid, aktbizonylatid, aktkulcs, modikulcs;
        /// <summary>
        /// Flags read from the selected period's hpparam string in dgItemsfej_load; they stay false
        /// until the first load.
        /// </summary>
        private bool afagyujtokell, sorszamkell, felbontaskell;
        /// <summary>
        /// Decimal places for converting foreign amounts to HUF in KontirsaveControlbol: 2 by
        /// default, 0 when HP_PENZTAR_DEVKEREKIT is set.
        /// </summary>
        private ushort devkerekit;
        private bool felbontasnetto;
        /// <summary>
        /// Bank used for exchange-rate lookups when a line has no bank of its own; dgItemsfej_load
        /// keeps it at 1 or above.
        /// </summary>
        private int defbankid;
        /// <summary>
        /// Current period id, first taken from prgvar.Aktidoszak and then overwritten by every
        /// dgItemsfej_load before the period-dependent lists are reloaded.
        /// </summary>
        private short iid;
        private string nemzetivaluta;

        /// <summary>
        /// True until Torzsekfeltolt has loaded the period-independent lists (partners, VAT types,
        /// VAT collectors) once.
        /// </summary>
        public bool Indulok;
        private List<PartnerDisplay> partnerek;
        private List<afatip> afak;
        private List<akkpb> akkpk;
        /// <summary>
        /// tukor feeds the main account box (penztars25); tukorAFA holds the VAT account numbers
        /// for penztars30. Both are reloaded for each period.
        /// </summary>
        private List<szamlatukor> tukor, tukorAFA;
        private List<apeh_agy> afagyujtok;

        private kontirstate state;
        /// <summary>
        /// True when radioButton1 is checked. It selects "H" or "T" for s20, decides whether the
        /// exchange-rate controls are shown on foreign registers, and decides how
        /// KontirsaveControlbol derives the HUF VAT amounts.
        /// </summary>
        private bool bevetel
        {
            get
            {
                return (bool)radioButton1.IsChecked;
            }
        }
        /// <summary>
        /// Setting State always runs Statechanged, so assigning the same value again still
        /// re-applies the enabling rules. The constructor writes the field directly because the
        /// controls do not exist before InitializeComponent.
        /// </summary>
        public kontirstate State
        {
            get { return state; }
            set
            {
                state = value;
                Statechanged();
            }
        }
        /// <summary>
        /// True when the selected register's currency name differs from nemzetivaluta ("HUF"). It
        /// is false when no register is selected, so an empty window behaves like a HUF register.
        /// </summary>
        public bool Devpenztar_e
        {
            get
            {
                hppenztar hp = comboBoxpenztarak.SelectedItem as hppenztar;
                if (hp == null) return false;
                return hp.devrovnev != nemzetivaluta;
            }
        }
        /// <summary>
        /// Receives a copy of the line chosen in btsModi_Click before its fields are shown for
        /// editing.
        /// </summary>
        private kontirsavdisplay modiadat;
        public hptools()
        {
            dbclient = new penztardataprovider();
            aktpenztarfejid = 0;
            aktbizonylatid = 0;
            aktkulcs = 0;
            modikulcs = 0;
            afagyujtokell = false;
            sorszamkell = false;
            felbontaskell = false;
            devkerekit = 2;
            felbontasnetto = true;
            defbankid = 1;
            // Read at construction time; dgItemsfej_load replaces it with the period picked in the
            // combo box.
            iid = prgvar.Aktidoszak.idoszak_azonosito;

            nemzetivaluta = "HUF";
            Indulok = true;
            // Written through the field, not the property, because Statechanged touches controls
            // that InitializeComponent has not created yet.
            state = kontirstate.koNorm;
            modiadat = new kontirsavdisplay();
            InitializeComponent();
            this.Loaded += hptools_Loaded;
        }

        /// <summary>
        /// Wires the window after its controls exist. The combo boxes are filled and preselected
        /// before their SelectionChanged handlers are attached, so these initial selections do not
        /// trigger reloads; the single explicit dgItemsfej_load call at the end does the first load
        /// instead.
        /// </summary>
        private void hptools_Loaded(object sender, RoutedEventArgs e)
        {
            // The custom input controls run their own lookups, so they get the shared provider
            // before any data is loaded.
            penztararfolyam.dbclient = dbclient;
            penztars40.dbclient = dbclient;
            partneridtetel.dbclient = dbclient;

            //idoszakok toltese a comboboxba
            comboBoxidoszak.ItemsSource = prgvar.idoszakok;
            comboBoxidoszak.DisplayMemberPath = "idoszak_nev";
            // With an empty period list nothing is selected, and dgItemsfej_load later returns at
            // its period check without loading anything.
            if ((comboBoxidoszak.ItemsSource as List<idoszakwidthparams>).Count > 0)
                if (prgvar.Aktidoszak_id == 0)
                {
                    comboBoxidoszak.SelectedIndex = 0;
                }
                else
                {
                    //aktualis idoszak kijelolese
                    idoszakwidthparams ido = prgvar.idoszakok.Find(dsp => dsp.idoszak_azonosito == prgvar.Aktidoszak_id);
                    if (ido != null)
                    {
                        comboBoxidoszak.SelectedItem = ido;
                    }
                    else
                    {
                        comboBoxidoszak.SelectedIndex = 0;
                    }
                }

            //penztarak toltese a comboboxba
            comboBoxpenztarak.ItemsSource = dbclient.GetAllHppenztarAktiv();
            comboBoxpenztarak.DisplayMemberPath = "penztarnev";
            // When no default register is set (id 0 or less), no register is selected and
            // dgItemsfej_load returns early until the user picks one.
            if (prgvar.defpenztar.hppenztarid > 0)
            {
                hppenztar item = (comboBoxpenztarak.ItemsSource as List<hppenztar>).Find(x => x.hppenztarid == prgvar.defpenztar.hppenztarid);
                if (item != null)
                    comboBoxpenztarak.SelectedItem = item;
                else
                    comboBoxpenztarak.SelectedIndex = 0;
            }
            //eloirasok rendszerparameterek alapjan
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

            // The main account box also triggers the recalculation on each keystroke, so the
            // partner-reference and VAT boxes are enabled or disabled as soon as the account
            // changes.
            penztars25._textbox.TextChanged += fokonyviszam_textbox_TextChanged;

            this.PreviewKeyDown += hptools_PreviewKeyDown;

            // Links the account picker to the boxes it fills and to the box that gets focus
            // afterwards. At this point afagyujtokell still holds the constructor's false; the
            // per-period value is applied in dgItemsfej_load.
            akkpenztar.focuscontrol = penztars45;
            akkpenztar.s25 = penztars25;
            akkpenztar.s30 = penztars30;
            if (afagyujtokell) akkpenztar.gyujtokod = penztaragy;
            akkpenztar.megjegyzes = penztars45;

            // These boxes are tied to the VAT account box penztars30, so their availability
            // follows whether a VAT account is entered.
            penztars30.enabledcontrols.Add(penztaragy);
            penztars30.enabledcontrols.Add(penztars55);
            penztars30.enabledcontrols.Add(penztars65);
            penztars30.enabledcontrols.Add(penztars70);
            penztars30.afagyujtokell = afagyujtokell;

            //event handlerok
            comboBoxidoszak.SelectionChanged += comboBoxidoszak_SelectionChanged;
            comboBoxpenztarak.SelectionChanged += comboBoxidoszak_SelectionChanged;
            radioButton1.Checked += radioButton1_Checked;
            radioButton1.Unchecked += radioButton1_Checked;
            radioButton2.Checked += radioButton1_Checked;
            radioButton2.Unchecked += radioButton1_Checked;
            dgItemsfej.SelectionChanged += dgItemsfej_SelectionChanged;
            dgItemsbiz.SelectionChanged += dgItemsbiz_SelectionChanged;
            dgItemssave.SelectionChanged += dgItemssave_SelectionChanged;
            dgItemsfej_load();
            State = kontirstate.koNorm;
        }
        /// <summary>
        /// Loads the lookup lists under a wait cursor. Partners, VAT types and VAT collectors come
        /// only on the first call (Indulok); account lists and the period's cash and bank accounts
        /// are reloaded on every call, so iid must already hold the new period, as dgItemsfej_load
        /// guarantees.
        /// </summary>
        private void Torzsekfeltolt()
        {
            using (new StackedCursorOverride(Cursors.Wait))
            {
                if (Indulok)
                {
                    partnerek = dbclient.GetAllPartnerDisplayKontirozashoz(1, 0, 0, null);
                    partneridtetel.tukor = partnerek;
                    // Creating a partner from the picker depends on permission 20 of the current
                    // user.
                    partneridtetel.NewPartnerEnable = ujogok.JogaVan(20);
                    // VAT types valid on today's date; Alapadatokfelkinal later narrows them to
                    // those in force on the item's date.
                    afak = dbclient.GetAllAfatip(DateTime.Today);
                    penztars55.tukor = afak;
                    afagyujtok = dbclient.GetAllAfagyujto();
                    penztaragy.tukor = afagyujtok;
                    Indulok = false;
                }
                //idoszaki bankszamlaszamok lekerese
                akkpk = dbclient.GetAllAkk(iid, 0);
                // Sets the picker's type before its list; the value 0 is used as given.
                akkpenztar.Tipus = 0;
                akkpenztar.tukor = akkpk;
                tukor = dbclient.GetAllSzamlatukor(iid, false);
                tukorAFA = dbclient.AFAszamlaszamok(iid);
                penztars25.tukor = tukor;
                penztars30.tukor = tukorAFA;
            }
        }
        /// <summary>
        /// Returns focus to the application's main window when this tool window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            System.Windows.Application.Current.MainWindow.Focus();
        }
        private void radioButton1_Checked(object sender, RoutedEventArgs e)
        {
            dgItemsfej_load();
        }
        private void comboBoxidoszak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dgItemsfej_load();
        }
        /// <summary>
        /// Central reload of the head grid. It shows btn65mkieg only for radioButton2, reads the
        /// period's settings, reloads the lookup lists, queries the heads for register, period and
        /// direction (1 when radioButton1 is checked, else 0), reselects the remembered head and
        /// refreshes the balance line. Without a selected register or period it stops right after
        /// the button visibility.
        /// </summary>
        private void dgItemsfej_load()
        {
            btn65mkieg.Visibility = prgvar.BooleanToVisibility((bool)radioButton2.IsChecked); ;
            //mehet a feltoltes
            hppenztar hp = comboBoxpenztarak.SelectedItem as hppenztar;
            if (hp == null) return;
            idoszakwidthparams ido = comboBoxidoszak.SelectedItem as idoszakwidthparams;
            if (ido == null) return;
            // iid must be set before Torzsekfeltolt, which loads the period's account lists with
            // it.
            iid = ido.idoszak_azonosito;
            Torzsekfeltolt();
            //ofa gyujto
            afagyujtokell = strproc.FindBooleanParam(ido.hpparam, "HP_AFAGYUJTO_KELL", false);
            penztars30.afagyujtokell = afagyujtokell;
            //sorszam
            sorszamkell = strproc.FindBooleanParam(ido.hpparam, "HP_PENZTAR_SORSZAM_KELL", false);
            //felbontas
            felbontaskell = strproc.FindBooleanParam(ido.hpparam, "kt_kvkell", false) ||
                strproc.FindBooleanParam(ido.hpparam, "kt_khkell", false) ||
                strproc.FindBooleanParam(ido.hpparam, "kt_mkell", false);
            // Net splitting is the default (kt_alapra missing or 0). Any other value splits
            // the gross amount.
            felbontasnetto = (strproc.FindIntegerParam(ido.hpparam, "kt_alapra", 0) == 0);
            // Foreign amounts converted to HUF are rounded to 0 decimals when
            // HP_PENZTAR_DEVKEREKIT is set, otherwise to 2 decimals.
            devkerekit = strproc.FindBooleanParam(ido.hpparam, "HP_PENZTAR_DEVKEREKIT", false) ? (ushort)0 : (ushort)2;
            //penztarbank
            defbankid = strproc.FindIntegerParam(ido.hpparam, "HP_DEFAULT_BANKID", 1);
            // A missing, zero or negative HP_DEFAULT_BANKID ends up as 1; for example -3 becomes
            // 1.
            defbankid = Math.Max(defbankid, 1);

            if (afagyujtokell) akkpenztar.gyujtokod = penztaragy;
            else akkpenztar.gyujtokod = null;
            //fejek betoltese
            dgItemsfej.ItemsSource = null;
            dgItemsfej.ItemsSource = dbclient.GetAllPenztarfej(hp.hppenztarid, ido.idoszak_azonosito,
                (bool)radioButton1.IsChecked ? (short)1 :
                (short)0);
            if ((dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Count > 0)
            {
                // Tries to keep the previously selected head. If it is gone, or none was
                // remembered, the first row is selected, which raises SelectionChanged and reloads
                // the items through dgItemsfej_SelectionChanged.
                if (aktpenztarfejid != 0)
                {
                    penztarfejdisplay_gridhez dsp = (dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Find(x => x.penztarfejid == aktpenztarfejid);
                    if (dsp != null)
                    {
                        dgItemsfej.SelectedItem = dsp;
                        dgItemsfej.UpdateLayout();
                        dgItemsfej.ScrollIntoView(dgItemsfej.SelectedItem, dgItemsfej.Columns[0]);
                        // Also invokes the handler directly with null arguments, which the handler
                        // ignores, so Gridfeltolt runs for the found head.
                        dgItemsfej_SelectionChanged(null, null);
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
            else
            {
                // No heads for this register and period: the item and booking-line fields are
                // blanked with empty records.
                TeteladatControlba(new penztarteteldisplay());
                KontirsaveControlba(new kontirsavdisplay(), new penztarteteldisplay());
            }
            //pbegy frissitese
            Egyenlegkiir(hp,ido.idoszak_azonosito);
        }
        /// <summary>
        /// A new head selection resets the remembered item to 0, so Gridfeltolt selects the first
        /// item of the new head.
        /// </summary>
        private void dgItemsfej_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            penztarfejdisplay_gridhez dsp = dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            if (dsp == null) return;
            aktpenztarfejid = dsp.penztarfejid;
            aktbizonylatid = 0;
            Gridfeltolt();
        }

        /// <summary>
        /// Shows the three balance figures returned for the register and period, formatted with
        /// prgvar.numformat, next to the register's currency name.
        /// </summary>
        private void Egyenlegkiir(hppenztar aktp,short iid)
        {
            PBEgyenleg pbegy = dbclient.penztaregyenleg(aktp.hppenztarid, iid);
            stT.Text = String.Format(prgvar.numformat, pbegy.T);
            stK.Text = String.Format(prgvar.numformat, pbegy.K);
            stE.Text = String.Format(prgvar.numformat, pbegy.E);
            stHuf.Text = aktp.devrovnev;
        }
        /// <summary>
        /// Builds the print record for btview_Click from the selected head row plus print settings
        /// from the period parameters; the copy counts hp_peldki and hp_peldbe default to 1. It
        /// expects a selected head, period and register.
        /// </summary>
        private penztarfejdisplay FejlecadatControlbol()
        {
            penztarfejdisplay_gridhez fejadat = dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            idoszakwidthparams ido = comboBoxidoszak.SelectedItem as idoszakwidthparams;
            hppenztar aktp = comboBoxpenztarak.SelectedItem as hppenztar;
            penztarfejdisplay dsp = new penztarfejdisplay();
            dsp.penztarfejid = fejadat.penztarfejid;
            dsp.bdatum = fejadat.bdatum;
            dsp.biztipus = fejadat.biztipus;
            dsp.ev = fejadat.ev;
            dsp.biztipid = fejadat.biztipid;
            dsp.bszam = fejadat.bszam;
            dsp.devrovnev = fejadat.devrovnev;
            dsp.felad = fejadat.felad;
            dsp.hppenztarid = fejadat.hppenztarid;
            dsp.idoszak_azonosito = fejadat.idoszak_azonosito;
            dsp.kiorbe = fejadat.kiorbe;
            dsp.kruserid = fejadat.kruserid;
            dsp.mgj = fejadat.mgj;
            dsp.partnerid = fejadat.partnerid;
            dsp.pnev = fejadat.pnev;
            dsp.pbizszam = fejadat.pbizszam;
            dsp.pr = fejadat.pr;
            dsp.storno = fejadat.storno;
            //rendszer parameterek alapjan
            dsp.nowprint = strproc.FindBooleanParam(ido.hpparam, "hp_nowprint", false);
            dsp.sorszammegjelenik = strproc.FindBooleanParam(ido.hpparam, "HP_PENZTAR_SORSZAM_MEGJELENIK", false);
            dsp.biznewpage = strproc.FindBooleanParam(ido.hpparam, "hp_biznewpage", false);
            dsp.peldnewpage = strproc.FindBooleanParam(ido.hpparam, "hp_peldnewpage", false);
            dsp.kiadpeldany = (short)strproc.FindIntegerParam(ido.hpparam, "hp_peldki", 1);
            dsp.bevetpeldany = (short)strproc.FindIntegerParam(ido.hpparam, "hp_peldbe", 1);
            dsp.telephelycim = aktp.telephelycim;
            dsp.cegnev = prgvar.Listarakerulocegnev;
            dsp.adoszam = prgvar.Listarakeruloadoszam;

            return dsp;
        }
        /// <summary>
        /// Same reselection logic as in dgItemsfej_load, but on the list already bound, without
        /// querying the database; btCancel_Click uses it to return to browsing.
        /// </summary>
        private void dgItemsfej_aktkeres()
        {
            if (dgItemsfej.ItemsSource != null && (dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Count > 0)
            {
                if (aktpenztarfejid != 0)
                {
                    penztarfejdisplay_gridhez dsp = (dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Find(x => x.penztarfejid == aktpenztarfejid);
                    if (dsp != null)
                    {
                        dgItemsfej.SelectedItem = dsp;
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
            else
            {
                TeteladatControlba(new penztarteteldisplay());
                KontirsaveControlba(new kontirsavdisplay(), new penztarteteldisplay());
            }
        }
        /// <summary>
        /// Reloads the items of the current head (aktpenztarfejid) and reselects the remembered
        /// item. Outside koNorm it returns at once, so an edit in progress is never replaced;
        /// btsOk_Click switches to koNorm just for the reload.
        /// </summary>
        private void Gridfeltolt()
        {
            if (State != kontirstate.koNorm) return;
            dgItemsbiz.ItemsSource = null;
            dgItemsbiz.ItemsSource = dbclient.GetallPenztartetel(aktpenztarfejid, true);
            if ((dgItemsbiz.ItemsSource as List<penztarteteldisplay>).Count > 0)
            {
                // aktbizonylatid of 0, for example after a head change or a delete, always selects
                // the first item.
                if (aktbizonylatid != 0)
                {
                    penztarteteldisplay dsp = (dgItemsbiz.ItemsSource as List<penztarteteldisplay>).Find(x => x.hptetelid == aktbizonylatid);
                    if (dsp != null)
                    {
                        dgItemsbiz.SelectedItem = dsp;
                        dgItemsbiz.UpdateLayout();
                        dgItemsbiz.ScrollIntoView(dgItemsbiz.SelectedItem, dgItemsbiz.Columns[0]);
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
        /// Ignored outside koNorm, so moving focus in the grid during an edit does not overwrite
        /// the edit fields. Shows the item, then loads its booking lines; with no item it queries
        /// with id 0, and with no head it leaves the line grid unchanged.
        /// </summary>
        private void dgItemsbiz_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (State != kontirstate.koNorm) return;
            penztarteteldisplay dsp = dgItemsbiz.SelectedItem as penztarteteldisplay;
            if (dsp == null)
            {
                TeteladatControlba(new penztarteteldisplay());
            }
            else
            {
                aktbizonylatid = dsp.hptetelid;

                TeteladatControlba(dsp);
            }
            penztarfejdisplay_gridhez fejadat = dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            if (fejadat == null) return;
            dgItemssave.ItemsSource = dbclient.GetAllKontirsavbizonylathoz(dsp == null ? 0 : dsp.bizonylatid, 1, string.Empty, fejadat.bszamstr);
            dgItemssave.UpdateLayout();
            // Reselects the line with the remembered key, falling back to the first line when the
            // key is not in the new list.
            AktKontirsavesorkeres(aktkulcs);
        }
        /// <summary>
        /// Copies an item into the read-only item fields. A date of DateTime.MinValue, as in a
        /// blank record, shows today instead. The item id goes into the hptetelid box, which
        /// btstnew_Click and btsOk_Click use to find the item again.
        /// </summary>
        private void TeteladatControlba(penztarteteldisplay tetel)
        {
            sorszam.Text = tetel.sorszam;
            bizonylat_szama.Text = tetel.ebszam;
            edatum.datum.SelectedDate = tetel.edatum != DateTime.MinValue ? tetel.edatum : DateTime.Today; ;
            partneridtetel.LastPartner = tetel.partnerid.GetValueOrDefault();
            megnev.Text = tetel.megnevezes;
            megjegyzestetel.Text = tetel.mgj;
            // osszeg1 holds the gross amount in the register's currency and osszeg2 the HUF gross
            // amount, formatted without decimals.
            osszeg1.Value = Convert.ToDouble(tetel.brutto_osszesen);
            osszeg2.Text = String.Format(prgvar.numformategesz, tetel.brutto_osszesen_ft);
            penztararfolyam.LastArfolyam = Convert.ToDouble(tetel.arfolyam);

            hptetelid.Text = tetel.hptetelid.ToString();
        }
        /// <summary>
        /// Copies a booking line into the edit controls. Foreign-currency registers show devertek,
        /// devnetto and devafa in the amount boxes, others show s60, s65 and s70; the VAT rate and
        /// type are the same in both cases. The ids written here as text are parsed back by
        /// KontirsaveControlbol.
        /// </summary>
        private void KontirsaveControlba(kontirsavdisplay adat, penztarteteldisplay badat)
        {
            kulcs.Text = adat.kulcs.ToString();
            bizonylatid.Text = badat.bizonylatid.ToString();
            penztars25.Text = adat.s25 ?? String.Empty;
            penztars30.Text = adat.s30 ?? String.Empty;
            penztaragy.Text = adat.afagyujt ?? String.Empty;
            penztars40.Text = adat.s40 ?? String.Empty;
            penztars45.Text = adat.s45 ?? String.Empty;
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
            programkod.Text = adat.programkod.GetValueOrDefault().ToString();
            sorazonosito.Text = adat.sorazonosito.GetValueOrDefault().ToString();
        }
        /// <summary>
        /// Builds a booking-line record from the edit controls and the given item, or returns null
        /// without a register or item. The ids are parsed from the text boxes that
        /// KontirsaveControlba filled, so those boxes must hold whole numbers. Every record built
        /// here gets konyvtip 1, bankid 0, devarf "H", afabais "TK", valos 1 and vegleges 0.
        /// </summary>
        private kontirsavdisplay KontirsaveControlbol(penztarteteldisplay badat)
        {
            hppenztar aktp = comboBoxpenztarak.SelectedItem as hppenztar;
            if (aktp == null) return null;
            if (badat == null) return null;

            kontirsavdisplay dsp = new kontirsavdisplay();
            //azonositok
            dsp.kulcs = Convert.ToInt32(kulcs.Text);
            dsp.bizonylatid = Convert.ToInt32(bizonylatid.Text);
            dsp.programkod = Convert.ToInt16(programkod.Text);
            dsp.sorazonosito = Convert.ToInt32(sorazonosito.Text);
            //hivatkozasi szamok
            dsp.s25 = penztars25.Text;
            // Whether the main account counts as "vevo" decides below whether the partner
            // reference in penztars40 is kept.
            bool vevoszallito_e = strproc.Vevovagyszallito_e(dsp.s25, "vevo", iid, "");
            dsp.s27 = aktp.szamlaszam;
            dsp.s30 = penztars30.Text;
            dsp.s35 = badat.ebszam;
            //csak ha forintban van a szamla van bankazonositoja 
            dsp.bankid = 0;
            dsp.fiokkod = 1;
            dsp.idoszak_azonosito = iid;
            // "H" when radioButton1 is checked, otherwise "T".
            dsp.s20 = bevetel ? "H" : "T";
            dsp.konyvtip = 1;
            dsp.kruserid = prgvar.Aktuseradat.kruserid;
            dsp.devrovnev = aktp.devrovnev;
            // The line carries either a partner id with no name text, or partner 0 with the item's
            // free-text name in s50.
            if (badat.partnerid.GetValueOrDefault() != 0)
            {
                dsp.partnerid = badat.partnerid;
                dsp.s50 = null;
            }
            else
            {
                dsp.partnerid = 0;
                dsp.s50 = badat.megnevezes;
            }
            // The reference is dropped for accounts that are not "vevo", and hivjell "EGY" is set
            // only when a reference remains.
            dsp.s40 = vevoszallito_e ? penztars40.Text : null;
            dsp.hivjell = !string.IsNullOrEmpty(dsp.s40) ? "EGY" : null;
            dsp.sorszam = badat.sorszam;
            dsp.s05 = badat.edatum;
            dsp.s45 = penztars45.Text;
            dsp.arfolyam = badat.arfolyam;
            dsp.devarf = "H";


            //deviza fugvenyek
            if (Devpenztar_e)
            {
                //alap
                dsp.devertek = Convert.ToDecimal(penztars60.Value);
                dsp.s60 = strproc.mker(dsp.devertek * dsp.arfolyam, devkerekit);
                if (!string.IsNullOrEmpty(dsp.s30))
                {
                    dsp.afagyujt = penztaragy.Text;
                    dsp.afadat = badat.edatum;
                    dsp.s55 = Convert.ToDecimal(penztars55.LastAfa);
                    dsp.afatipid = penztars55.LastAfatipid;
                    dsp.devnetto = Convert.ToDecimal(penztars65.Value);
                    dsp.devafa = Convert.ToDecimal(penztars70.Value);
                    // With a VAT account and radioButton1 checked, the HUF VAT is the foreign VAT
                    // times the rate rounded to 0 places, and the net is the remainder. Example:
                    // s60 50800, devafa 27, arfolyam 400 gives s70 10800 and s65 40000.
                    if (bevetel)
                    {
                        dsp.s70 = strproc.mker(dsp.devafa * dsp.arfolyam, 0);
                        dsp.s65 = dsp.s60 - dsp.s70;
                    }
                    else
                    {
                        // With radioButton2 checked the HUF amount, rate and VAT are all set to 0,
                        // so s65 also comes out as 0.
                        dsp.s60 = 0;
                        dsp.arfolyam = 0;
                        dsp.s70 = 0;
                        dsp.s65 = dsp.s60 - dsp.s70;
                    }
                }
                else
                {
                    //ha nincs afa akkor a forintosokat toroljuk
                    dsp.afagyujt = null;
                    dsp.afadat = null;
                    dsp.s55 = 0;
                    dsp.afatipid = 0;
                    dsp.devnetto = 0;
                    dsp.devafa = 0;
                }
            }
            else
            {
                //devizanem nincs az "E" mezoben van a szam 
                dsp.arfolyam = 0;
                dsp.s60 = Convert.ToDecimal(penztars60.Value);
                if (!string.IsNullOrEmpty(dsp.s30))
                {
                    dsp.afagyujt = penztaragy.Text;
                    dsp.afadat = badat.edatum;
                    dsp.s55 = Convert.ToDecimal(penztars55.LastAfa);
                    dsp.afatipid = penztars55.LastAfatipid;
                    dsp.s65 = Convert.ToDecimal(penztars65.Value);
                    dsp.s70 = Convert.ToDecimal(penztars70.Value);

                }
                else
                {
                    //ha nincs afa akkor a forintosokat toroljuk
                    dsp.afagyujt = null;
                    dsp.afadat = null;
                    dsp.s55 = 0;
                    dsp.afatipid = 0;
                    dsp.s65 = 0;
                    dsp.s70 = 0;
                }
            }
            dsp.afabais = "TK";
            dsp.valos = 1;
            dsp.vegleges = 0;
            return dsp;
        }
        /// <summary>
        /// Selects the booking line with the given key, or the first line when the key is 0 or
        /// missing. The predicate skips null rows. With no lines it resets aktkulcs and blanks the
        /// line fields while keeping the selected item's ids.
        /// </summary>
        private void AktKontirsavesorkeres(int kulcs)
        {
            penztarteteldisplay tetel = dgItemsbiz.SelectedItem as penztarteteldisplay;
            if (dgItemssave.ItemsSource != null && (dgItemssave.ItemsSource as List<kontirsavdisplay>).Count > 0)
            {
                if (kulcs != 0)
                {
                    kontirsavdisplay dsp = (dgItemssave.ItemsSource as List<kontirsavdisplay>).Find(x => (x != null ? x.kulcs == kulcs : false));
                    if (dsp != null)
                    {
                        dgItemssave.SelectedItem = dsp;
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
                aktkulcs = 0;
                KontirsaveControlba(new kontirsavdisplay(), tetel != null ? tetel : new penztarteteldisplay());
            }
        }
        /// <summary>
        /// Enters insert mode for a new booking line on the current item. Documents whose head has
        /// a non-zero storno are refused with a message. The line fields start from an empty
        /// record, and modikulcs 0 makes a later cancel reselect the first line.
        /// </summary>
        private void btstnew_Click(object sender, RoutedEventArgs e)
        {
            // The hidden id starts at 0, which matches no item, so without a loaded item the
            // method returns without entering insert mode.
            penztarteteldisplay dsp = (dgItemsbiz.ItemsSource as List<penztarteteldisplay>)?.Find(x => x.hptetelid == Convert.ToInt32(hptetelid.Text));
            if (dsp == null) return;
            penztarfejdisplay_gridhez fejadat = dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            if (fejadat == null) return;
            if (fejadat.storno != 0)
            {
                System.Windows.MessageBox.Show("Stornozott penztár bizonylathoz nem lehet feladni kontírozás sort!");
                return;
            }
            // The split checkbox starts unchecked on every new line; Alapadatokfelkinal enables it
            // only in koKontIns when splitting is configured.
            cbfelbontaskell.IsChecked = false;
            //bizonylatonkenti vagy mindkettő
            State = kontirstate.koKontIns;
            TeteladatControlba(dsp);
            KontirsaveControlba(new kontirsavdisplay(), dsp);
            modikulcs = 0;
            strproc.FocusKeres(gridpenztar);
        }
        /// <summary>
        /// Saves the line being inserted or modified. The record is first checked by EgySorCheck,
        /// whose message is shown in a popup on failure, and then written by
        /// KontirsaveUjmodipenztar. Only after a successful save are the grids refreshed and the
        /// next step chosen.
        /// </summary>
        private void btsOk_Click(object sender, RoutedEventArgs e)
        {
            penztarteteldisplay dsp = (dgItemsbiz.ItemsSource as List<penztarteteldisplay>)?.Find(x => x.hptetelid == Convert.ToInt32(hptetelid.Text));
            if (dsp == null) return;
            penztarfejdisplay_gridhez fejadat = (dgItemsfej.ItemsSource as List<penztarfejdisplay_gridhez>).Find(x => x.penztarfejid == aktpenztarfejid);
            if (fejadat == null) return;
            kontirsavdisplay rekord = KontirsaveControlbol(dsp);
            // The head's document number string goes with the record; the line lookups in this
            // window use the same bszamstr.
            rekord.pbiz = fejadat.bszamstr;

            String s = String.Empty;
            if (!dbclient.EgySorCheck(rekord, ref s))
            {
                errorPopup pop = new errorPopup(s, "Kontírozási hiba");
                pop.ShowDialog();
            }
            else if (!dbclient.KontirsaveUjmodipenztar(rekord, dsp))
            {
                System.Windows.MessageBox.Show("Hiba a kontírozás rögzítése/módosítása közben.");
            }
            else
            {
                aktbizonylatid = dsp.hptetelid;
                aktkulcs = rekord.kulcs;
                //ujra kell tolteni a táblákat
                kontirstate elozostate = State;
                State = kontirstate.koNorm;
                Gridfeltolt();
                State = elozostate;
                //felbontas rakerdezes ha kell
                if (felbontaskell && (bool)cbfelbontaskell.IsChecked) Felbontasindit(true, rekord);
                //bizonylatonkenti kontirozottsag ellenorzese
                if (State == kontirstate.koKontIns || State == kontirstate.koBizKontIns)
                {
                    // Keeps the insert loop going until the saved lines add up to the item's gross
                    // amount. Example: gross 10000 with 6000 booked so far gives 6000 ≠ 10000, so
                    // a new line is opened, and Alapadatokfelkinal offers the remaining 4000 once
                    // one of its fields loses focus. Only an exact match ends insert mode.
                    decimal o = Eddigkonyvelt(rekord.bizonylatid);
                    if (o != dsp.brutto_osszesen)
                    {
                        //eloallunk ujabb soral
                        btstnew_Click(btstnew, null);
                    }
                    else
                    {
                        //befejezzuk a kontirozast
                        btCancel_Click(btsCancel, null);
                    }
                }
                // A modification always returns to browsing after one save.
                if (State == kontirstate.koKontModi)
                {
                    btCancel_Click(btsCancel, null);
                }
            }
        }
        /// <summary>
        /// Leaves any edit mode without saving. The heads are reselected on the list already bound,
        /// and the line key in modikulcs is reselected, which is 0 after an insert and the edited
        /// line after a modify.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            State = kontirstate.koNorm;
            dgItemsfej_aktkeres();
            AktKontirsavesorkeres(modikulcs);
        }
        /// <summary>
        /// Enters modify mode for the selected line after Modosithato allows it; otherwise its
        /// message is shown in a popup. The line is copied into modiadat, its key is kept for
        /// reselection, and its values are loaded into the edit controls.
        /// </summary>
        private void btsModi_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay s = dgItemssave.SelectedItem as kontirsavdisplay;
            if (s == null) return;
            penztarteteldisplay tadat = dgItemsbiz.SelectedItem as penztarteteldisplay;
            if (tadat == null) return;
            String ret = String.Empty;
            if (!dbclient.Modosithato(s, ref ret))
            {
                errorPopup pop = new errorPopup(ret, "Kontírozási hiba");
                pop.ShowDialog();
            }
            else
            {
                cbfelbontaskell.IsChecked = false;
                modikulcs = s.kulcs;
                strproc.CloneObject(s, modiadat);
                State = kontirstate.koKontModi;
                TeteladatControlba(tadat);
                KontirsaveControlba(s, tadat);
                strproc.FocusKeres(gridpenztar);
            }
        }
        /// <summary>
        /// Deletes the selected line after the Modosithato check and an OK confirmation. On success
        /// the remembered item and line are reset, so Gridfeltolt selects the first item and its
        /// first line.
        /// </summary>
        private void btsDel_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay s = dgItemssave.SelectedItem as kontirsavdisplay;
            if (s == null) return;
            string msg = string.Empty;
            if (!dbclient.Modosithato(s, ref msg))
            {
                errorPopup pop = new errorPopup(msg, "Kontírozási hiba");
                pop.ShowDialog();
            }
            else
            {
                if (System.Windows.MessageBox.Show("Biztosan törli a kontírozási sort?",
                    "Kontírozás rögzítése", System.Windows.MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    if (dbclient.KontirsavTorol(s, ref msg))
                    {
                        aktbizonylatid = 0;
                        aktkulcs = 0;
                        Gridfeltolt();
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Hiba a kontírozás rögzítése/módosítása közben." + Environment.NewLine + msg);
                    }

                }
            }
        }
        /// <summary>
        /// Opens the split dialog for an already saved line without recording (rogzit false); it
        /// does nothing when no split parameter is set.
        /// </summary>
        private void btnfelbont_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay s = dgItemssave.SelectedItem as kontirsavdisplay;
            if (s == null) return;
            //maximum ertek a konyveles tipusnak megfelelo
            if (felbontaskell) Felbontasindit(false, s);
        }
        /// <summary>
        /// Configures and shows the modal split dialog for a line. The maximum to split depends on
        /// konyvtip, on whether s27 matches the "H15" or "P11" check of Penztarvagybank_e, and on
        /// net or gross splitting. When net splitting is on and a VAT account s30 is present the
        /// net amount is used, otherwise the gross one. A konyvtip outside 1–7 leaves maxertek as
        /// the dialog sets it.
        /// </summary>
        private void Felbontasindit(bool rogzit, kontirsavdisplay kadat)
        {
            idoszakwidthparams ido = comboBoxidoszak.SelectedItem as idoszakwidthparams;
            if (ido == null) return;
            felbontas fb = new felbontas();
            fb.Owner = this;
            fb.tools = true;
            fb.kvkell = strproc.FindBooleanParam(ido.hpparam, "kt_kvkell", false);
            fb.khkell = strproc.FindBooleanParam(ido.hpparam, "kt_khkell", false);
            fb.mkell = strproc.FindBooleanParam(ido.hpparam, "kt_mkell", false);
            fb.kulcs = kadat.kulcs;
            fb.rogzit = rogzit;
            switch (kadat.konyvtip)
            {
                case 1:
                    // When the cash/bank check matches, the foreign amounts are used, the rate is
                    // passed so the dialog computes HUF values, and the currency comes from the
                    // HP_BANKSZLA_<s27> parameter. Example: net splitting with s30 set and
                    // devnetto 100 gives maxertek 100.
                    if (strproc.Penztarvagybank_e(kadat.s27, "H15", iid, string.Empty))
                    {
                        if (felbontasnetto && !string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.devnetto);
                        if (felbontasnetto && string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.devertek);
                        if (!felbontasnetto) fb.maxertek = Convert.ToDouble(kadat.devertek);
                        fb.arfolyam = Convert.ToDouble(kadat.arfolyam);
                        fb.kellszamolni = true;
                        fb.devrovnev = strproc.FindStringParam(ido.hpparam, "HP_BANKSZLA_" + kadat.s27, string.Empty);
                    }
                    else
                    {
                        // HUF amounts otherwise. Example: net splitting with s30 set and s65 40000
                        // gives maxertek 40000; with s30 empty it is s60.
                        if (felbontasnetto && !string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.s65);
                        if (felbontasnetto && string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.s60);
                        if (!felbontasnetto) fb.maxertek = Convert.ToDouble(kadat.s60);
                    }
                    break;
                case 2:
                    if (strproc.Penztarvagybank_e(kadat.s27, "P11", iid, string.Empty))
                    {
                        if (felbontasnetto && !string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.devnetto);
                        if (felbontasnetto && string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.devertek);
                        if (!felbontasnetto) fb.maxertek = Convert.ToDouble(kadat.devertek);
                        // For konyvtip 2 the rate and HUF calculation are passed only when s20 is
                        // "H".
                        if (kadat.s20 == "H")
                        {
                            fb.arfolyam = Convert.ToDouble(kadat.arfolyam); ;
                            fb.kellszamolni = true;
                        }
                        fb.devrovnev = strproc.FindStringParam(ido.hpparam, "HP_BANKSZLA_" + kadat.s27, string.Empty);
                    }
                    else
                    {
                        if (felbontasnetto && !string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.s65);
                        if (felbontasnetto && string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.s60);
                        if (!felbontasnetto) fb.maxertek = Convert.ToDouble(kadat.s60);
                    }
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    if (felbontasnetto && !string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.s65);
                    if (felbontasnetto && string.IsNullOrEmpty(kadat.s30)) fb.maxertek = Convert.ToDouble(kadat.s60);
                    if (!felbontasnetto) fb.maxertek = Convert.ToDouble(kadat.s60);
                    break;
                default:
                    break;
            }
            fb.ShowDialog();
        }
        /// <summary>
        /// Tracks the selected line's key in aktkulcs (0 with no selection) and shows that line in
        /// the edit controls, with blank records standing in for a missing line or item.
        /// </summary>
        private void dgItemssave_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            penztarteteldisplay tetel = dgItemsbiz.SelectedItem as penztarteteldisplay;
            kontirsavdisplay dsp = dgItemssave.SelectedItem as kontirsavdisplay;
            if (dsp == null)
            {
                aktkulcs = 0;
            }
            else
            {
                aktkulcs = dsp.kulcs;
            }
            KontirsaveControlba(dsp == null ? new kontirsavdisplay() : dsp, tetel == null ? new penztarteteldisplay() : tetel);
        }
        /// <summary>
        /// Applies the display rules for the current register and State. koNothing changes nothing.
        /// Foreign registers show the rate and HUF-amount controls only when radioButton1 is
        /// checked and use a decimal mask on the VAT box; HUF registers hide them and use a
        /// whole-number mask. Other states beyond the three handled below only get the
        /// currency-dependent settings.
        /// </summary>
        private void Statechanged()
        {
            if (State == kontirstate.koNothing) return;
            using (new StackedCursorOverride(Cursors.Wait))
            {
                sorszam.IsEnabled = sorszamkell;
                if (!Devpenztar_e)
                {
                    //forint eseten
                    penztararfolyam.Visibility = prgvar.BooleanToVisibility(false);
                    arfolyamtxt.Visibility = penztararfolyam.Visibility;
                    osszeg2txt.Visibility = penztararfolyam.Visibility;
                    osszeg2.Visibility = penztararfolyam.Visibility;
                    osszeg1txt.Text = "Főkönyvi összeg: ";
                    penztars70.Mask = "9.000.000.000.000.000";
                }
                else
                {
                    //deviza eseten
                    penztararfolyam.Visibility = prgvar.BooleanToVisibility(bevetel);
                    arfolyamtxt.Visibility = prgvar.BooleanToVisibility(bevetel);
                    osszeg2txt.Visibility = prgvar.BooleanToVisibility(bevetel);
                    osszeg2.Visibility = prgvar.BooleanToVisibility(bevetel);
                    osszeg1txt.Text = "Főkönyvi összeg: ";
                    // Safe to cast here: Devpenztar_e is true only when a register is selected.
                    osszeg1txt.Text += (comboBoxpenztarak.SelectedItem as hppenztar).devrovnev + " (dev. érték): ";
                    osszeg2txt.Text = "Főkönyvi összeg: ";
                    penztars70.Mask = "9.0.0";
                }

                // Browsing: the selectors and grids are active, the edit fields are read-only, and
                // only the action buttons (savemuveletgrid), not the save/cancel group, are
                // enabled.
                if (State == kontirstate.koNorm)
                {
                    //altalanos mod
                    strproc.Controlsenable(true, gridkonyvtip);
                    strproc.Controlsenable(true, fejlec);
                    strproc.Controlsenable(true, tetelek);
                    strproc.Controlsenable(true, kontirozasok);
                    strproc.ControlsReadOnly(true, gridfej);
                    strproc.ControlsReadOnly(true, gridpenztar);
                    strproc.Controlsenable(false, savetarolgrid);
                    strproc.Controlsenable(true, savemuveletgrid);
                }
                // Insert and modify lock the selectors and the line grid, make the edit fields
                // writable and swap which button group is enabled.
                if (State == kontirstate.koKontIns)
                {
                    //bizonylatonkenti
                    strproc.Controlsenable(false, gridkonyvtip);
                    strproc.Controlsenable(false, fejlec);
                    strproc.Controlsenable(false, tetelek);
                    strproc.Controlsenable(true, kontirozasok);
                    strproc.ControlsReadOnly(true, gridfej);
                    strproc.ControlsReadOnly(false, gridpenztar);
                    strproc.Controlsenable(true, savetarolgrid);
                    strproc.Controlsenable(false, savemuveletgrid);
                    dgItemssave.IsEnabled = false;
                }
                if (State == kontirstate.koKontModi)
                {
                    //bizonylatonkenti
                    strproc.Controlsenable(false, gridkonyvtip);
                    strproc.Controlsenable(false, fejlec);
                    strproc.Controlsenable(false, tetelek);
                    strproc.Controlsenable(true, kontirozasok);
                    strproc.ControlsReadOnly(true, gridfej);
                    strproc.ControlsReadOnly(false, gridpenztar);
                    strproc.Controlsenable(true, savetarolgrid);
                    strproc.Controlsenable(false, savemuveletgrid);
                    dgItemssave.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Recomputes the fields that depend on what was just entered. It needs the current item
        /// (aktbizonylatid) and a record built from the controls, so it works on the values as
        /// typed, not as saved. The first block sets partner-reference, VAT and default-amount
        /// fields; the second refreshes the exchange rate for foreign registers with radioButton1
        /// checked.
        /// </summary>
        private void Alapadatokfelkinal(object sender, RoutedEventArgs e)
        {
            penztarteteldisplay badat = dgItemsbiz.ItemsSource != null ? (dgItemsbiz.ItemsSource as List<penztarteteldisplay>).Find(x => x.hptetelid == this.aktbizonylatid) : null;
            if (badat == null) return;
            kontirsavdisplay adat = KontirsaveControlbol(badat);
            if (adat == null) return;
            //sima lista
            if (sender == osszeg1 || sender == penztararfolyam) osszeg2.Text = String.Format(prgvar.numformategesz, strproc.mker(osszeg1.Value * penztararfolyam.LastArfolyam, 0));
            if (sender == partneridtetel._textbox) megnev.IsEnabled = string.IsNullOrEmpty(partneridtetel.Text);
            // A partner id and a free-text name exclude each other: filling one disables the
            // other.
            if (sender == megnev) partneridtetel.IsEnabled = string.IsNullOrEmpty(megnev.Text);
            //kontirozos mod
            arfolyam af = new arfolyam();
            if (State == kontirstate.koNorm || State == kontirstate.koKontIns || State == kontirstate.koKontModi)
            {
                bool vevoszallito_e = !string.IsNullOrEmpty(adat.s25) ?
                    strproc.Vevovagyszallito_e(adat.s25, "vevo", iid, string.Empty) : false;
                penztars40.partnerid = badat.partnerid.GetValueOrDefault();
                penztars40.fsz = adat.s25;
                // The partner reference box is enabled only for an item with a partner and a
                // "vevo" main account; the VAT account box is disabled for such accounts.
                penztars40.IsEnabled = badat.partnerid.GetValueOrDefault() != 0 && vevoszallito_e;
                penztars40.devizabiz = Devpenztar_e;
                penztars40.iid = iid;
                penztars30.IsEnabled = !vevoszallito_e;

                penztaragy.IsEnabled = afagyujtokell && !string.IsNullOrEmpty(adat.s30);
                // Only VAT types whose start date is on or before the item's date are offered.
                penztars55.tukor = (from x in afak where x.ervkezd <= badat.edatum select x).ToList();
                //automatikusan beirjunk egy erteket
                if (penztars60.Value == 0)
                {
                    double o = Convert.ToDouble(Eddigkonyvelt(badat.bizonylatid));
                    penztars60.Value = Devpenztar_e ? Convert.ToDouble(badat.brutto_osszesen) - o : Convert.ToDouble(badat.brutto_osszesen_ft) - o;
                }
                penztars55.IsEnabled = !string.IsNullOrEmpty(adat.s30);
                penztars65.IsEnabled = !string.IsNullOrEmpty(adat.s30);
                penztars70.IsEnabled = !string.IsNullOrEmpty(adat.s30);
                // Choosing a VAT rate splits the entered gross. VAT is gross × rate / (100 +
                // rate), rounded to 2 places on foreign registers and 0 on HUF ones; example:
                // 12700 at 27 gives 2700 VAT and 10000 net.
                if (sender == penztars55)
                {
                    if (Devpenztar_e)
                    {
                        penztars70.Mask = "9.0.0";
                        penztars70.Value = strproc.mker(penztars60.Value * (penztars55.LastAfa / (100.0 + penztars55.LastAfa)), 2);
                    }
                    else
                    {
                        penztars70.Mask = "9.000.000.000.000.000";
                        penztars70.Value = strproc.mker(penztars60.Value * (penztars55.LastAfa / (100.0 + penztars55.LastAfa)), 0);
                    }
                    penztars65.Value = penztars60.Value - penztars70.Value;
                }
                cbfelbontaskell.IsEnabled = (felbontaskell && State == kontirstate.koKontIns);
            }
            //biznal iscludeolt preferenciak
            if (State == kontirstate.koNorm || State == kontirstate.koBizIns || State == kontirstate.koBizModi)
            {
                penztararfolyam.IsEnabled = Devpenztar_e && bevetel;
                if (penztararfolyam.IsEnabled)
                {
                    penztararfolyam.Devrovnev = adat.devrovnev;
                    // Records from KontirsaveControlbol always carry bankid 0 and devarf "H", so
                    // here the bank is defbankid and the rate is taken from af.devertk.
                    penztararfolyam.Bank = adat.bankid.GetValueOrDefault() != 0 ? adat.bankid.GetValueOrDefault() : defbankid;
                    penztararfolyam.ArfolyamTipus = adat.devarf;
                    penztararfolyam.Devdat = badat.edatum;
                    // A date change drops the stored rate so a new one is fetched for the new
                    // date.
                    if (sender == edatum) badat.arfolyam = 0;
                    // A rate is fetched only when none is stored and the currency is not "HUF"; it
                    // is written back onto the item object held by the grid.
                    if (badat.arfolyam.GetValueOrDefault() == 0 && adat.devrovnev != "HUF")
                    {
                        dbclient.GetAktualisArfolyam(dbclient.wkdc, penztararfolyam.Bank, adat.devrovnev, badat.edatum, ref af);
                        badat.arfolyam = adat.devarf == "H" ? af.devertk : (adat.devarf == "E" ? af.deverte : af.devertv);
                    }
                    penztararfolyam.LastArfolyam = 0;
                    penztararfolyam.LastArfolyam = Convert.ToDouble(badat.arfolyam);
                }
            }
        }
        /// <summary>
        /// Sums what is already booked for a document id under the selected head: devertek on
        /// foreign registers, s60 otherwise, with null amounts counted as 0. Returns 0 without a
        /// selected head.
        /// </summary>
        private decimal Eddigkonyvelt(int id)
        {
            penztarfejdisplay_gridhez fejadat = dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            if (fejadat == null) return 0;
            decimal o = 0;
            List<kontirsavdisplay> sav = dbclient.GetAllKontirsavbizonylathoz(id, 1, string.Empty, fejadat.bszamstr);
            foreach (kontirsavdisplay row in sav) o += Devpenztar_e ? row.devertek.GetValueOrDefault() : row.s60.GetValueOrDefault();
            return o;
        }
        /// <summary>
        /// Lets keystrokes in the account box run the same recalculation as losing focus.
        /// </summary>
        private void fokonyviszam_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Alapadatokfelkinal(sender, null);
        }

        /// <summary>
        /// Closes the drop-down popups of the picker controls that sit directly in the given grid.
        /// Nested children are not visited, and the exact-type test does not match subclasses.
        /// </summary>
        private void PopupsClose(Grid _Grid)
        {
            foreach(UIElement u in _Grid.Children)
            {
                if (u.GetType() == typeof(TextBox.AfagyujtoTextBox)) (u as TextBox.AfagyujtoTextBox).popup1.IsOpen = false;
                if (u.GetType() == typeof(TextBox.AfaTextBox)) (u as TextBox.AfaTextBox).popup1.IsOpen = false;
                if (u.GetType() == typeof(TextBox.AkkTextBox)) (u as TextBox.AkkTextBox).popup1.IsOpen = false;
                if (u.GetType() == typeof(TextBox.ArfolyamTextBox)) (u as TextBox.ArfolyamTextBox).popup1.IsOpen = false;
                if (u.GetType() == typeof(TextBox.EszkozTextBox)) (u as TextBox.EszkozTextBox).popup1.IsOpen = false;
                if (u.GetType() == typeof(TextBox.HivTextBox)) (u as TextBox.HivTextBox).popup1.IsOpen = false;
                if (u.GetType() == typeof(TextBox.MunkaszamTextBox)) (u as TextBox.MunkaszamTextBox).popup1.IsOpen = false;
                if (u.GetType() == typeof(TextBox.PartnerTextBox)) (u as TextBox.PartnerTextBox).popup1.IsOpen = false;
                if (u.GetType() == typeof(TextBox.SzamlaszamTextBox)) (u as TextBox.SzamlaszamTextBox).popup1.IsOpen = false;
            }
        }
        /// <summary>
        /// Escape in any edit or browse state closes the pickers' popups, abandons the edit as
        /// btCancel_Click does, and reloads the edit fields from the selected line.
        /// </summary>
        private void hptools_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //mentes, bizonylatonkenti, bizonylatonkenti modositas, egybefuggo kont, kont.modi. eseten
            if (e.Key == Key.Escape)
            {
                if (State == kontirstate.koNorm || State == kontirstate.koBizIns || State == kontirstate.koBizModi
                    || State == kontirstate.koKontIns || State == kontirstate.koKontModi)
                {
                    PopupsClose(gridfej);
                    PopupsClose(gridpenztar);
                    PopupsClose(fejlec);
                    btCancel_Click(btsCancel, null);
                    dgItemssave_SelectionChanged(null, null);
                }
            }
        }
        /// <summary>
        /// Prints the selected document head to PDF: the print record is filled by
        /// Penztaradatokkiolvas, pr is set to 2, and the string filled by Allnyomtat is passed to
        /// PdfView on success. Each failure step shows its own message.
        /// </summary>
        private void btview_Click(object sender, RoutedEventArgs e)
        {
            penztarfejdisplay_gridhez fejadat = dgItemsfej.SelectedItem as penztarfejdisplay_gridhez;
            if (fejadat == null) return;
            penztarfejdisplay dsp = FejlecadatControlbol();
            if (dbclient.Penztaradatokkiolvas(ref dsp))
            {
                dsp.pr = 2;
                hpbiz2pdf pdfprnt = new hpbiz2pdf();
                List<penztarfejdisplay> lst = new List<penztarfejdisplay>();
                lst.Add(dsp);
                string error = string.Empty;
                if (pdfprnt.Allnyomtat(lst, ref error))
                {
                    prgvar.PdfView(error, false);
                }
                else
                {
                    System.Windows.MessageBox.Show("Hiba a pdf nyomtatás során.");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Hiba a nyomtatási adatok lekérdezése során.");
            }
        }
        /// <summary>
        /// Opens the assignment dialog only when radioButton2 is checked, the item has booking
        /// lines, a document id and a partner. The fulfilment date comes from the stored extra
        /// document data when present, otherwise from the item's date. The dialog is owned by the
        /// main window and shown modally.
        /// </summary>
        private void btn65mkieg_Click(object sender, RoutedEventArgs e)
        {
            penztarteteldisplay dsp = dgItemsbiz.SelectedItem as penztarteteldisplay;
            if ((dgItemssave.ItemsSource as List<kontirsavdisplay>).Count() > 0 && radioButton2.IsChecked == true && dsp != null && dsp.bizonylatid != 0 && dsp.partnerid != 0)
            {
                bizonylat_egyeb egyeb = dbclient.Getbizonylat_egyeb(dsp.bizonylatid);
                ujosszerendeles65m ujossz = new ujosszerendeles65m();
                ujossz.txtTitle.Text = "Összerendelés módosítása";
                ujossz.Owner = Application.Current.MainWindow;
                ujossz.bszTitle.Text = dsp.ebszam;
                ujossz.partnerid = dsp.partnerid.GetValueOrDefault();
                ujossz.bsz = dsp.ebszam;
                ujossz.eteljesites_datuma.SelectedDate = egyeb == null ? dsp.edatum : egyeb.eredeti_teljesites_datuma;
                ujossz.bizonylatid = dsp.bizonylatid;
                //meghivjuk
                ujossz.tools = true;
                ujossz.ShowDialog();
            }
        }
    }
}
