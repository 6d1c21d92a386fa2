/*
 * Lists the rows of penztarfej joined to their partner for one hppenztarid, one direction, an
 * inclusive date range and an optional user, and writes them as a PDF report or a CSV file
 * depending on Listaparams.output. The method first sets up column headers on the chosen output
 * and then runs the query once into a collection. It fills the rows inside a progress dialog whose
 * worker can be cancelled, and afterwards finalizes and saves the PDF or CSV. It returns false on
 * cancellation or on any exception.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        public bool Teteleslista(ref Listaparams parx)
        {
            try
            {
                bool retvalb = true;
                // Set only by the worker lambda when the user cancels, so a cancelled run makes
                // the method return false even though the output is still saved.
                bool l_breakb = false;

                var Listaparams = parx;
                var _wkdc = new kontir_elsoEntities(ConnString);
                int aktuid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                var maxdate = GetIdoszakParam(Listaparams.idoszak_azonosito);

                var PDFReport = new dotnetcommon.TPDFReport(strproc.PdfDllPath(), false);
                var csv = new penztardotnet.csvcreate();
                // One-based CSV column counter, post-incremented by each Cellamodi call so columns
                // follow the call order.
                short oszi = 1;

                if (Listaparams.output == Printout.PDF)
                {
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, Listaparams, maxdate);

                    Listaparams.pdffilename = PDFReport.fname;

                    int fejm = 0;
                    // Font size of layout 1 is 8 when pdfoldaltip is 0 and 9 for any other value.
                    if (Listaparams.pdfoldaltip == 0)
                        fejm = 8;
                    else
                        fejm = 9;

                    // Layout 1 is the one the row loop fills (ppfej is 1). Its widths are
                    // 15+15+35+5+15 = 85 of a table width of 100, and the amount column gets
                    // alignment 2.
                    PDFReport.r[1].fejfontstyle = 2;
                    PDFReport.r[1].fontsize = fejm;
                    PDFReport.r[1].fontstyle = 0;
                    PDFReport.r[1].oszlopokszama = 5;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].tablaszelesseg = 100;
                    PDFReport.r[1].fejlecadat[0] = "Kiad. szám";
                    PDFReport.r[1].szelesseg[0] = 15;
                    PDFReport.r[1].fejlecadat[1] = "B.kelte";
                    PDFReport.r[1].szelesseg[1] = 15;
                    PDFReport.r[1].fejlecadat[2] = "Partner";
                    PDFReport.r[1].szelesseg[2] = 35;
                    PDFReport.r[1].fejlecadat[3] = "Tipus";
                    PDFReport.r[1].szelesseg[3] = 5;
                    PDFReport.r[1].fejlecadat[4] = "Összeg";
                    PDFReport.r[1].szelesseg[4] = 15;
                    PDFReport.r[1].igazitas[4] = 2;

                    // Layout 2's Partner width is chosen so the set columns add up to 100. With no
                    // Sor and no Devizanem it is 15+15+43+15+12; with Sor only, 15+15+10+33+15+12;
                    // with Devizanem only, 15+15+33+15+12+10; with both, 15+15+10+23+15+12+10.
                    PDFReport.r[2].fejfontstyle = 2;
                    PDFReport.r[2].fontsize = 8;
                    PDFReport.r[2].fontstyle = 0;
                    PDFReport.r[2].oszlopokszama = 7;
                    PDFReport.r[2].balmargo = 0;
                    PDFReport.r[2].tablaszelesseg = 100;
                    PDFReport.r[2].fejlecadat[0] = "Lista azon.";
                    PDFReport.r[2].szelesseg[0] = 15;
                    PDFReport.r[2].fejlecadat[1] = "B.kelte";
                    PDFReport.r[2].szelesseg[1] = 15;
                    PDFReport.r[2].fejlecadat[2] = "Sor";
                    if (Listaparams.sorszamis)
                        PDFReport.r[2].szelesseg[2] = 10;
                    PDFReport.r[2].fejlecadat[3] = "Partner";
                    PDFReport.r[2].szelesseg[3] = 43;
                    // The extra currency column appears only for income lists whose devrovnev is
                    // not "BASE"; the same test is repeated below and in the CSV header.
                    if ((Listaparams.devrovnev != "BASE") && Listaparams.bevetel)
                    {
                        if (Listaparams.sorszamis)
                            PDFReport.r[2].szelesseg[3] = 23;
                        else
                            PDFReport.r[2].szelesseg[3] = 33;
                    }
                    else
                    {
                        if (Listaparams.sorszamis)
                            PDFReport.r[2].szelesseg[3] = 33;
                    }
                    PDFReport.r[2].fejlecadat[4] = "Tipus";
                    PDFReport.r[2].szelesseg[4] = 15;
                    PDFReport.r[2].fejlecadat[5] = "Összeg";
                    PDFReport.r[2].szelesseg[5] = 12;
                    PDFReport.r[2].igazitas[5] = 2;
                    if ((Listaparams.devrovnev != "BASE") && Listaparams.bevetel)
                    {
                        PDFReport.r[2].fejlecadat[6] = "Devizanem";
                        PDFReport.r[2].szelesseg[6] = 10;
                        PDFReport.r[2].igazitas[6] = 2;
                    }
                }
                else
                {
                    // Listakod is set before the filename is read back into pdffilename, so the
                    // name reflects the list code.
                    csv.Listakod = Listaparams.listakod;

                    Listaparams.pdffilename = csv.filename;
                    csv.Cellamodi(oszi++, "Kiad. szám", csvCellState.texString);
                    csv.Cellamodi(oszi++, "B.kelte", csvCellState.texString);
                    csv.Cellamodi(oszi++, "Partner", csvCellState.texString);
                    csv.Cellamodi(oszi++, "Tipus", csvCellState.texString);
                    csv.Cellamodi(oszi++, "Összeg", csvCellState.texString);
                    csv.Cellamodi(oszi++, "Lista azon.", csvCellState.texString);
                    csv.Cellamodi(oszi++, "Telj.kelte", csvCellState.texString);
                    if (Listaparams.sorszamis)
                        csv.Cellamodi(oszi++, "Sor", csvCellState.texString);
                    csv.Cellamodi(oszi++, "Partner", csvCellState.texString);
                    csv.Cellamodi(oszi++, "Tipus", csvCellState.texString);
                    csv.Cellamodi(oszi++, "Összeg", csvCellState.texString);
                    if ((Listaparams.devrovnev != "BASE") && Listaparams.bevetel)
                        csv.Cellamodi(oszi++, "Devizanem", csvCellState.texString);

                    // The header row carries both column sets (eleven to thirteen columns), but
                    // data rows below fill only the first five.
                    csv.Write(true);
                }

                bool b1 = true;

                // The cross join filtered on equal partnerid acts as an inner join. kiorbe must be
                // 1 for income and 0 otherwise. A kruserid of 0 selects every row with a nonzero
                // user, and results are ordered by date, then time. brutto takes osszeg for HUF
                // rows and osszegdeviza (0 if null) otherwise, and nev1 and nev2 are joined with
                // no separator.
                var items = (from c in _wkdc.penztarfej
                             from p in _wkdc.partner
                             select new { penztarfej = c, partner = p })
                             .Where(pent =>
                                 (pent.penztarfej.hppenztarid == Listaparams.hppenztarid) &&
                                 (pent.penztarfej.kiorbe == (Listaparams.bevetel ? (short)1 : (short)0)) &&
                                 pent.penztarfej.bdatum >= Listaparams.datumtol &&
                                 pent.penztarfej.bdatum <= Listaparams.datumig &&
                                 pent.penztarfej.partnerid == pent.partner.partnerid &&
                                 (Listaparams.kruserid == 0 ? pent.penztarfej.kruserid != 0 : pent.penztarfej.kruserid == Listaparams.kruserid))
                             .OrderBy(so => so.penztarfej.bdatum)
                             .ThenBy(so => so.penztarfej.bido)
                             .Select(sor => new Teteleslistaadat
                             {
                                 bdatum = sor.penztarfej.bdatum,
                                 bido = sor.penztarfej.bido,
                                 storno = sor.penztarfej.storno,
                                 partnerid = sor.penztarfej.partnerid,
                                 kiorbe = sor.penztarfej.kiorbe,
                                 biztipus = sor.penztarfej.biztipus ?? 0,
                                 brutto = (sor.penztarfej.devrovnev == "HUF") ? sor.penztarfej.osszeg : (sor.penztarfej.osszegdeviza ?? 0),
                                 partnernev = (sor.partner.nev2 != null) ? (sor.partner.nev1 + sor.partner.nev2) : sor.partner.nev1,
                                 bszamstr = sor.penztarfej.bszamstr,
                                 pbizszam = sor.penztarfej.pbizszam,
                                 penztarfejid = sor.penztarfej.penztarfejid
                             }
                            );
                // Materializing here runs the query once, so jx and the indexed access in the loop
                // see a fixed snapshot.
                var observable = new ObservableCollection<Teteleslistaadat>(items);
                int jx = observable.Count();

                // The lambda runs under the dialog's background worker and shares b1, l_breakb,
                // PDFReport and csv with the code after the dialog returns.
                ProgressDialog.ProgressDialogResult result = ProgressDialog.ProgressDialog.Execute(null, "Pénztárbizonylatok listája", ((l_bworker, l_e) =>
                {
                    int tiptinf;
                    var ppfej = 1;
                    string cim = TordelesDataprovider.GetListanev(kellnevtip.eKELL_LISTANEV_PENZTARLISTA).listanev.Trim();
                    l_bworker.ReportProgress(0, "");
                    int ik;
                    for (int i = 0; i < jx; i++)
                    {
                        // Cancellation stops at the next row. Rows already drawn or written stay,
                        // and the file is still finalized and saved below.
                        if (l_bworker.CancellationPending)
                        {
                            b1 = false;
                            l_e.Cancel = true;
                            l_breakb = true;
                            break;
                        }

                        if (Listaparams.output == Printout.PDF)
                        {
                            // Every cell of layout 1 is blanked first so no value from the
                            // previous row is carried into a column this row leaves unset.
                            ik = PDFReport.r[ppfej].szelesseg.Length;

                            for (int xj = 0; xj < ik; xj++)
                                PDFReport.r[ppfej].adat[xj] = "";

                            var item = observable[i];
                            // Number format 3 is used for income rows and format 2 otherwise,
                            // passed to SzamformatumFor.
                            if (Listaparams.bevetel)
                                tiptinf = 3;
                            else
                                tiptinf = 2;
                            PDFReport.r[ppfej].adat[0] = item.bszamstr;
                            PDFReport.r[ppfej].adat[1] = item.bdatum.ToShortDateString();
                            PDFReport.r[ppfej].adat[2] = item.partnernev;
                            PDFReport.r[ppfej].adat[3] = strok.strzarojel(item.biztipus.ToString(), 2);
                            PDFReport.r[ppfej].adat[4] = strok.strzarojel(string.Format(strok.SzamformatumFor(tiptinf), item.brutto), strok.findszamcoltav(item.brutto));
                            // When devizanemcella returns false for the trimmed amount, the amount
                            // is padded a second time with the width from findszamcoltav.
                            if (!PDFReport.devizanemcella(PDFReport.r[ppfej].adat[4].Trim(), 2))
                                PDFReport.r[ppfej].adat[4] = strok.strzarojel(PDFReport.r[ppfej].adat[4], strok.findszamcoltav(item.brutto));
                            // b1 is true only for the first row drawn, then cleared for all later
                            // rows.
                            PDFReport.TablazatSorRajzol(ppfej, b1);
                            b1 = false;
                        }
                        else
                        {
                            // The column counter restarts at 1 for each data row.
                            oszi = 1;
                            // The CSV uses pbizszam in the first column, while the PDF uses
                            // bszamstr.
                            csv.Cellamodi(oszi++, observable[i].pbizszam, csvCellState.texString);
                            csv.Cellamodi(oszi++, observable[i].bdatum.ToShortDateString(), csvCellState.texString);
                            csv.Cellamodi(oszi++, observable[i].partnernev, csvCellState.texString);
                            csv.Cellamodi(oszi++, strok.strzarojel(observable[i].biztipus.ToString(), 2), csvCellState.texString);
                            var item = observable[i];
                            // The amount has two decimals and no group separators, so 1234.5
                            // becomes "1234.50" and 0.5 becomes "0.50".
                            csv.Cellamodi(oszi++, string.Format("{0:########0.00}", item.brutto), csvCellState.texDouble);
                            csv.Write();
                        }
                        int j;
                        // Progress is shown through PDFReport for both output types, as i+1 of jx,
                        // for example 3 of 10 after the third row.
                        PDFReport.processmegjelenit(i + 1, jx, cim, out j);

                    }
                }), new ProgressDialog.ProgressDialogSettings(true, true, false));

                // The PDF is closed by drawing a line across the full 0–100 width and calling
                // Veglegesit. kellsave is set before pdfSave receives a one-byte buffer by ref.
                if (Listaparams.output == Printout.PDF)
                {
                    PDFReport.Vonalrajzol(0, 100);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;

                    byte[] buffer = new byte[1];
                    PDFReport.pdfSave(ref buffer);
                }
                else
                {
                    csv.Save();
                }
                
                // The result is true only when no cancellation happened; retvalb is never changed
                // from true.
                return retvalb && !l_breakb;
            }
            catch
            {
                // Any exception anywhere, including during query, drawing or saving, is swallowed
                // and reported only as false.
                return false;
            }
        }
    }
}
