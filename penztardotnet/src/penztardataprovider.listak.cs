/*
 * Fills in and prints the header of a PDF list report. A common set of fields is set first: file
 * name, company, registered user, program name and version, a default table list, page type and
 * font. Then each list code has its own independent `if` block. That block sets the list title,
 * sometimes replaces the table list, and appends filter lines through `SzuroAdd` that describe the
 * parameters the list was run with. A code that matches no block keeps only the common fields.
 * `FoFejlecPrint` runs last, so every header field must be set before it.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Data.SqlClient;
using System.Windows;

namespace penztardotnet
{
    public partial class penztardataprovider
    {

        /// <summary>
        /// `PDFReport` is passed by ref, and its fields and its `FoFejlec` header are changed in
        /// place. Filter lines appear in the order the `SzuroAdd` calls run, and each code has only
        /// one block, so one call adds lines from at most one block.
        /// </summary>
        public void pdflistafejlecekkitolt(kontir_elsoEntities _wkdc, ref TPDFReport PDFReport, Listaparams par, string altpar)
        {
            // `Convert.ToInt32` throws if the user id cannot be converted to an integer, so a bad
            // id stops the method before any header field is set.
            int pervs = Convert.ToInt32(prgvar.Aktuseradat.kruserid);

            // No separator is added after `PdfListDir`, so it must already end with one. Example:
            // list code 101 run by user id 5 gives `PdfListDir + "listak_101_5.pdf"`, so the same
            // user running the same list always gets the same file name.
            PDFReport.fname = prgvar.PdfListDir + "listak_" + par.listakod.ToString() + "_" + prgvar.Aktuseradat.kruserid.ToString() + ".pdf";
            PDFReport.cegnev = prgvar.Listarakerulocegnev;
            PDFReport.regfelh = prgvar.Regisztracio.Reg_ceg;
            PDFReport.PRGNEV = prgvar.programnev;
            PDFReport.PRGVER = prgvar.prgver;
            // This is the default table list. Codes 101, 102, 103, 104, 201 and 202 replace it
            // below, and every other code keeps this value.
            PDFReport.FoFejlec.tablak = "fookonyv;cregreg";
            PDFReport.Oldaltipus = par.pdfoldaltip;
            PDFReport.Fonttipus = par.pdffont;

            // Fokonyvi napló
            if (strproc.Eleme_e(par.listakod, new int[] { 101 }))
            {
                // The full general-ledger journal reports from the `fonevtetelsor` table, not the
                // default list.
                PDFReport.FoFejlec.tablak = "fonevtetelsor";
                PDFReport.FoFejlec.listanev = "Főkönyvi napló teljes";
                PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.idoszak_nev);
                // The `magyar` flag only decides which wording the header shows for the opening
                // entries.
                PDFReport.FoFejlec.SzuroAdd("Nyitó tételek: " + (par.magyar ? "magyar nyelvű" : "angol nyelvű"));
                PDFReport.FoFejlec.SzuroAdd("Főkönyvi sorok kódjától-ig: " + par.fokonyviszamtol + "-" + par.fokonyviszamig);
            }

            // Főkönyv passzív költség és bevétel 
            if (strproc.Eleme_e(par.listakod, new int[] { 103 }))
            {
                PDFReport.FoFejlec.tablak = "fonevtetelsor";
                // Only `tipus` values 0 to 2 set a title. Any other value leaves `listanev` as it
                // was before this method ran.
                switch (par.tipus)
                {
                    case 0:
                        PDFReport.FoFejlec.listanev = "Passzív tételek kilistázása";
                        break;
                    case 1:
                        PDFReport.FoFejlec.listanev = "Költség tételek kilistázása";
                        break;
                    case 2:
                        PDFReport.FoFejlec.listanev = "Bevétel tételek kilistázása";
                        break;
                }
            }

            // Főkönyvi kötetek
            if (strproc.Eleme_e(par.listakod, new int[] { 102 }))
            {
                PDFReport.FoFejlec.tablak = "rfokonyv;cforgalom;csaldij;cbizi;cbicsatol;cregreg";
                // `listanev` stays empty, so each title below is only its prefix. The "Vevőhöz"
                // and "Szállítóhoz" titles have no trailing space, while the other three keep one.
                String listanev = "";
                switch (par.tipus)
                {
                    case 0:
                        PDFReport.FoFejlec.listanev = "Analitikus " + listanev;
                        break;
                    case 1:
                        PDFReport.FoFejlec.listanev = "Szintetikus " + listanev;
                        break;
                    case 2:
                        PDFReport.FoFejlec.listanev = "Vevőhöz" + listanev;
                        break;
                    case 3:
                        PDFReport.FoFejlec.listanev = "Szállítóhoz" + listanev;
                        break;
                    case 4:
                        PDFReport.FoFejlec.listanev = "Számlaképes " + listanev;
                        break;
                }

                PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.idoszak_nev);
            }

            if (strproc.Eleme_e(par.listakod, new int[] { 104 }))
            {
                // Code 104 clears the table list instead of keeping the default.
                PDFReport.FoFejlec.tablak = "";
                PDFReport.FoFejlec.listanev = "Devizapénztárak forgalma";
            }

            // árbevétel lista (fajták szerint)
            if (strproc.Eleme_e(par.listakod, new int[] { 105 }))
            {
                // When `vevok` is true the title ends in "eladói", and when it is false it ends in
                // "vevői".
                PDFReport.FoFejlec.listanev = "Bevételi/költség számlák listája "+(par.vevok ? "eladói" : "vevői");
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok) kezdete: " + par.fokonyviszamtol );
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok) vége: " + par.fokonyviszamig);
            }

            // bizonylattípus szerinti listák
            if (strproc.Eleme_e(par.listakod, new int[] { 106 }))
            {
                PDFReport.FoFejlec.listanev = "Enum. bizonylatok listája";
                PDFReport.FoFejlec.SzuroAdd("Nyomtatványtípus: " + par.nyomtip_azon);
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                // Builds one line from two flags. Only `ertekesites` gives "Értékesítési
                // bizonylatok", only `beszerzes` gives "Beszerzési bizonylatok", and both give the
                // two phrases joined by one space. With neither flag, `Trim` leaves an empty
                // string, and that empty line is still added.
                PDFReport.FoFejlec.SzuroAdd(((par.ertekesites ? "Értékesítési bizonylatok" : string.Empty) + " " + (par.beszerzes ? "Beszerzési bizonylatok" : string.Empty)).Trim());
            }

            if (strproc.Eleme_e(par.listakod, new int[] { 107 }))
            {
                PDFReport.FoFejlec.listanev = "Áfa bejelentőhöz összesítő";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                // The general-ledger range line appears only when `tipus` is 0. Other types show
                // just the date range.
                if (par.tipus == 0 ) PDFReport.FoFejlec.SzuroAdd("Főkönyvi sorok kódjától-ig: " + par.fokonyviszamtol + "-" + par.fokonyviszamig);
            }

            //Számlák listája
            if (strproc.Eleme_e(par.listakod, new int[] { 108 }))
            {
                // When `devvevoszallitoe` is 1 the title is prefixed with "Érvényesítetlen ". The
                // `vevok` flag picks the customer or supplier wording.
                PDFReport.FoFejlec.listanev = (par.devvevoszallitoe == 1 ? "Érvényesítetlen " : string.Empty) + "Vevő- és szállítói számlák "+(par.vevok ? "VEVŐINKTŐL":"SZÁLLÍTÓINKNAK");
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol);
            }

            //Árbevétel lista (aktivált munkák)
            if (strproc.Eleme_e(par.listakod, new int[] { 109 }))
            {
                // `jelt` has six entries, so `par.tipus` must be between 0 and 5 or the indexing
                // below throws `IndexOutOfRangeException`.
                string[] jelt = new string[] { "Nyesett", "Kék", "Sárga", "Piros", "Vevőre lebontott tőzsdei listák", "Lilás" };
                // The title joins the display text of the grouping criterion and the lowercased
                // label. Example: `tipus` 4 ends the title with "- vevőre lebontott tőzsdei
                // listák".
                PDFReport.FoFejlec.listanev = par.csoportszempont.display.UppercaseFirst() + " szerinti árbevétel lista - " + jelt[par.tipus].ToLower();
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Főkönyvi sorok kódjától-ig: " + par.fokonyviszamtol + "-" + par.fokonyviszamig);
                // Each of the three filter kinds follows the same pattern. A value of 1 prints the
                // from-to range, 2 prints "üres", and any other value adds no line.
                if (par.mtipus == 1) PDFReport.FoFejlec.SzuroAdd("Hivatkozott munkaszámok: " + par.munkszamtol + "-" + par.munkszamig);
                if (par.mtipus == 2) PDFReport.FoFejlec.SzuroAdd("Hivatkozott munkaszámok: üres");
                if (par.khtipus == 1) PDFReport.FoFejlec.SzuroAdd("Költséghelyek: " + par.koltseghelytol + "-" + par.koltseghelyig);
                if (par.khtipus == 2) PDFReport.FoFejlec.SzuroAdd("Költséghelyek: üres");
                if (par.kvtipus == 1) PDFReport.FoFejlec.SzuroAdd("Kovetkezetek: " + par.koltsegviselotol + "-" + par.koltsegviseloig);
                if (par.kvtipus == 2) PDFReport.FoFejlec.SzuroAdd("Kovetkezetek: üres");
            }

            // vevők/szállítók analitikus lekérdezések
            if (strproc.Eleme_e(par.listakod, new int[] { 110 }))
            {
                PDFReport.FoFejlec.listanev = "Tartozások " + (par.vevok ? "VEVŐINKTŐL" : "SZÁLLÍTÓINKNAK");
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol);
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                // This adds the reference date separately from the performance-date range above.
                PDFReport.FoFejlec.SzuroAdd("Aktuális dátum " + par.datumviszony.ToShortDateString() );
            }

            //Penztarfokonyv checklista
            if (strproc.Eleme_e(par.listakod, new int[] { 111 }))
            {
                PDFReport.FoFejlec.listanev = "Főkönyvi számla checklista ";
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol);
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
            }

            //Penztarfokonyv vevő szallítónkénti
            if (strproc.Eleme_e(par.listakod, new int[] { 112 }))
            {
                PDFReport.FoFejlec.listanev = "Számozatlan bizonyláok listája: " + (par.vevok ? "VEVŐINKTŐL" : "SZÁLLÍTÓINKNAK");
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol );
                // These two optional lines appear only when their flags are set, and in this
                // order.
                if (par.rendezetlen) PDFReport.FoFejlec.SzuroAdd("Csak rendezetlenek");
                if (par.csakazok) PDFReport.FoFejlec.SzuroAdd("Csak a keresési feltételnek megfelelők");
            }

            //Penztarfokonyv vevő szallítónkénti reszletezo
            if (strproc.Eleme_e(par.listakod, new int[] { 113 }))
            {
                PDFReport.FoFejlec.listanev = (par.vevok ? "Vevőhöz" : "Szállítóhoz") + " tartozó ellenszámlázások";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol );
            }

            //Penztarfokonyv tõzsdei listák
            if (strproc.Eleme_e(par.listakod, new int[] { 114 }))
            {
                PDFReport.FoFejlec.listanev = "Vevőre lebontott tőzsdei listák";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Főkönyvi sorok kódjától-ig: " + par.fokonyviszamtol + "-" + par.fokonyviszamig);
                string s = string.Empty;
                // Collects the names of the checked journals, each followed by ", ".
                foreach ( konyvelesinaplocheck dk in par.konyvelesinaplochecks)
                {
                    if (dk.ischeck) s = s + dk.nev + ", ";
                }
                // Strips the trailing ", ", and `Math.Max` keeps the length at zero or more when
                // nothing is checked. Example: checked A and B give "A, B, ", which becomes "A,
                // B". With none checked the line reads "Napló: ".
                s = s.Substring(0, Math.Max(s.Length - 2, 0));
                PDFReport.FoFejlec.SzuroAdd("Napló: " + s);
            }


            //Penztarfokonyv passziv koltseg listazasok
            if (strproc.Eleme_e(par.listakod, new int[] { 115 }))
            {
                PDFReport.FoFejlec.listanev = "Passzív/költség lista";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol);
                // The delivery-deadline lines are added only on the supplier side (`vevok` false)
                // with `szallanal` set. The first line shows the start date and the second the end
                // date under the same label.
                if (!par.vevok && par.szallanal)
                {
                    PDFReport.FoFejlec.SzuroAdd("Szállítási határidő dátuma: " + par.datumszallitoanaltol.ToShortDateString());
                    PDFReport.FoFejlec.SzuroAdd("Szállítási határidő dátuma: " + par.datumszallitoanalig.ToShortDateString());
                }
            }
            //Penztarfokonyv koltseg listazasok
            if (strproc.Eleme_e(par.listakod, new int[] { 116 }))
            {
                PDFReport.FoFejlec.listanev = (par.vevok ? "Vevőhöz" : "Szállítóhoz") + " ÉRKEZETT SZÁMLÁK";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol);
            }

            //Árbevétel végösszeg típus
            if (strproc.Eleme_e(par.listakod, new int[] { 117 }))
            {
                // The title is built from `devrovnev`, so an empty value leaves only "/jelző
                // szerinti lista".
                PDFReport.FoFejlec.listanev = par.devrovnev + "/jelző szerinti lista";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol );
            }

            //Árbevétel végösszeg gazdagított
            if (strproc.Eleme_e(par.listakod, new int[] { 118 }))
            {
                PDFReport.FoFejlec.listanev = "Gazdagított főkönyv lista";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol );
            }

            //Készletlisták
            if (strproc.Eleme_e(par.listakod, new int[] { 119 }))
            {
                PDFReport.FoFejlec.listanev = "Készletnyilvántartás listája";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Analitikai kód(ok): " + par.fokonyviszamtol );
            }

            //Koltsegvedesi lista
            if (strproc.Eleme_e(par.listakod, new int[] { 120 }))
            {
                // This list shows only the date range, with no analytic-code line.
                PDFReport.FoFejlec.listanev = "5-kszámok listája";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
            }

            // kiadatlan raktári készlet
            if (strproc.Eleme_e(par.listakod, new int[] { 123 }))
            {
                PDFReport.FoFejlec.listanev = "Raktárkészlet listája";
                // Only `datumig` is shown here, as the single stock date, and `datumtol` is
                // ignored.
                PDFReport.FoFejlec.SzuroAdd("Készlet dátuma: " + par.datumig.ToShortDateString());
            }

            // bevételezett kiadatlan raktári készlet
            if (strproc.Eleme_e(par.listakod, new int[] { 124 }))
            {
                PDFReport.FoFejlec.listanev = "Bevételezett raktárkészlet listája";
                PDFReport.FoFejlec.SzuroAdd("Készlet dátuma: " + par.datumig.ToShortDateString());
                // `sorrend` 0 shows "Raktáranként" and 1 shows "Árucikkenként". Every other value
                // shows "Bizonylatszám".
                PDFReport.FoFejlec.SzuroAdd("Lista rendezése: " + (par.sorrend == 0 ? "Raktáranként" : (par.sorrend == 1 ? "Árucikkenként" : "Bizonylatszám")));
            }


            // bevételezett árucikkenként
            if (strproc.Eleme_e(par.listakod, new int[] { 125 }))
            {
                PDFReport.FoFejlec.listanev = "Bevételezett árucikkek listája:";
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                // `sorrend` 0 to 3 map to their own labels, and any other value, including
                // negatives, falls through to "Áru-bizonylat".
                PDFReport.FoFejlec.SzuroAdd("Lista rendezése: " + (par.sorrend == 0 ? "Raktáranként" : (par.sorrend == 1 ? "Árucikkenként" : (par.sorrend == 2 ? "Bizonylatszám" : (par.sorrend == 3 ? "Áru-raktár" : "Áru-bizonylat")) )  ));
            }

            //Raktar fobizonylat listazas
            if (strproc.Eleme_e(par.listakod, new int[] { 126 }))
            {
                PDFReport.FoFejlec.listanev = "Raktárbizonylatok listája";
                // Like code 123, this shows only `datumig` as the stock date.
                PDFReport.FoFejlec.SzuroAdd("Készlet dátuma: " + par.datumig.ToShortDateString());
            }

            if (strproc.Eleme_e(par.listakod, new int[] { 201 }))
            {
                // Codes 201 and 202 share this table list in place of the default.
                PDFReport.FoFejlec.tablak = "ckorlapcdevnemcszamfej";
                PDFReport.FoFejlec.listanev = "KBS napi lista";
                PDFReport.FoFejlec.SzuroAdd("Pénztár: " + par.penztar);
                PDFReport.FoFejlec.SzuroAdd("Rögzítő: " + par.krusernev);
                // `reszletes` picks the line: true shows only the account-opening date from
                // `datumszallitoanaltol`, and false shows the usual performance-date range.
                if (par.reszletes) PDFReport.FoFejlec.SzuroAdd("Folyószámlanyitás: " + par.datumszallitoanaltol.ToShortDateString() );
                else PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                // The currency or exchange-rate-type line comes last for both 201 and 202.
                PDFReport.FoFejlec.SzuroAdd("Pénznem/árfolyam nem: " + par.devrovnev);
            }

            //Kiadott szamlak
            if (strproc.Eleme_e(par.listakod, new int[] { 202 }))
            {
                PDFReport.FoFejlec.tablak = "ckorlapcdevnemcszamfej";
                PDFReport.FoFejlec.listanev = "Kiadott számlák listája";
                PDFReport.FoFejlec.SzuroAdd("Pénztár: " + par.penztar);
                PDFReport.FoFejlec.SzuroAdd("Rögzítő: " + par.krusernev);
                PDFReport.FoFejlec.SzuroAdd("Teljesítés dátuma: " + par.datumtol.ToShortDateString() + "-" + par.datumig.ToShortDateString());
                PDFReport.FoFejlec.SzuroAdd("Pénznem/árfolyam nem: " + par.devrovnev);
            }

            // Prints the header only after all fields and filter lines are set, so any header
            // change must be made above this call.
            PDFReport.FoFejlecPrint();
        }

    }
}
