/*
 * Renders a list of penztarfejdisplay records into one PDF through a TPDFReport and returns the
 * file name. Allnyomtat sets up the page and calls Nyomtat for each record. Nyomtat runs
 * Fejlecprint, Tetprint and Labprint first with pr false, which only moves Position to measure the
 * header, item table and footer heights into fields. It then runs them again with pr true to draw
 * each copy. Position falls as content goes down the page, so each section's height is its start
 * position minus its end position. The field POSSAVE holds the document's start position and is
 * where Position is reset after every page break; Tetprint counts the pages it adds, and Nyomtat
 * passes that page range to HPBizVeglegesit for records too tall for one page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using dotnetcommon;

namespace penztardotnet
{
    /// <summary>
    /// All methods write into the one TPDFReport created in the constructor; the fields below are
    /// scratch state shared between Nyomtat and the three section printers, so calls must not
    /// interleave.
    /// </summary>
    class hpbiz2pdf
    {
        TPDFReport PDFB;

        /// <summary>
        /// Copy counts for the current record, copied from kiadpeldany and bevetpeldany in Nyomtat;
        /// kiorbe decides which one applies.
        /// </summary>
        short kipeld;
        short bepeld;
        bool biznewpage;
        bool peldnewpage;
        /// <summary>
        /// Section heights from the latest Fejlecprint, Tetprint and Labprint call, each computed
        /// as start Position minus end Position; osszmag is their sum, taken after the measuring
        /// pass.
        /// </summary>
        double fejmag;
        double tetmag;
        double labmag;
        double osszmag;
        /// <summary>
        /// Page range of the current copy: set to the current page when an oversized copy starts,
        /// advanced by Tetprint on each page break, then passed to HPBizVeglegesit.
        /// </summary>
        int kezdoldal;
        int vegoldal;
        int osszoldal;
        /// <summary>
        /// Position at the start of the document, captured in Allnyomtat; every forced page break
        /// resets Position to it. The section printers declare a local of the same name, so
        /// Tetprint reaches this field as this.POSSAVE.
        /// </summary>
        double POSSAVE;

        public hpbiz2pdf()
        {
            // The PDF backend is loaded from the path returned by strproc.PdfDllPath(), with false
            // as the second argument.
            PDFB = new TPDFReport(strproc.PdfDllPath(), false);
            kipeld = 0;
            bepeld = 1;
            biznewpage = false;
            peldnewpage = false;
            fejmag = 0;
            tetmag = 0;
            labmag = 0;
            osszmag = 0;
            kezdoldal = 0;
            vegoldal = 0;
            osszoldal = 0;
            POSSAVE = 0;
        }

        /// <summary>
        /// Builds the whole PDF: the first record decides the file name, each record is printed in
        /// list order, and the file is saved. The saved path comes back in fname. Any exception,
        /// including First() on an empty list, is caught and reported as false.
        /// </summary>
        public bool Allnyomtat(List<penztarfejdisplay> nyugtak, ref string fname)
        {
            try
            {
                // A nonzero pbizszam on the first record names the file after its bszamstr, made
                // file-name safe; otherwise the name is built from the logged-in user's id in the
                // list folder.
                if (nyugtak.First().pbizszam != 0)
                    PDFB.fname = prgvar.PdfDir + strproc.MakeValidFileName(nyugtak.First().bszamstr + ".pdf");
                else
                    PDFB.fname = prgvar.PdfListDir + "nyomtatvanyok" + prgvar.Aktuseradat.kruserid.ToString() + ".pdf";
                PDFB.Oldalszamkell = false;
                PDFB.Oldaltipus = 0;
                PDFB.Felsomargo = 8;
                PDFB.Alsomargo = 5;
                PDFB.Balmargo = 6;
                PDFB.Jobbmargo = 6;
                PDFB.Fonttipus = 0;
                // Captured before anything is printed, so every later page break restarts at this
                // same top position.
                POSSAVE = PDFB.Position;
                foreach (penztarfejdisplay ba in nyugtak)
                {
                    // The first record never forces a page break; later ones do when their own
                    // biznewpage flag is set.
                    if (ba != nyugtak.First() && ba.biznewpage == true)
                    {
                        PDFB.Ujoldal();
                    }
                    Nyomtat(ba);
                }

                PDFB.kellsave = true;
                byte[] bajtok = new byte[1];
                PDFB.pdfSave(ref bajtok);
                fname = PDFB.fname;
                return true;
            }
            catch { return false; }
        }


        /// <summary>
        /// Prints one record in as many copies as its direction asks for. The first three section
        /// calls run with pr false and only measure. Position is put back to POSBEFORE after each
        /// one, so measuring takes no space. The copies are then drawn with pr true.
        /// </summary>
        void Nyomtat(penztarfejdisplay ba)
        {
            biznewpage = ba.biznewpage;
            peldnewpage = ba.peldnewpage;
            kipeld = ba.kiadpeldany;
            bepeld = ba.bevetpeldany;
            // kiorbe 0 takes kiadpeldany, anything else takes bevetpeldany. At least one copy is
            // printed, so a count of 0 still yields 1.
            int maxpeldany = Math.Max((short)1, ba.kiorbe == 0 ? kipeld : bepeld);
            double POSBEFORE = PDFB.Position;
            Fejlecprint(ba, 0, false);
            PDFB.Position = POSBEFORE;
            Tetprint(ba, 0, false);
            PDFB.Position = POSBEFORE;
            Labprint(ba, 0, false);
            PDFB.Position = POSBEFORE;
            // osszmag is fixed here. Page breaks in the drawing pass call Fejlecprint again, which
            // changes fejmag but not this sum.
            double magassag = fejmag + tetmag + labmag;
            osszmag = magassag;
            bool tulmeretes = false;
            kezdoldal = PDFB.AktualisOldalszam;
            vegoldal = kezdoldal;
            osszoldal = 1;
            // Oversized means taller than the printable height. With a PageHeight() of 297 and the
            // margins of 8 and 5 set in Allnyomtat, any total over 284 counts, and each copy of
            // such a record gets its own page run.
            if (magassag > PDFB.PageHeight() - PDFB.Felsomargo - PDFB.Alsomargo)
                tulmeretes = true;

            for (int peldany = 1; peldany <= maxpeldany; peldany++)
            {
                // From the second copy on, an oversized record always starts a fresh page and page
                // count; a record that fits does so only when peldnewpage is set.
                if (peldany!=1)
                {
                    if (tulmeretes)
                    {
                        PDFB.Ujoldal();
                        PDFB.Position = POSSAVE;
                        kezdoldal = PDFB.AktualisOldalszam;
                        vegoldal = kezdoldal;
                        osszoldal = 1;
                    }
                    else
                    {
                        if (peldnewpage == true)
                        {
                            PDFB.Ujoldal();
                            PDFB.Position = POSSAVE;
                        }
                    }
                }
                else if (ba.bszam != 0 && tulmeretes)
                {
                    // The first copy of an oversized record with a nonzero bszam also starts on a
                    // new page, and its page range is reset there.
                    PDFB.Ujoldal();
                    PDFB.Position = POSSAVE;
                    kezdoldal = PDFB.AktualisOldalszam;
                    vegoldal = kezdoldal;
                    osszoldal = 1;
                }

                // A record that fits on a page but not in the space left (Position minus its full
                // height drops below 0) moves to a new page. Oversized records skip this check
                // because Tetprint breaks pages row by row.
                if (PDFB.Position - osszmag < 0 && tulmeretes==false) {
                    PDFB.Ujoldal();
                    PDFB.Position = POSSAVE;
                }
                // In the drawing pass the copy number goes into the header's copy label, and
                // Tetprint may insert page breaks that extend vegoldal.
                Fejlecprint(ba, peldany, true);
                Tetprint(ba, peldany, true);
                Labprint(ba, peldany, true);
                // Only oversized copies are finished with their page range, starting from the
                // kezdoldal set above.
                if (tulmeretes)
                    PDFB.HPBizVeglegesit(kezdoldal, vegoldal, 1, "", "hp");

            }
        }
        /// <summary>
        /// Lays out the header block with the r[1] and r[2] row templates. With pr true, rows and
        /// rules are drawn; with pr false, Position only advances by each row's height. Both passes
        /// end at the same place, so fejmag, start minus end, is the header height.
        /// </summary>
        void Fejlecprint(penztarfejdisplay ba, int peld, bool pr)
        {
            // This local start position shadows the field, so the notice text and fejmag are
            // measured from this header's own top.
            double POSSAVE = PDFB.Position;
            PDFB.r[1].fontsize = 9;
            PDFB.r[1].fontstyle = 2;
            PDFB.r[1].oszlopokszama = 3;
            PDFB.r[1].tablaszelesseg = 100;
            PDFB.r[1].balmargo = 0;
            PDFB.r[1].adat[0] = "";
            string nev = string.Empty;
            // The title text depends on both currency (HUF or foreign) and direction (kiorbe 0 or
            // not).
            if (ba.devrovnev == "HUF")
            {
                if (ba.kiorbe == 0)
                    nev = Module1.ExpLang(853920);
                else
                    nev = Module1.ExpLang(853965);
            }
            else
            {
                if (ba.kiorbe == 0)
                    nev = Module1.ExpLang(853323);
                else
                    nev = Module1.ExpLang(853373);
            }
            PDFB.r[1].adat[1] = nev;

            PDFB.r[1].fontsize = 10;
            PDFB.r[1].fontstyle = 0;
            // When the number is missing, a fixed fallback label is printed after Sorszám.
            if (string.IsNullOrEmpty(ba.bszamstr))
                nev = "Eseti pénztári bizonylat";
            else
                nev = ba.bszamstr;
            PDFB.r[1].adat[2] = "Sorszám: " + nev;

            // The title row uses column widths 25+50+25, which fill the table width of 100.
            PDFB.r[1].szelesseg[0] = 25;
            PDFB.r[1].szelesseg[1] = 50;
            PDFB.r[1].szelesseg[2] = 25;
            PDFB.r[1].igazitas[2] = 2;
            PDFB.r[1].igazitas[0] = 0;
            PDFB.r[1].igazitas[1] = 1;
            if (pr)
                PDFB.VizVonalrajzolPozicioba(POSSAVE - 1, PDFB.Balmargo, PDFB.Balmargo + 45);

            // Cell styles of 2 are set only for this row and reset to 0 right after it, so the
            // next r[1] row is plain.
            PDFB.r[1].cfontsstyle[1] = 2;
            PDFB.r[1].cfontsstyle[2] = 2;
            if (pr)
                PDFB.TablazatSorRajzol(1, false);
            if (!pr)
                PDFB.Soremeles(PDFB.TablazatSorMaxHeight(1));
            PDFB.r[1].cfontsstyle[0] = 0;
            PDFB.r[1].cfontsstyle[1] = 0;
            PDFB.r[1].cfontsstyle[2] = 0;

            PDFB.r[1].adat[0] = "Pénztári bizonylat";
            PDFB.r[1].adat[1] = "";
            // In the measuring pass peld is 0, so the label there reads 0.
            PDFB.r[1].adat[2] = peld.ToString() + ". példány";
            PDFB.r[1].fontsize = 9;
            PDFB.r[1].fontstyle = 0;
            if (pr)
                PDFB.TablazatSorRajzol(1, false);
            if (!pr)
                PDFB.Soremeles(PDFB.TablazatSorMaxHeight(1));

            PDFB.r[2].fontsize = 9;
            PDFB.r[2].fontstyle = 0;
            PDFB.r[2].oszlopokszama = 1;
            PDFB.r[2].tablaszelesseg = 100;
            PDFB.r[2].balmargo = 0;
            PDFB.r[2].szelesseg[0] = 100;
            PDFB.r[2].igazitas[0] = 1;
            PDFB.r[2].cfontsstyle[0] = 0;
            // The remark row is drawn only when mgj is non-empty. Otherwise a blank line of r[1]'s
            // height is skipped in both passes, which keeps the measured and drawn layouts equal.
            PDFB.r[2].adat[0] = ba.mgj;
            if (pr)
                PDFB.VizVonalrajzolPozicioba(PDFB.Position - 1.1, PDFB.Balmargo, PDFB.Lapjobbszel);
            if (!string.IsNullOrEmpty(ba.mgj))
            {
                if (pr)
                    PDFB.TablazatSorRajzol(2, false);
                if (!pr)
                    PDFB.Soremeles(PDFB.TablazatSorMaxHeight(2));
            }
            else
            {
                PDFB.Soremeles(PDFB.TablazatSorMaxHeight(1));
            }


            PDFB.r[2].fontsize = 9;
            PDFB.r[2].fontstyle = 0;
            PDFB.r[2].oszlopokszama = 2;
            PDFB.r[2].tablaszelesseg = 100;
            PDFB.r[2].balmargo = 0;
            PDFB.r[2].szelesseg[0] = 70;
            PDFB.r[2].szelesseg[1] = 30;
            PDFB.r[2].igazitas[0] = 0;
            PDFB.r[2].igazitas[1] = 0;
            // Issuer and tax number, then site and date, are split 70/30; a rule is drawn between
            // the two rows.
            PDFB.r[2].adat[0] = "Kibocsátó: " + ba.cegnev;
            PDFB.r[2].adat[1] = "Adószám: " + ba.adoszam; ;
            PDFB.r[2].cfontsstyle[0] = 0;
            PDFB.r[2].cfontsstyle[1] = 0;
            if (pr)
                PDFB.TablazatSorRajzol(2, false);
            if (!pr)
                PDFB.Soremeles(PDFB.TablazatSorMaxHeight(2));
            PDFB.r[2].adat[0] = "Helyszíne: " + ba.telephelycim;
            PDFB.r[2].adat[1] = "Dátum: " + ba.bdatum.ToString("yyyy/MM/dd");
            if (pr)
                PDFB.VizVonalrajzolPozicioba(PDFB.Position - 1.1, PDFB.Balmargo, PDFB.Lapjobbszel);
            if (pr)
                PDFB.TablazatSorRajzol(2, false);
            if (!pr)
                PDFB.Soremeles(PDFB.TablazatSorMaxHeight(2));



            PDFB.r[2].fontsize = 9;
            PDFB.r[2].fontstyle = 0;
            PDFB.r[2].oszlopokszama = 2;
            PDFB.r[2].tablaszelesseg = 100;
            PDFB.r[2].balmargo = 0;
            PDFB.r[2].szelesseg[0] = 94;
            PDFB.r[2].szelesseg[1] = 06;
            PDFB.r[2].igazitas[0] = 0;
            PDFB.r[2].igazitas[1] = 2;
            // The partner line's label depends on direction: kiorbe 0 gives Átvevő, anything else
            // gives Leadó.
            if (ba.kiorbe == 0)
                nev = "Átvevő: " + ba.pnev;
            else
                nev = "Leadó: " + ba.pnev;
            PDFB.r[2].adat[0] = nev;
            if (ba.kiorbe == 0)
                nev = "Oldalszám";
            else
                nev = "";
            // adat[1] receives the value set here: Összesen for kiorbe 0, empty otherwise.
            if (ba.kiorbe == 0)
                nev = "Összesen";
            else
                nev = "";
            PDFB.r[2].adat[1] = nev;
            if (pr)
                PDFB.TablazatSorRajzol(2, false);
            if (!pr)
                PDFB.Soremeles(PDFB.TablazatSorMaxHeight(2));
            if (pr)
                PDFB.VizVonalrajzolPozicioba(PDFB.Position - 1.1, PDFB.Balmargo, PDFB.Lapjobbszel);

            // Amount row with the figure, the amount in words and the unit on 15/75/10. HUF
            // records use osszeg with the whole-number format. Other currencies use osszegdeviza
            // with numformat and the currency name as unit.
            PDFB.r[2].oszlopokszama = 3;
            PDFB.r[2].szelesseg[0] = 15;
            PDFB.r[2].szelesseg[1] = 75;
            PDFB.r[2].szelesseg[2] = 10;
            PDFB.r[2].igazitas[0] = 2;
            PDFB.r[2].igazitas[1] = 0;
            PDFB.r[2].igazitas[2] = 2;
            PDFB.r[2].cfontsstyle[0] = 2;
            PDFB.r[2].cfontsstyle[1] = 0;
            if (ba.devrovnev == "HUF")
            {
                PDFB.r[2].adat[0] = string.Format(prgvar.numformategesz, ba.osszeg);
                PDFB.r[2].adat[1] = "Betűvel: " + strproc.betusszam(Convert.ToDouble(ba.osszeg)) + " forint "
                                    + strproc.filler(Convert.ToDouble(ba.osszeg));
                PDFB.r[2].adat[2] = "Ft";
            }
            else
            {
                PDFB.r[2].adat[0] = string.Format(prgvar.numformat, ba.osszegdeviza);
                PDFB.r[2].adat[1] = ba.devrovnev + " " + "Betűvel: " +
                                    strproc.betusszam(Convert.ToDouble(ba.osszegdeviza)) + " "
                                    + strproc.filler(Convert.ToDouble(ba.osszegdeviza));
                PDFB.r[2].adat[2] = ba.devrovnev + " ";
            }
            if (pr)
                PDFB.TablazatSorRajzol(2, false);
            if (!pr)
                PDFB.Soremeles(PDFB.TablazatSorMaxHeight(2));
            // The bottom of the header is taken before the notice text, so the notice never adds
            // to fejmag.
            double POSAKT = PDFB.Position;
            nev = "";
            // Notice text: pr 2 gets the Eszkimó line; pr 1 gets it plus a storno suffix when
            // storno is 1; pr 0 gets a storno line only when storno is 1. Any other combination
            // prints nothing.
            if (ba.pr == 2)
                nev = "Eszkimóval létrehozott pénztári bizonylat!";
            if (ba.pr == 1)
            {
                nev = "Eszkimóval létrehozott pénztári bizonylat! ";
                if (ba.storno == 1)
                    nev += "  Az eredeti bizonylat sztornózásra került!";
            }
            if (ba.pr == 0)
                if (ba.storno == 1)
                    nev = "Stornózással létrehozott pénztári bizonylat!";

            // Drawn only in the print pass, placed using the header's top and bottom positions.
            if (!string.IsNullOrEmpty(nev))
                if (pr)
                    PDFB.HPLapkozepereszovegRajzol(POSSAVE, POSAKT, nev);

            fejmag = POSSAVE - POSAKT;
        }

        /// <summary>
        /// Prints the item table from r[6], one row per entry of ba.tetelek, then a total row whose
        /// sum is built here from the items. In the print pass each row checks the space left and
        /// breaks the page when needed, repeating the whole header. In the measuring pass rows only
        /// move Position, so tetmag is the unbroken table height.
        /// </summary>
        void Tetprint(penztarfejdisplay ba, int peld, bool pr)
        {
            // Passed as the second argument of TablazatSorRajzol; it is true for the first row and
            // for the first row after each page break.
            bool ujfejlec = true;
            decimal osszeg = 0;
            PDFB.r[6].fontsize = 8;
            PDFB.r[6].fontstyle = 0;
            double POSSAVE = PDFB.Position;
            // Without sorszammegjelenik the table has 6 columns (12+8+42+24+10+4 = 100). With it,
            // a sorszam column is inserted and the name column shrinks to 30, giving 7 columns
            // that also total 100. Amount and unit are the last two columns in both layouts, and
            // the total row relies on that.
            if (!ba.sorszammegjelenik)
            {
                PDFB.r[6].oszlopokszama = 6;
                PDFB.r[6].tablaszelesseg = 100;
                PDFB.r[6].balmargo = 0;
                PDFB.r[6].szelesseg[0] = 12;
                PDFB.r[6].szelesseg[1] = 8;
                PDFB.r[6].szelesseg[2] = 42;
                PDFB.r[6].szelesseg[3] = 24;
                PDFB.r[6].szelesseg[4] = 10;
                PDFB.r[6].szelesseg[5] = 4;
                PDFB.r[6].igazitas[0] = 0;
                PDFB.r[6].igazitas[1] = 0;
                PDFB.r[6].igazitas[2] = 0;
                PDFB.r[6].igazitas[3] = 0;
                PDFB.r[6].igazitas[4] = 2;
                PDFB.r[6].igazitas[5] = 2;
                PDFB.r[6].fejlecadat[0] = Module1.ExpLang(853475);
                PDFB.r[6].fejlecadat[1] = Module1.ExpLang(853509);
                PDFB.r[6].fejlecadat[2] = "Név";
                PDFB.r[6].fejlecadat[3] = "Megjegyzés";
                PDFB.r[6].fejlecadat[4] = "Összege";
                PDFB.r[6].fejlecadat[5] = "";
                PDFB.r[6].cfejfontsstyle[0] = 0;
                PDFB.r[6].cfontsstyle[1] = 0;
                PDFB.r[6].cfontsstyle[2] = 0;
                PDFB.r[6].cfontsstyle[3] = 0;
                PDFB.r[6].cfontsstyle[4] = 0;
                PDFB.r[6].cfontsstyle[5] = 0;
            }
            else
            {
                PDFB.r[6].oszlopokszama = 7;
                PDFB.r[6].tablaszelesseg = 100;
                PDFB.r[6].balmargo = 0;
                PDFB.r[6].szelesseg[0] = 12;
                PDFB.r[6].szelesseg[1] = 12;
                PDFB.r[6].szelesseg[2] = 8;
                PDFB.r[6].szelesseg[3] = 30;
                PDFB.r[6].szelesseg[4] = 24;
                PDFB.r[6].szelesseg[5] = 10;
                PDFB.r[6].szelesseg[6] = 4;
                PDFB.r[6].igazitas[0] = 0;
                PDFB.r[6].igazitas[1] = 0;
                PDFB.r[6].igazitas[2] = 0;
                PDFB.r[6].igazitas[3] = 0;
                PDFB.r[6].igazitas[4] = 0;
                PDFB.r[6].igazitas[5] = 2;
                PDFB.r[6].igazitas[6] = 2;
                PDFB.r[6].fejlecadat[0] = Module1.ExpLang(853475);
                PDFB.r[6].fejlecadat[1] = Module1.ExpLang(853506);
                PDFB.r[6].fejlecadat[2] = Module1.ExpLang(853509);
                PDFB.r[6].fejlecadat[3] = "Név";
                PDFB.r[6].fejlecadat[4] = "Megjegyzés";
                PDFB.r[6].fejlecadat[5] = "Összege";
                PDFB.r[6].fejlecadat[6] = "";
                PDFB.r[6].cfontsstyle[0] = 0;
                PDFB.r[6].cfontsstyle[1] = 0;
                PDFB.r[6].cfontsstyle[2] = 0;
                PDFB.r[6].cfontsstyle[3] = 0;
                PDFB.r[6].cfontsstyle[4] = 0;
                PDFB.r[6].cfontsstyle[5] = 0;
                PDFB.r[6].cfontsstyle[6] = 0;
            }

            foreach (penztarteteldisplay r in ba.tetelek)
            {
                if (!ba.sorszammegjelenik)
                {
                    PDFB.r[6].adat[0] = r.ebszam;
                    PDFB.r[6].adat[1] = r.edatum.ToString("yyyy/MM/dd");
                    // Rows with a partner id show the partner name; others show the item's own
                    // megnevezes.
                    if (r.partnerid != 0)
                        PDFB.r[6].adat[2] = r.pnev;
                    else
                        PDFB.r[6].adat[2] = r.megnevezes;
                    PDFB.r[6].adat[3] = r.mgj;
                    // HUF records show and sum the forint amount, and a null brutto_osszesen_ft
                    // adds 0 to the total. Other currencies use brutto_osszesen and the currency
                    // name.
                    if (ba.devrovnev == "HUF")
                    {
                        PDFB.r[6].adat[4] = string.Format(prgvar.numformategesz, r.brutto_osszesen_ft);
                        PDFB.r[6].adat[5] = "Ft";
                        osszeg += r.brutto_osszesen_ft.GetValueOrDefault();
                    }
                    else
                    {
                        PDFB.r[6].adat[4] = string.Format(prgvar.numformat, r.brutto_osszesen);
                        PDFB.r[6].adat[5] = ba.devrovnev;
                        osszeg += r.brutto_osszesen;
                    }
                }
                else
                {
                    PDFB.r[6].adat[0] = r.ebszam;
                    PDFB.r[6].adat[1] = r.sorszam;
                    PDFB.r[6].adat[2] = r.edatum.ToString("yyyy/MM/dd");
                    if (r.partnerid != 0)
                        PDFB.r[6].adat[3] = r.pnev;
                    else
                        PDFB.r[6].adat[3] = r.megnevezes;
                    PDFB.r[6].adat[4] = r.mgj;
                    if (ba.devrovnev == "HUF")
                    {
                        PDFB.r[6].adat[5] = string.Format(prgvar.numformategesz, r.brutto_osszesen_ft);
                        PDFB.r[6].adat[6] = "Ft";
                        osszeg += r.brutto_osszesen_ft.GetValueOrDefault();
                    }
                    else
                    {
                        PDFB.r[6].adat[5] = string.Format(prgvar.numformat, r.brutto_osszesen);
                        PDFB.r[6].adat[6] = ba.devrovnev;
                        osszeg += r.brutto_osszesen;
                    }
                }
                // Page-break rule: close the table with a rule, start a page at the field POSSAVE,
                // extend vegoldal and osszoldal, and repeat the header with the same copy number.
                // Fejlecprint touches only r[1] and r[2], so the row already loaded into r[6]
                // survives.
                if (pr)
                {
                    double sorheight = PDFB.TablazatSorMaxHeight(6);
                    // For example, with a row height of 9 and Alsomargo of 5: at Position 30,
                    // 30-9-1 = 20 still fits; at 14, 14-9-1 = 4 is below 5, so the page breaks.
                    if (PDFB.Position - sorheight - 1 < PDFB.Alsomargo)
                    {
                        PDFB.Vonalrajzol(0, 100);
                        PDFB.Ujoldal();
                        PDFB.Position = this.POSSAVE;
                        vegoldal++;
                        osszoldal++;
                        Fejlecprint(ba, peld, true);
                        ujfejlec = true;
                    }
                    PDFB.TablazatSorRajzol(6, ujfejlec);
                }
                // In the measuring pass the row only moves Position down by its height, without
                // drawing or breaking pages.
                if (!pr)
                    PDFB.Position = PDFB.Position - PDFB.TablazatSorMaxHeight(6);
                ujfejlec = false;
            }
            if (pr) PDFB.Vonalrajzol(0, 100);
            // Total row: the label goes in the column before the amount, styled 2, and the sum
            // goes in the amount column. The unit cell keeps whatever r[6] last held, which is
            // normally the last item's unit.
            if (!ba.sorszammegjelenik)
            {
                PDFB.r[6].adat[0] = "";
                PDFB.r[6].adat[1] = "";
                PDFB.r[6].adat[2] = "";
                PDFB.r[6].adat[3] = "Összesen";
                PDFB.r[6].cfontsstyle[3] = 2;
                PDFB.r[6].cfontsstyle[4] = 2;
                if (ba.devrovnev == "HUF")
                    PDFB.r[6].adat[4] = string.Format(prgvar.numformategesz, osszeg);
                else
                    PDFB.r[6].adat[4] = string.Format(prgvar.numformat, osszeg);
            }
            else
            {
                PDFB.r[6].adat[0] = "";
                PDFB.r[6].adat[1] = "";
                PDFB.r[6].adat[2] = "";
                PDFB.r[6].adat[3] = "";
                PDFB.r[6].adat[4] = "Összesen";
                PDFB.r[6].cfontsstyle[4] = 2;
                PDFB.r[6].cfontsstyle[5] = 2;
                if (ba.devrovnev == "HUF")
                    PDFB.r[6].adat[5] = string.Format(prgvar.numformategesz, osszeg);
                else
                    PDFB.r[6].adat[5] = string.Format(prgvar.numformat, osszeg);
            }

            // The same space check as for item rows, so the total row can also start a new page
            // with a repeated header.
            if (pr)
            {
                double sorheight = PDFB.TablazatSorMaxHeight(6);
                if (PDFB.Position - sorheight - 1 < PDFB.Alsomargo)
                {
                    PDFB.Vonalrajzol(0, 100);
                    PDFB.Ujoldal();
                    PDFB.Position = this.POSSAVE;
                    vegoldal++;
                    osszoldal++;
                    Fejlecprint(ba, peld, true);
                    ujfejlec = true;
                }
                PDFB.TablazatSorRajzol(6, ujfejlec);
            }
            if (!pr)
                PDFB.Position = PDFB.Position - PDFB.TablazatSorMaxHeight(6);
            // One unit of space after the table is counted in tetmag.
            PDFB.Soremeles(1);
            double POSAKT = PDFB.Position;

            tetmag = POSSAVE - POSAKT;

        }
        /// <summary>
        /// Prints the footer box: a row of field labels, space for handwriting, and a second row
        /// with fill-in hints and the signature label. Horizontal rules separate these, and
        /// vertical rules are drawn from the saved rule positions. labmag includes the trailing gap
        /// of 20.
        /// </summary>
        void Labprint(penztarfejdisplay ba, int peld, bool pr)
        {
            double POSSAVE = PDFB.Position;
            if (pr)
                PDFB.Vonalrajzol(0, 100);
            // hplineposition is read after each horizontal rule, giving the box's top (H1), middle
            // (H2) and bottom (H3) for the vertical rules; they are only used in the print pass.
            double H1 = PDFB.hplineposition;
            PDFB.r[5].fontsize = 8;
            PDFB.r[5].fontstyle = 0;
            PDFB.r[5].oszlopokszama = 6;
            PDFB.r[5].tablaszelesseg = 100;
            PDFB.r[5].balmargo = 0;
            // Six label columns, 2+20+20+20+13+25 = 100; the first cell, 2 wide, is an empty left
            // pad.
            PDFB.r[5].szelesseg[0] = 2;
            PDFB.r[5].szelesseg[1] = 20;
            PDFB.r[5].szelesseg[2] = 20;
            PDFB.r[5].szelesseg[3] = 20;
            PDFB.r[5].szelesseg[4] = 13;
            PDFB.r[5].szelesseg[5] = 25;
            PDFB.r[5].igazitas[0] = 0;
            PDFB.r[5].igazitas[1] = 0;
            PDFB.r[5].igazitas[2] = 0;
            PDFB.r[5].igazitas[3] = 0;
            PDFB.r[5].igazitas[4] = 0;
            PDFB.r[5].igazitas[5] = 2;
            PDFB.r[5].adat[0] = "";
            PDFB.r[5].adat[1] = "Összesítés";
            PDFB.r[5].adat[2] = "Folyószámlára történő bevitel";
            PDFB.r[5].adat[3] = "Beviteli dátum";
            PDFB.r[5].adat[4] = "Bevitelt végezte";
            PDFB.r[5].adat[5] = "Könyvelési tétel";
            if (pr)
                PDFB.TablazatSorRajzol(5, false);
            if (!pr)
                PDFB.Soremeles(PDFB.TablazatSorMaxHeight(5));
            // 5 units are left blank under the labels for handwritten entries.
            PDFB.Soremeles(5);
            if (pr)
                PDFB.Vonalrajzol(0, 100);
            double H2 = PDFB.hplineposition;
            // The second row has four columns, 2/20/20/58, so its last cell spans the area the
            // first row split into three. adat[0] is still empty from the first row.
            PDFB.r[5].oszlopokszama = 4;
            PDFB.r[5].szelesseg[0] = 2;
            PDFB.r[5].szelesseg[1] = 20;
            PDFB.r[5].szelesseg[2] = 20;
            PDFB.r[5].szelesseg[3] = 58;
            PDFB.r[5].adat[1] = "igen(I), nem (N)";
            PDFB.r[5].adat[2] = "Kelt: (év, hó, nap)";
            if (ba.kiorbe == 0)
                PDFB.r[5].adat[3] = "Aláírás az átvételről";
            else
                PDFB.r[5].adat[3] = "Aláírás a befizetésről";
            if (pr)
                PDFB.TablazatSorRajzol(5, false);
            if (!pr)
                PDFB.Soremeles(PDFB.TablazatSorMaxHeight(5));
            PDFB.Soremeles(5);
            if (pr)
                PDFB.Vonalrajzol(0, 100);
            double H3 = PDFB.hplineposition;
            // The outer edges and the first two column boundaries run the full box height, H1 to
            // H3. The two boundaries placed with the extra 20 and 30 run only from H1 to H2, since
            // the second row's wide cell has no dividers there.
            if (pr)
                PDFB.FuggVonalrajzolPozicioba(H1, H3, PDFB.Lapbalszel);
            // Each boundary's x is the left margin plus Lapjobbszel scaled by the summed column
            // widths over 100; the later boundaries subtract fixed offsets of 5 or 10.
            double k = PDFB.Balmargo + PDFB.Lapjobbszel * (PDFB.r[5].szelesseg[1] / 100);
            if (pr)
                PDFB.FuggVonalrajzolPozicioba(H1, H3, k);
            k = PDFB.Balmargo + PDFB.Lapjobbszel * ((PDFB.r[5].szelesseg[1] + PDFB.r[5].szelesseg[2]) / 100) - 5;
            if (pr)
                PDFB.FuggVonalrajzolPozicioba(H1, H3, k);
            k = PDFB.Balmargo + PDFB.Lapjobbszel * ((PDFB.r[5].szelesseg[1] + PDFB.r[5].szelesseg[2] + 20) / 100) - 10;
            if (pr)
                PDFB.FuggVonalrajzolPozicioba(H1, H2, k);
            k = PDFB.Balmargo + PDFB.Lapjobbszel * ((PDFB.r[5].szelesseg[1] + PDFB.r[5].szelesseg[2] + 20 + 10) / 100) - 10;
            if (pr)
                PDFB.FuggVonalrajzolPozicioba(H1, H2, k);
            if (pr)
                PDFB.FuggVonalrajzolPozicioba(H1, H3, PDFB.Lapjobbszel);
            // A 20-unit gap after the box is counted in labmag, so the fit test for the next copy
            // includes it.
            PDFB.Soremeles(20);

            double POSAKT = PDFB.Position;
            labmag = POSSAVE - POSAKT;
        }
    }
}
