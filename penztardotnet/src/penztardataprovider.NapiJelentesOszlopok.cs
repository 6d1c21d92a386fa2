/*
 * Deletes a cash entry and its linked ledger rows, checks that three tables exist, and lays out
 * the daily cash report PDF. The column setup fills row template 1 with headers, widths and column
 * count. The page-closing routine then relies on that same count and on a column offset that must
 * match the reszletes flag, so the setup has to run first. The footer prints and then zeroes the
 * running income, expense and rounding totals kept in par, while the balance par.egy carries over.
 * Row template 2 holds the rounding summary and template 3 the denomination table and signature
 * lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Windows;
using winform = System.Windows.Forms;
using System.Windows.Interop;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;

namespace penztardotnet
{
    public partial class penztardataprovider
    {


        /// <summary>
        /// Removes the kontirsavr rows whose bizonylatid equals the entry's hptetelid, limited to
        /// fiokkod 11, konyvtip 1 and the current user. It then removes the penztartetelr rows with
        /// that hptetelid. Returns true after SaveChanges and false if any step throws.
        /// </summary>
        public bool Penztartetelrtorol( kontir_elsoEntities _wkd, penztarteteldisplay adat)
        {
            try
            {
                // When no context is passed in, the provider's own wkdc context is used, so the
                // removals are tracked and saved on that shared context.
                var _wkd_ = _wkd ?? wkdc;

                IQueryable<kontirsavr>kontirsavradats= _wkd_.kontirsavr.Where(x => x.bizonylatid == adat.hptetelid        && x.fiokkod == 11 && 
                                                                                x.kruserid == prgvar.Aktuseradat.kruserid && x.konyvtip == 1 );

                foreach (var item in kontirsavradats)
                {
                    // Each matching ledger row is handed to EgykontirsavrTorol on the same context
                    // that later calls SaveChanges.
                    EgykontirsavrTorol(_wkd_, item);
                }

                IQueryable<penztartetelr> penztartetelr = _wkd_.penztartetelr.Where(x => x.hptetelid == adat.hptetelid);

                foreach (var item in penztartetelr)
                {
                    // Remove only marks the entity for deletion; nothing reaches the database
                    // until SaveChanges below.
                    _wkd_.penztartetelr.Remove(item);
                }
                _wkd_.SaveChanges();
                return true;
            }
            catch
            {
                // Any exception, including a failed SaveChanges, is swallowed and reported only as
                // false, with no detail for the caller.
                return false;
            }
        }


        /// <summary>
        /// Returns true only when kmag, kspenztar and penztartetelr all exist; &amp;&amp; stops at
        /// the first missing table. It opens its own context from ConnString, which the using block
        /// disposes, and a connection error also yields false.
        /// </summary>
        public bool Kalmarvan()
        {
            try
            {
                using (var _wkd = new kontir_elsoEntities(ConnString))
                {
                    return (TableExist(_wkd, "kmag") && TableExist(_wkd, "kspenztar") && TableExist(_wkd, "penztartetelr"));
                }
            }
            catch
            {
                return false;
            }
        }



        // L1. napi pénztárjelentés
        void NapiJelentesOszlopokbeallit(Listaparams par, TPDFReport PDFReport)
        {
            int fejlecmeretmin;
            
            // Header font size is 8 when pdfoldaltip is 0 and 9 for any other value.
            if (par.pdfoldaltip == 0)
            {
                fejlecmeretmin = 8;
            }
            else 
            {
                fejlecmeretmin = 9;
            }

            PDFReport.r[1].tablaszelesseg = 100;             //A táblázat összes szélessége
            PDFReport.r[1].fejfontstyle = 2;
            PDFReport.r[1].fontsize = fejlecmeretmin;                  //a betűméret
            PDFReport.r[1].fontstyle = 0;


                // Each of the four layouts adds up to the 100 total width. Detailed:
                // 6+4+15+33+14+14+14 = 100 across 7 columns. With Valuta, Partner shrinks to 25
                // and an 8-wide Deviza column is added: 6+4+15+25+14+14+14+8 = 100.
                if (par.reszletes)
                {
                    if (par.devrovnev == "Valuta")
                    {
                        PDFReport.r[1].oszlopokszama = 8;
                    }
                    else
                    {
                        PDFReport.r[1].oszlopokszama = 7;
                    }
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].tablaszelesseg = 100;             //A táblázat összes szélessége
       
                    // Columns 1–3 get no igazitas here, so they keep whatever alignment the row
                    // template already holds.
                    PDFReport.r[1].fejlecadat[0] = "Bizonylat típusa"; PDFReport.r[1].szelesseg[0] = 6; PDFReport.r[1].igazitas[0] = 2;
                    PDFReport.r[1].fejlecadat[1] = "Sorszám";     PDFReport.r[1].szelesseg[1] = 4;
                    PDFReport.r[1].fejlecadat[2] = "Bizonylat";   PDFReport.r[1].szelesseg[2] = 15;
                    PDFReport.r[1].fejlecadat[3] = "Partner";
                    if (par.devrovnev == "Valuta")
                    {
                        PDFReport.r[1].szelesseg[3] = 25;
                    }
                    else
                    {
                        PDFReport.r[1].szelesseg[3] = 33;
                    }
                    PDFReport.r[1].fejlecadat[4] = "Bevétel";     PDFReport.r[1].szelesseg[4] = 14;  PDFReport.r[1].igazitas[4] = 2;
                    PDFReport.r[1].fejlecadat[5] = "Kiadás";      PDFReport.r[1].szelesseg[5] = 14;  PDFReport.r[1].igazitas[5] = 2;
                    PDFReport.r[1].fejlecadat[6] = "Egyenleg";    PDFReport.r[1].szelesseg[6] = 14;  PDFReport.r[1].igazitas[6] = 2;
                    if (par.devrovnev == "Valuta")
                    {
                        PDFReport.r[1].fejlecadat[7] = "Deviza";      PDFReport.r[1].szelesseg[7] = 8; PDFReport.r[1].igazitas[7] = 2;
                    }
                }
                else
                {
                    // The summary layout inserts a Pénztárjel column at index 2, shifting every
                    // later column one place right. Widths are 6+4+9+15+30+12+12+12 = 100, or with
                    // Valuta 6+4+9+15+22+12+12+12+8 = 100.
                    if (par.devrovnev == "Valuta")
                    {
                        PDFReport.r[1].oszlopokszama = 9;
                    }
                    else
                    {
                        PDFReport.r[1].oszlopokszama = 8;
                    }

                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].tablaszelesseg = 100;             //A táblázat összes szélessége

                    PDFReport.r[1].fejlecadat[0] = "Bizonylat típusa"; PDFReport.r[1].szelesseg[0] = 6; PDFReport.r[1].igazitas[0] = 2;
                    PDFReport.r[1].fejlecadat[1] = "Sorszám";     PDFReport.r[1].szelesseg[1] = 4;
                    PDFReport.r[1].fejlecadat[2] = "Pénztárjel";  PDFReport.r[1].szelesseg[2] = 9;
                    PDFReport.r[1].fejlecadat[3] = "Bizonylat";   PDFReport.r[1].szelesseg[3] = 15;
                    PDFReport.r[1].fejlecadat[4] = "Partner";
                    if (par.devrovnev == "Valuta")
                    {
                        PDFReport.r[1].szelesseg[4] = 22;
                    }
                    else
                    {
                        PDFReport.r[1].szelesseg[4] = 30;
                    }
                    PDFReport.r[1].fejlecadat[5] = "Bevétel"; PDFReport.r[1].szelesseg[5] = 12; PDFReport.r[1].igazitas[5] = 2;
                    PDFReport.r[1].fejlecadat[6] = "Kiadás";  PDFReport.r[1].szelesseg[6] = 12; PDFReport.r[1].igazitas[6] = 2;
                    PDFReport.r[1].fejlecadat[7] = "Egyenleg"; PDFReport.r[1].szelesseg[7] = 12; PDFReport.r[1].igazitas[7] = 2;
                    if (par.devrovnev == "Valuta")
                    {
                        PDFReport.r[1].fejlecadat[8] = "Deviza"; PDFReport.r[1].szelesseg[8] = 8; PDFReport.r[1].igazitas[8] = 2;
                    }
                }
        }

        // L1. napi pénztárjelentés
        void NapiJelentesoldalzaroadatok(Listaparams par, TPDFReport PDFReport, bool b1, bool utolso = false)
        {
            
            int megjsorszam;

            
            PDFReport.Vonalrajzol(0, 100);

            // All cells up to the column count are blanked so text from the last body row does not
            // appear in the carry-over row.
            for (int i = 0; i < PDFReport.r[1].oszlopokszama; i++) PDFReport.r[1].adat[i] = "";
            // The offset matches the extra Pénztárjel column of the summary layout. With reszletes
            // the label goes to column 3 (Partner) and the sums to 4–6; without it the label goes
            // to column 4 and the sums to 5–7 (Bevétel, Kiadás, Egyenleg).
            if (par.reszletes) megjsorszam = 0; else megjsorszam = 1;
            // Style 2 applies to the four carry-over cells for this row only; it is set back to 0
            // right after the row is drawn.
            PDFReport.r[1].cfontsstyle[3 + megjsorszam] = 2;
            PDFReport.r[1].cfontsstyle[4 + megjsorszam] = 2;
            PDFReport.r[1].cfontsstyle[5 + megjsorszam] = 2;
            PDFReport.r[1].cfontsstyle[6 + megjsorszam] = 2;

            PDFReport.r[1].adat[3 + megjsorszam] = "Á T V I T T ==> ";

            PDFReport.r[1].adat[4 + megjsorszam] = String.Format(prgvar.numformat, par.bossz);
            PDFReport.r[1].adat[5 + megjsorszam] = String.Format(prgvar.numformat, par.kossz);
            PDFReport.r[1].adat[6 + megjsorszam] = String.Format(prgvar.numformat, par.egy);

            // Income and expense totals restart from zero after each footer, so the next page sums
            // only its own rows. The balance par.egy is not reset and keeps running. For example,
            // a page printing 5000 income and 2000 expense leaves both at 0.
            par.bossz = 0;
            par.kossz = 0;
              
            PDFReport.TablazatSorRajzol(1, b1);
            PDFReport.r[1].cfontsstyle[3 + megjsorszam] = 0;
            PDFReport.r[1].cfontsstyle[4 + megjsorszam] = 0;
            PDFReport.r[1].cfontsstyle[5 + megjsorszam] = 0;
            PDFReport.r[1].cfontsstyle[6 + megjsorszam] = 0;
            for (int i = 0; i < PDFReport.r[1].oszlopokszama; i++) PDFReport.r[1].adat[i] = "";

            // The rounding summary appears only for Valuta, in row template 2 with two right-side
            // columns of 90 and 10.
            if (par.devrovnev == "Valuta")
            {
                PDFReport.r[2].fontsize = 8;
                PDFReport.r[2].fontstyle = 2;
                PDFReport.r[2].oszlopokszama = 2;
                PDFReport.r[2].balmargo = 0;
                PDFReport.r[2].tablaszelesseg = 100;             //A táblázat összes szélessége

                PDFReport.r[2].szelesseg[0] = 90; PDFReport.r[2].igazitas[0] = 2;
                PDFReport.r[2].szelesseg[1] = 10; PDFReport.r[2].igazitas[1] = 2;

                PDFReport.r[2].adat[0] = "Napi kerekítési összesített összeg (bevétel):"; PDFReport.r[2].adat[1] = String.Format(prgvar.numformat, par.bevetkerekossz);
                PDFReport.TablazatSorRajzol(2, false);
                PDFReport.r[2].adat[0] = "Napi kerekítési összesített összeg (kiadás):"; PDFReport.r[2].adat[1] = String.Format(prgvar.numformat, par.kiadkerekossz);
                PDFReport.TablazatSorRajzol(2, false);

                if (utolso)
                {
                    // Net rounding decides which line is printed. Income 3 and expense 5 give −2,
                    // printed as a 2 on the kiadás line; a result of exactly 0 prints neither
                    // line.
                    decimal kerekiteseredmeny = (par.bevetkerekossz - par.kiadkerekossz);

                    if (kerekiteseredmeny > 0)
                    {
                        PDFReport.r[2].adat[0] = "Napi kerekítési eredménye (bevétel):"; PDFReport.r[2].adat[1] = String.Format(prgvar.numformat, kerekiteseredmeny);
                        PDFReport.TablazatSorRajzol(2, false);
                    }
                    if (kerekiteseredmeny < 0)
                    {
                        PDFReport.r[2].adat[0] = "Napi kerekítési eredménye (kiadás):"; PDFReport.r[2].adat[1] = String.Format(prgvar.numformat, Math.Abs(kerekiteseredmeny));
                        PDFReport.TablazatSorRajzol(2, false);
                    }
                }

                // Rounding totals are cleared after every Valuta footer, not only the last one.
                par.bevetkerekossz = 0;
                par.kiadkerekossz = 0;
            }

            // The denomination block and the signature lines below it are drawn on every footer
            // call where cimletek has items. With an empty list neither appears.
            if (par.cimletek.Count() > 0)
            {



                PDFReport.r[3].fontsize = 10;
                PDFReport.r[3].fontstyle = 1;
                PDFReport.r[3].balmargo = 0;
                PDFReport.r[3].tablaszelesseg = 100;             //A táblázat összes szélessége
                PDFReport.r[3].oszlopokszama = 3;

                PDFReport.r[3].szelesseg[0] = 30; PDFReport.r[3].igazitas[0] = 2;
                PDFReport.r[3].szelesseg[1] = 25; PDFReport.r[3].igazitas[1] = 2;
                PDFReport.r[3].szelesseg[2] = 25; PDFReport.r[3].igazitas[2] = 2;


                PDFReport.r[3].adat[1] = "Címletezés";

                // Estimates the block height as three rows plus 10 plus one row per denomination;
                // each name is placed in the cells before its row is measured. For example, a row
                // height of 12 with 4 denominations gives 12*3+10+4*12 = 94. If less room than
                // that remains, a new page starts so the block is not split. The measuring values
                // are overwritten before drawing.
                double elohosszinyomtatoz = PDFReport.TablazatSorMaxHeight(3) * 3 + 10;
                foreach (cimletdisplay cimlet in par.cimletek)
                {
                    PDFReport.r[3].adat[0] = cimlet.cnev;
                    PDFReport.r[3].adat[1] = String.Format(prgvar.numformat, 0);
                    elohosszinyomtatoz += PDFReport.TablazatSorMaxHeight(3);
                }
                if (PDFReport.Position - elohosszinyomtatoz < 0)
                {
                    PDFReport.Ujoldal();
                }
                PDFReport.Soremeles(5);


                PDFReport.r[3].adat[0] = "Címletezés";
                PDFReport.r[3].adat[1] = "";
                PDFReport.TablazatSorRajzol(3, false);


                decimal cimletosszeg = 0;
                foreach (cimletdisplay cimlet in par.cimletek)
                {
                    PDFReport.r[3].adat[0] = cimlet.cnev;
                    // When cimletkell is false, the count and value cells show "- nem kérte -"
                    // instead of numbers.
                    if (par.cimletkell)
                    {
                        PDFReport.r[3].adat[1] = String.Format(prgvar.dbformat + " darab", cimlet.darab);
                    }
                    else
                    {
                        PDFReport.r[3].adat[1] = "- nem kérte -";
                    }


                    if (par.cimletkell)
                    {
                        // The row value is face value times count, e.g. 10000 × 3 = 30000,
                        // followed by the currency name.
                        PDFReport.r[3].adat[2] = (String.Format(prgvar.numformat, cimlet.certek * cimlet.darab)) + " " + par.devrovnev;
                        // Only counted denominations go into the sum. When cimletkell is false,
                        // cimletosszeg stays 0 and the total cell shows the "nem kérte" text instead.
                        cimletosszeg += cimlet.certek * cimlet.darab;
                    }
                    else
                    {
                        PDFReport.r[3].adat[2] = "- nem kérte -" + " " + par.devrovnev;
                    }
                    PDFReport.TablazatSorRajzol(3, false);
                }
                // The total row uses style 3; style 1 is restored right after it is drawn.
                PDFReport.r[3].fontstyle = 3;
                PDFReport.r[3].adat[0] = "Összesen:";
                PDFReport.r[3].adat[1] = "";

                if (par.cimletkell)
                {
                    PDFReport.r[3].adat[2] = (String.Format(prgvar.numformat, cimletosszeg)) + " " + par.devrovnev;
                }
                else
                {
                    PDFReport.r[3].adat[2] = "- nem kérte -" + " " + par.devrovnev;
                }

                PDFReport.TablazatSorRajzol(3, false);
                PDFReport.r[3].fontstyle = 1;

                PDFReport.Soremeles(15);




                //Aláírások

                PDFReport.r[3].oszlopokszama = 2;
                // Row template 3 is switched to two 50-wide columns with alignment 1 for the two
                // signature lines. Any later user of template 3 must reset its column count and
                // widths.
                PDFReport.r[3].szelesseg[0] = 50; PDFReport.r[3].szelesseg[1] = 50;
                PDFReport.r[3].igazitas[0] = 1; PDFReport.r[3].igazitas[1] = 1;
                PDFReport.r[3].adat[0] = "●............................................●"; PDFReport.r[3].adat[1] = "●............................................●";
                PDFReport.TablazatSorRajzol(3, false);
                PDFReport.r[3].adat[0] = "Aláírás 1."; PDFReport.r[3].adat[1] = "Aláírás 2.";
                PDFReport.TablazatSorRajzol(3, false);
            }
        }
    }
}
