/*
 * Builds a per-currency account balance list as a PDF or CSV file, reads and writes the profile
 * string kept on krceg rows, finds other documents with the same partner and number, and inserts
 * or updates a bizonylat row. Akkpblista sets up the column headers for the chosen output and runs
 * the SQL built by AkkpbListasqlosszeallit. Inside a progress dialog it then walks the currency
 * table, filters and sorts the rows for each currency, and writes them to the output. The
 * parameterless methods use the shared wkdc context; the others take a context or create their own
 * from ConnString. BizonylatUjModi must save twice for a new document, because its unique id is
 * made from the generated key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using penztardotnet.ProgressDialog;
using System.Windows;
using System.Data.Entity;
using dotnetcommon;
using static penztardotnet.ProgressDialog.ProgressDialog;
namespace penztardotnet
{
    #region penztardata
    public partial class penztardataprovider
    {
        #region account balance list
        /// <summary>
        /// Returns true only if no exception is thrown and the user does not cancel; output format,
        /// list type, ordering and period all come from the parameter object.
        /// </summary>
        public bool Akkpblista(ref Listaparams parx)
        {
            bool result = true;
            // Set inside the background lambda when the user cancels, and read at the end to turn
            // the return value false.
            bool bbreak = false;
            try
            {
                var par=parx;
                // A separate context is used for the header filler, the raw SQL query and the
                // currency table.
                kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString);
                int azonosito = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                // The period text is passed to the header filler for the first page and again for
                // each currency block.
                string idoszak_tol_ig = GetIdoszakParam((int)par.idoszak_azonosito); 
                TPDFReport  PDFReport; 
                // The report object is created for CSV output too, because the per-currency loop
                // sets a field on its first row whatever the output is.
                PDFReport = new TPDFReport(strproc.PdfDllPath(), false);
                if (par.output == Printout.PDF)
                {
                    // The header filler runs before the file name is read, so pdffilename takes
                    // the name the report holds after that call.
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, idoszak_tol_ig);

                    par.pdffilename = PDFReport.fname;

                    int fontsize = 0;
                    // pdfoldaltip 0 gives a font size of 8; any other value gives 9.
                    if (par.pdfoldaltip == 0)
                    {
                        fontsize = 8;
                    }
                    else
                    {
                        fontsize = 9;
                    }
                    // Row 1 serves as the template row: its font, column count, headings and
                    // widths drive the table, and every data row is later written into this same
                    // row.
                    PDFReport.r[1].fontsize = fontsize;
                    PDFReport.r[1].fontstyle = 0;
                    PDFReport.r[1].balmargo = 0;

                    // Each column set's widths add up to the table width of 100: 15+5+15+15+20+30
                    // for types 0 and 1, 15+15+15+5+15+35 for types 2 and 3, and 15+15+15+20+35
                    // for type 4. Any other type leaves the columns unset.
                    switch (par.tipus)
                    {
                        case 0:
                        case 1:
                            PDFReport.r[1].oszlopokszama = 6;
                            PDFReport.r[1].fejlecadat[0] = "Azonosító";
                            PDFReport.r[1].szelesseg[0] = 15;
                            PDFReport.r[1].fejlecadat[1] = "Sorsz.";
                            PDFReport.r[1].szelesseg[1] = 5;
                            PDFReport.r[1].fejlecadat[2] = "Név";
                            PDFReport.r[1].szelesseg[2] = 15;
                            PDFReport.r[1].fejlecadat[3] = "Település";
                            PDFReport.r[1].szelesseg[3] = 15;
                            PDFReport.r[1].fejlecadat[4] = "Kezdő.egyenleg.";
                            PDFReport.r[1].szelesseg[4] = 20;
                            PDFReport.r[1].fejlecadat[5] = "Záró egyenleg";
                            PDFReport.r[1].szelesseg[5] = 30;
                            break;
                        case 2:
                        case 3:
                            PDFReport.r[1].oszlopokszama = 6;
                            PDFReport.r[1].fejlecadat[0] = "Azonosító";
                            PDFReport.r[1].szelesseg[0] = 15;
                            PDFReport.r[1].fejlecadat[1] = "BelKölt.";
                            PDFReport.r[1].szelesseg[1] = 15;
                            PDFReport.r[1].fejlecadat[2] = "KülKölt";
                            PDFReport.r[1].szelesseg[2] = 15;
                            PDFReport.r[1].fejlecadat[3] = "Pénznem";
                            PDFReport.r[1].szelesseg[3] = 5;
                            PDFReport.r[1].fejlecadat[4] = "Település";
                            PDFReport.r[1].szelesseg[4] = 15;
                            PDFReport.r[1].fejlecadat[5] = "Kezdő.egyenleg.";
                            PDFReport.r[1].szelesseg[5] = 35;
                            break;
                        case 4:
                            PDFReport.r[1].oszlopokszama = 5;
                            PDFReport.r[1].fejlecadat[0] = "Azonosító";
                            PDFReport.r[1].szelesseg[0] = 15;
                            PDFReport.r[1].fejlecadat[1] = "BelKölt.";
                            PDFReport.r[1].szelesseg[1] = 15;
                            PDFReport.r[1].fejlecadat[2] = "KülKölt";
                            PDFReport.r[1].szelesseg[2] = 15;
                            PDFReport.r[1].fejlecadat[3] = "Kezdő.egyenleg.";
                            PDFReport.r[1].szelesseg[3] = 20;
                            PDFReport.r[1].fejlecadat[4] = "Záró egyenleg";
                            PDFReport.r[1].szelesseg[4] = 35;
                            break;
                    }
                    PDFReport.r[1].tablaszelesseg = 100;
                }
                // The CSV writer is created even for PDF output; it only receives cells and is
                // saved when the output is CSV.
                var csv = new csvcreate();
                csv.Listakod = par.listakod;
                if (par.output == Printout.CSV)
                {
                    // For CSV output, pdffilename carries the CSV file name back to the caller.
                    par.pdffilename = csv.filename;

                    // k is the one-based column index, raised after each heading; the headings
                    // match the PDF column sets above, type for type.
                    short k = 1;
                    switch (par.tipus)
                    {
                        case 0:
                        case 1:
                            csv.Cellamodi(k++, "Azonosító", csvCellState.texString);
                            csv.Cellamodi(k++, "Sorsz.", csvCellState.texString);
                            csv.Cellamodi(k++, "Név", csvCellState.texString);
                            csv.Cellamodi(k++, "Település", csvCellState.texString);
                            csv.Cellamodi(k++, "Kezdő.egyenleg.", csvCellState.texString);
                            csv.Cellamodi(k++, "Záró egyenleg", csvCellState.texString);
                            break;
                        case 2:
                        case 3:
                            csv.Cellamodi(k++, "Azonosító", csvCellState.texString);
                            csv.Cellamodi(k++, "BelKölt.", csvCellState.texString);
                            csv.Cellamodi(k++, "KülKölt", csvCellState.texString);
                            csv.Cellamodi(k++, "Pénznem", csvCellState.texString);
                            csv.Cellamodi(k++, "Település", csvCellState.texString);
                            csv.Cellamodi(k++, "Kezdő.egyenleg.", csvCellState.texString);
                            break;
                        case 4:
                            csv.Cellamodi(k++, "Azonosító", csvCellState.texString);
                            csv.Cellamodi(k++, "BelKölt.", csvCellState.texString);
                            csv.Cellamodi(k++, "KülKölt", csvCellState.texString);
                            csv.Cellamodi(k++, "Kezdő.egyenleg.", csvCellState.texString);
                            csv.Cellamodi(k++, "Záró egyenleg", csvCellState.texString);
                            break;
                    }
                    // Write(true) follows the heading cells, while each data row is closed with
                    // Write(false).
                    csv.Write(true);
                }

                // The SQL text gets its ordering and filtering from par, and it is run with two
                // positional parameters: the list type and the period id.
                string sqlcommand = AkkpbListasqlosszeallit(par);

                bool fejlec = true;

                // Wrapping the query in an ObservableCollection loads every row before the
                // progress dialog starts.
                var observable = new ObservableCollection<akkpb>(_wkdc.Database.SqlQuery<akkpb>(sqlcommand, par.tipus, par.idoszak_azonosito));

                // The total row count is the denominator of the progress text. j reaches it only
                // if every row's pid matches an entry in the currency table.
                var jx=observable.Count();

                var result1 = ProgressDialog.ProgressDialog.Execute(
                    Application.Current.MainWindow,
                    "Számlaegyenlegek Pénztárak/Költséghelyenként",
                    (bw, we) =>
                    {
                        int j = 0;

                        var curr = observable?.GroupBy(x => x.pid).Select(y => y.Key).ToList();
                        int jxx = curr.Count;
                        // The currency table, not the query result, drives the outer loop, so a
                        // row whose pid matches no currency entry is never written.
                        var currencies = _wkdc.devizanem.Select(x => x.devizanem1).ToList();

                        foreach (var cur in currencies)
                        {
                            string currx = cur;
                            // Blank currency entries are skipped, so a row with an empty pid is
                            // never listed.
                            if (string.IsNullOrWhiteSpace(cur)) continue;
                            // The match ignores case, so a row with pid "huf" falls under the
                            // currency entry "HUF".
                            var result2 = observable.Where(x => string.Equals(x.pid, currx, StringComparison.OrdinalIgnoreCase)).ToList();
                            PDFReport.r[1].newlap = 1;
                            // The slash replacement affects only the progress label; the filter
                            // above has already used the original code.
                            currx = currx.Replace("/", "_");
                            setLabelContents("Feldolgozás alatt... " +
                                currx + " pénznem");
                            //csv kiiratás
                            var res3 = from x in result2 select x;

                            // The sort key is one concatenated string ordered naturally, not a
                            // multi-level sort. For types 0 and 1 with listpen_ossz 0 or 1, rows
                            // are sorted only for PDF, and CSV keeps the SQL order. For rendnev 2,
                            // types 0/1 with listpen_ossz 0 sort by transdate, because only the
                            // value 1 selects partner names there, while listpen_ossz 2 sorts by
                            // partner name because only 0 selects invoice numbers.
                            switch (par.tipus)
                            {
                                case 0:
                                case 1:
                                    switch (par.listpen_ossz)
                                    {
                                        case 0:
                                            if (par.output == Printout.PDF)
                                            {
                                                if(par.rendnev == 1) res3 = result2.OrderByNatural((x) => x.azonosito + x.partnev + x.invnumber);
                                                else
                                                res3=result2.OrderByNatural((x) => x.azonosito + x.transdate + x.invnumber);
                                            }
                                            break;
                                        case 1:
                                            if (par.output == Printout.PDF)
                                                res3 = result2.OrderByNatural((x) => x.azonosito);
                                            break;
                                        case 2:
                                            if (par.rendnev == 0)
                                                res3 = result2.OrderByNatural((x) => x.azonosito + x.invnumber);
                                            else
                                                res3 = result2.OrderByNatural((x) => x.azonosito + x.partnev);
                                            break;
                                    }
                                    break;
                                case 2:
                                case 3:
                                case 4:
                                    switch (par.listpen_ossz)
                                    {
                                        case 0:
                                            if (par.rendnev == 0)
                                            {
                                                res3 = result2.OrderByNatural((x) => x.azonosito + x.invnumber);
                                            }
                                            else
                                            {
                                                res3 = result2.OrderByNatural((x) => x.azonosito + x.partnev + x.invnumber);
                                            }
                                            break;
                                        case 1:
                                            res3 = result2.OrderByNatural((x) => x.azonosito);
                                            break;
                                        case 2:
                                            if (par.rendnev == 0)
                                                res3 = result2.OrderByNatural((x) => x.azonosito + x.invnumber);
                                            else
                                                res3 = result2.OrderByNatural((x) => x.azonosito + x.partnev);
                                            break;
                                    }
                                    break;
                            }
                            // CSV cells are appended in the same column order as the headings, and
                            // each row is closed with Write(false). This loop does not check for
                            // cancellation.
                            if (par.output == Printout.CSV)
                            {
                                foreach (var item in res3)
                                {
                                    csv.Celladdstr(0, item.azonosito);
                                    switch (par.tipus)
                                    {
                                        case 0:
                                        case 1:
                                            csv.Celladdstr(0, item.invnumber);
                                            csv.Celladdstr(0, item.partnev);
                                            csv.Celladdstr(0, item.helyseg);
                                            csv.Celladdstr(0, item.kezdeti);
                                            csv.Celladdstr(0, item.montotossz);
                                            break;
                                        case 2:
                                        case 3:
                                            csv.Celladdstr(0, item.montantossz2);
                                            csv.Celladdstr(0, item.montantossz3);
                                            csv.Celladdstr(0, item.devizanem);
                                            csv.Celladdstr(0, item.invnumber);
                                            csv.Celladdstr(0, item.kezdeti);
                                            break;
                                        case 4:
                                            csv.Celladdstr(0, item.montantossz2);
                                            csv.Celladdstr(0, item.montantossz3);
                                            csv.Celladdstr(0, item.kezdeti);
                                            csv.Celladdstr(0, item.montotossz);
                                            break;
                                    }
                                    csv.Write(false);
                                }
                            }
                            if (par.output == Printout.PDF)
                            {
                                // For PDF output the headers are filled again at the start of each
                                // currency block.
                                pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, idoszak_tol_ig);
                            }
                            // ii is never raised, so every row's cells go into row 1, the same row
                            // that holds the column layout.
                            int ii = 1;
                            // PDF cells are filled from res3, in the order chosen above.
                            foreach (var item in res3)
                            {
                                // A cancel stops the list here and makes the method return false.
                                if (bw.CancellationPending)
                                {
                                    // Returning leaves the whole lambda, so the remaining
                                    // currencies are skipped. The save steps after the dialog
                                    // still run on whatever has been written so far.
                                    we.Cancel = true;
                                    bbreak = true;
                                    return;
                                }
                                if (par.output == Printout.PDF)
                                {
                                    switch (par.tipus)
                                    {
                                        case 0:
                                        case 1:
                                            PDFReport.r[ii].adat[0] = item.azonosito.Trim();
                                            PDFReport.r[ii].adat[1] = item.invnumber;
                                            PDFReport.r[ii].adat[2] = item.partnev;
                                            PDFReport.r[ii].adat[3] = item.helyseg.Trim();
                                            // The "#,##0" format rounds to whole units and groups
                                            // thousands with the current culture's separator. For
                                            // example, 1234567.6 with devizanem "HUF" becomes
                                            // "1,234,568 HUF" under a culture that uses commas.
                                            PDFReport.r[ii].adat[4] = Convert.ToDecimal(item.kezdeti).ToString("#,##0") + " " + item.devizanem;
                                            PDFReport.r[ii].adat[5] = Convert.ToDecimal(item.montotossz).ToString("#,##0") + " " + item.devizanem;
                                            // Alignment is set on row 1, which is also the row
                                            // being filled, so it holds for every drawn row.
                                            PDFReport.r[1].obj_align[5] = AlignType.JobbraCelba;
                                            break;
                                        case 2:
                                        case 3:
                                            PDFReport.r[ii].adat[0] = item.azonosito.Trim();
                                            PDFReport.r[ii].adat[1] = Convert.ToDecimal(item.montantossz2).ToString("#,##0");
                                            PDFReport.r[ii].adat[2] = Convert.ToDecimal(item.montantossz3).ToString("#,##0");
                                            PDFReport.r[ii].adat[3] = item.devizanem;
                                            PDFReport.r[ii].adat[4] = item.invnumber;
                                            PDFReport.r[ii].adat[5] = Convert.ToDecimal(item.kezdeti).ToString("#,##0") + " " + item.devizanem;
                                            PDFReport.r[1].obj_align[1] = AlignType.JobbraCelba;
                                            PDFReport.r[1].obj_align[2] = AlignType.JobbraCelba;
                                            PDFReport.r[1].obj_align[5] = AlignType.JobbraCelba;
                                            break;
                                        case 4:
                                            PDFReport.r[ii].adat[0] = item.azonosito.Trim();
                                            PDFReport.r[ii].adat[1] = Convert.ToDecimal(item.montantossz2).ToString("#,##0");
                                            PDFReport.r[ii].adat[2] = Convert.ToDecimal(item.montantossz3).ToString("#,##0");
                                            PDFReport.r[ii].adat[3] = Convert.ToDecimal(item.kezdeti).ToString("#,##0") + " " + item.devizanem;
                                            PDFReport.r[ii].adat[4] = Convert.ToDecimal(item.montotossz).ToString("#,##0") + " " + item.devizanem;
                                            PDFReport.r[1].obj_align[1] = AlignType.JobbraCelba;
                                            PDFReport.r[1].obj_align[2] = AlignType.JobbraCelba;
                                            PDFReport.r[1].obj_align[4] = AlignType.JobbraCelba;
                                            PDFReport.r[1].obj_align[5] = AlignType.JobbraCelba;
                                            break;
                                    }
                                    // The row is drawn from the template as soon as it is filled,
                                    // before the next row overwrites its cells.
                                    PDFReport.TablazatSorRajzol(ii, fejlec);
                                    // fejlec is declared outside both loops, so it is true only
                                    // for the first row drawn in the whole report, not for the
                                    // first row of each currency.
                                    fejlec = false;
                                }
                                // j counts rows across all currencies, so with 40 rows in total
                                // the label ends at "Listáz 40/40" only if every row matched a
                                // currency.
                                j++;
                                setBarTitle("Listáz " + j + "/" + jx);
                            }
                        }
                    }, new ProgressDialogSettings(true, true, false));

                if (par.output == Printout.PDF)
                {
                    // After all rows, a line is drawn across the full table width of 100 and the
                    // report is finalized before saving. pdfSave receives a one-element buffer by
                    // ref.
                    PDFReport.Vonalrajzol(0, 100);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;

                    byte[] dummy = new byte[1];
                    PDFReport.pdfSave(ref dummy);
                }
                if (par.output == Printout.CSV)
                {
                    csv.Save();
                }
                // result is never changed from true, so the return value depends only on whether
                // the user cancelled.
                return result && !bbreak;
            }
            catch (Exception)
            {
                // Any exception returns false; if it happens before the save steps, no file is
                // written.
                return false;
            }

        }
        #endregion
        #region GetCegadatok
        /// <summary>
        /// Reads the profile of every krceg row through the shared context and keeps the last one
        /// in query order. An empty table, a null value or a whitespace-only value all give "".
        /// </summary>
        public string GetCegadatok()
        {
            string profile = "";
            foreach (string g in wkdc.krceg.Select(x => x.profile))
            {
                profile = g;
            }
            if (string.IsNullOrWhiteSpace(profile)) profile = "";

            return profile;
        }
        /// <summary>
        /// Same as the overload above, but it reads through the given context.
        /// </summary>
        public string GetCegadatok(kontir_elsoEntities _wkdc)
        {
            string profile = "";
            foreach (string g in _wkdc.krceg.Select(x => x.profile))
            {
                profile = g;
            }
            if (string.IsNullOrWhiteSpace(profile)) profile = "";

            return profile;
        }
        /// <summary>
        /// Writes the same profile to every krceg row and saves through the shared context; any
        /// exception during the update or the save gives false.
        /// </summary>
        public bool SaveCegParam(string profile)
        {
            try
            {
                foreach (krceg g in wkdc.krceg.Select(x=>x))
                {
                    g.profile = profile;
                }
                wkdc.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Only changes the tracked krceg entities on the given context and does not call
        /// SaveChanges, so the caller has to save that context for the change to reach the
        /// database.
        /// </summary>
        public bool SaveCegParam( kontir_elsoEntities _wkdc, string profile)
        {
            try
            {
                foreach (krceg g in _wkdc.krceg.Select(x => x))
                {
                    g.profile = profile;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region GetAllBizonylatKivalasztashoz
        /// <summary>
        /// Returns the other documents of a partner whose number matches bszam ignoring case;
        /// excluding bizonylatid keeps the document being edited out of its own duplicate check.
        /// </summary>
        public List<bizonylatdisplay> GetAllBizonylatKivalasztashoz(int partnerid, string bszam, int bizonylatid)
        {
            List<bizonylatdisplay> result= new List<bizonylatdisplay>();
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                // The query runs on a context created and disposed within this method, and every
                // match is copied into a display object before the context closes.
                foreach (bizonylat x in _wkdc.bizonylat.Where(x =>
                        (x.partnerid == partnerid && x.bizonylat_szama.ToUpper() == bszam.ToUpper())
                        && x.bizonylatid != bizonylatid
                        ))
                {
                    bizonylatdisplay b = new bizonylatdisplay();
                    b.bizonylatid = x.bizonylatid;
                    b.kruserid = x.kruserid;
                    b.bizonylat_egyedi_azonosito = x.bizonylat_egyedi_azonosito;
                    b.bizonylat_szama = x.bizonylat_szama;
                    b.bizonylat_datuma = x.bizonylat_datuma;
                    b.teljesites_datuma = x.teljesites_datuma;
                    b.esedekesseg_kelte = x.esedekesseg_kelte;
                    b.bizonylat_netto = x.bizonylat_netto;
                    b.bizonylat_brutto = x.bizonylat_brutto;
                    b.partnerid = x.partnerid;
                    b.devrovnev = x.devrovnev;
                    b.deviza_netto = x.deviza_netto;
                    b.deviza_brutto = x.deviza_brutto;
                    b.vege_k = x.vege_k;
                    b.vege_p = x.vege_p;
                    b.vege_e = x.vege_e;
                    b.rogzdat = x.rogzdat;
                    b.biztip = x.biztip;
                    b.sorszam = x.sorszam;

                    // Only the exact string "HUF" selects the domestic amounts; any other currency
                    // uses the foreign amounts. For example, "EUR" with deviza_netto 100 gives
                    // netto 100. Convert.ToDecimal turns a null amount into 0.
                    b.netto = x.devrovnev == "HUF" ? Convert.ToDecimal(x.bizonylat_netto) : Convert.ToDecimal(x.deviza_netto);
                    b.brutto = x.devrovnev == "HUF" ? Convert.ToDecimal(x.bizonylat_brutto) : Convert.ToDecimal(x.deviza_brutto);
                    result.Add(b);
                }
            }
            return result;
        }
        #endregion
        // módosítása levő, illetve újonnan létrhozott bizonylat módosítása az adatbázisban
        #region penztar
        public bool BizonylatUjModi(kontir_elsoEntities wkdcx, bizonylat a,short uj) 
        {
            // A null unique id is turned into an empty string before use.
            if (string.IsNullOrEmpty(a.bizonylat_egyedi_azonosito)) a.bizonylat_egyedi_azonosito = "";
            // A DateTime.MinValue date is stored as null, the same as a missing date.
            a.teljesites_datuma = a.teljesites_datuma == null ? null : a.teljesites_datuma == DateTime.MinValue ? null : a.teljesites_datuma;
            a.esedekesseg_kelte = a.esedekesseg_kelte == null ? null : a.esedekesseg_kelte == DateTime.MinValue ? null : a.esedekesseg_kelte;
            // The new entity is added to the context only in the New branch; in the other cases it
            // stays detached.
            bizonylat b = new bizonylat();
            // copy bizonylat
            if (uj == (short)MuvFajta.New)
            {
                // The record time is the current local time and the user is always the logged-in
                // user. Null amounts and ids become 0, and an empty sorszam becomes null.
                b.rogzdat = DateTime.Now;
                b.bizonylat_egyedi_azonosito = a.bizonylat_egyedi_azonosito;
                b.bizonylat_szama = a.bizonylat_szama;
                b.bizonylat_datuma = a.bizonylat_datuma;
                b.teljesites_datuma = a.teljesites_datuma;
                b.esedekesseg_kelte = a.esedekesseg_kelte;
                b.bizonylat_netto = a.bizonylat_netto ?? 0;
                b.bizonylat_brutto = a.bizonylat_brutto ?? 0;
                b.partnerid = a.partnerid ?? 0;
                b.devrovnev = a.devrovnev;
                b.deviza_netto = a.deviza_netto ?? 0;
                b.deviza_brutto = a.deviza_brutto ?? 0;
                b.vege_k = a.vege_k ?? 0;
                b.vege_p = a.vege_p ?? 0;
                b.vege_e = a.vege_e ?? 0;
                b.kruserid = prgvar.Aktuseradat.kruserid;
                b.biztip = a.biztip ?? 0;
                b.sorszam = string.IsNullOrEmpty(a.sorszam) ? null : a.sorszam;

                wkdcx.bizonylat.Add(b);
            }
            // Updates the row with the same id. The record time and the unique id are left as they
            // are. If no row matches, nothing changes and the method still returns true.
            if (uj == (short)MuvFajta.Modi)
            {
                foreach (var t in wkdcx.bizonylat.Where(x => x.bizonylatid == a.bizonylatid))
                {
                    t.bizonylat_szama = a.bizonylat_szama;
                    t.bizonylat_datuma = a.bizonylat_datuma;
                    t.teljesites_datuma = a.teljesites_datuma;
                    t.esedekesseg_kelte = a.esedekesseg_kelte;
                    t.bizonylat_netto = a.bizonylat_netto ?? 0;
                    t.bizonylat_brutto = a.bizonylat_brutto ?? 0;
                    t.partnerid = a.partnerid ?? 0;
                    t.devrovnev = a.devrovnev;
                    t.deviza_netto = a.deviza_netto ?? 0;
                    t.deviza_brutto = a.deviza_brutto ?? 0;
                    t.vege_k = a.vege_k ?? 0;
                    t.vege_p = a.vege_p ?? 0;
                    t.vege_e = a.vege_e ?? 0;
                    t.kruserid = prgvar.Aktuseradat.kruserid;
                    t.biztip = a.biztip ?? 0;
                    t.sorszam = string.IsNullOrEmpty(a.sorszam) ? null : a.sorszam;
                }
            }
            // For a new document, this first save gives b the key generated by the database.
            wkdcx.SaveChanges();
            if (uj == (short)MuvFajta.New)
            {
                // The generated key is copied back to the caller's object, and the unique id is
                // rebuilt from it, for example key 57 gives "AdatKapu57". This replaces any unique
                // id the caller supplied, so a second save is needed.
                a.bizonylatid = b.bizonylatid;
                foreach (var t in wkdcx.bizonylat.Where(x => x.bizonylatid == a.bizonylatid))
                {
                    t.bizonylat_egyedi_azonosito ="AdatKapu" + t.bizonylatid.ToString();
                    a.bizonylatid =t.bizonylatid;
                    a.bizonylat_egyedi_azonosito = t.bizonylat_egyedi_azonosito;
                }
                wkdcx.SaveChanges();
            }

            // Always returns true; the method has no try block, so exceptions from the saves reach
            // the caller.
            return true;
        }
        #endregion
    }
    #endregion
}
