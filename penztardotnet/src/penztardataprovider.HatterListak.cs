/*
 * Two static methods write a list from an observable collection on a background worker, sending
 * each row to a PDF table or a CSV file according to par.output. Each call creates its own PDF
 * report and CSV writer, stores a fresh BackgroundWorker in the shared static brWorker field, and
 * in DoWork walks the collection, reporting progress after every row and leaving the loop when
 * ReportWithCancellationCheck returns true. On completion an exception's message is shown;
 * otherwise vege is called with the output kind, but only if the loop was not broken off. The
 * szamlatukor list opens a new PDF page whenever the first character of f01 changes, while the
 * akkpb list picks its columns by par.tipus.
 */
#define TRACE
#define MSSQL
using System;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using penztardotnet.ProgressDialog;

namespace penztardotnet
{
    public partial class penztardataprovider
    {

        #region T124_szamlatukor

        /// <summary>
        /// Writes every szamlatukor row to a PDF or CSV list, with par.magyar choosing f02 or
        /// idegen as the name column.
        /// </summary>
        public static void szamlatukorlista(ObservableCollection<szamlatukor> observable,
            Listaparams par)
        {
            // The report and the CSV writer are captured by the DoWork delegate, so all rows of
            // one run go into the same output.
            TPDFReport PDFReport = new TPDFReport();
            // b1 is true only for the first row drawn and is cleared after it.
            bool b1 = true;
            csvcreate csv = new csvcreate();
            // jx is read before the worker starts and is the divisor of the progress percentage;
            // an empty collection never enters the loop, so it never divides by zero.
            int jx = observable.Count;
            // brWorker is a static field, so each call replaces the worker the field held before.
            brWorker = new BackgroundWorker();
            brWorker.WorkerReportsProgress = true;
            brWorker.WorkerSupportsCancellation = true;
            // bbreak is set inside DoWork and read in RunWorkerCompleted, telling a cancelled run
            // apart from one that reached the last row.
            bool bbreak = false;
            brWorker.DoWork += delegate (object s, DoWorkEventArgs we)
            {
                BackgroundWorker bw = (BackgroundWorker)s;
                int a = 0;
                // An empty collection leaves elsokar null and skips the loop. Substring(0, 1) needs every
                // f01 to hold at least one character.
                string elsokar = observable.FirstOrDefault()?.f01.Substring(0, 1);
                foreach(szamlatukor i in observable)
                {
                    if(par.output == Printout.PDF)
                    {
                        // Rows are drawn in collection order, so the grouping only follows the
                        // first character if the caller has already sorted by it.
                        if(i.f01.Substring(0, 1) != elsokar)
                        {
                            elsokar = i.f01.Substring(0, 1);
                            PDFReport.Ujoldal();
                        }
                        // The first cell widens with the code length and the second narrows so the
                        // two always add up to 30; for an f01 of length 3 they are 2*2+1 = 5 and
                        // 30-5 = 25.
                        PDFReport.r[1].szelesseg[0] = 2 * (i.f01.Length - 1) + 1;
                        PDFReport.r[1].szelesseg[1] = (int)(30 - PDFReport.r[1].szelesseg[0]);
                        PDFReport.r[1].adat[1] = i.f01;
                        PDFReport.r[1].adat[2] = par.magyar ? i.f02 : i.idegen;
                        // Only an egyenleg of exactly 1 selects the I66896 text; any other value
                        // gives N66897.
                        PDFReport.r[1].adat[3] = (i.egyenleg == 1) ? TLang.L("I66896") : TLang.L("N66897");
                        PDFReport.TablazatSorRajzol(1, b1);
                        b1 = false;
                    }
                    if(par.output == Printout.CSV)
                    {
                        {
                            // tek is the 1-based CSV column and moves on after each cell; the
                            // third column is written only when par.egyenlegis is set, although
                            // the PDF row always fills its third cell.
                            short tek = 1;
                            csv.Cellamodi(tek++, i.f01, csvCellState.texString);
                            csv.Cellamodi(tek++, par.magyar ? i.f02 : i.idegen, csvCellState.texString);
                            if(par.egyenlegis)
                                csv.Cellamodi(tek++, (i.egyenleg == 1) ? TLang.L("I66896") : TLang.L("N66897"), csvCellState.texString);
                        }
                        // Write(true) is called after all cells of the row are set, so one call
                        // emits one row.
                        csv.Write(true);
                    }
                    a++;
                    // The percentage uses integer division before Convert.ToInt32; row 3 of 8
                    // gives 300/8 = 37.
                    if(penztardotnet.ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), TLang.L("US151346"), a, jx))
                    {
                        bbreak = true;
                        break;
                    };
                }
            };
            brWorker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs we)
            {
                // An error in the loop is shown and the output is not finished; neither is it
                // after a cancellation.
                if(we.Error != null)
                    MessageBox.Show(we.Error.GetBaseException().Message, "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
                else if(!bbreak)
                {
                    vege(par.output);
                }
            };
            // RunWorkerAsync returns at once, so the method ends before any row is written.
            brWorker.RunWorkerAsync();
        }

        #endregion
        #region T120_akkpb

        /// <summary>
        /// Lista adatainak végfeltöltése
        /// </summary>
        public static void akkpblista(ObservableCollection<akkpb> observable,
            Listaparams par)
        {
            TPDFReport PDFReport = new TPDFReport();
            bool b1 = true;
            csvcreate csv = new csvcreate();
            int jx = observable.Count;
            brWorker = new BackgroundWorker();
            brWorker.WorkerReportsProgress = true;
            brWorker.WorkerSupportsCancellation = true;
            bool bbreak = false;
            brWorker.DoWork += delegate (object s, DoWorkEventArgs we)
            {
                BackgroundWorker bw = (BackgroundWorker)s;
                int a = 0;
                // Same worker pattern as the szamlatukor list, without page breaks or column
                // widths.
                foreach(akkpb i in observable)
                {
                    if(par.output == Printout.PDF)
                    {
                        // Types 0 and 1 share a six-column layout, 2 and 3 another, and 4 has five
                        // columns; any other tipus assigns no cells before the row is drawn.
                        switch(par.tipus)
                        {
                            case 0:
                            case 1:
                                // PDF cells here start at index 0, while the CSV columns below
                                // start at 1.
                                PDFReport.r[1].adat[0] = i.akkpbid;
                                PDFReport.r[1].adat[1] = i.akkpbkjell;
                                PDFReport.r[1].adat[2] = i.akkpbell;
                                PDFReport.r[1].adat[3] = i.akkpbafa;
                                PDFReport.r[1].adat[4] = i.akkpbmegj;
                                PDFReport.r[1].adat[5] = i.akkpbmegnevezes;
                                break;
                            case 2:
                            case 3:
                                PDFReport.r[1].adat[0] = i.akkpbid;
                                PDFReport.r[1].adat[1] = i.akkfksz;
                                PDFReport.r[1].adat[2] = i.akkpbell;
                                PDFReport.r[1].adat[3] = i.akkpbkjell;
                                PDFReport.r[1].adat[4] = i.akkpbafa;
                                PDFReport.r[1].adat[5] = i.akkpbmegj;
                                break;
                            case 4:
                                PDFReport.r[1].adat[0] = i.akkpbid;
                                PDFReport.r[1].adat[1] = i.akkfksz;
                                PDFReport.r[1].adat[2] = i.akkpbell;
                                PDFReport.r[1].adat[3] = i.akkpbmegj;
                                PDFReport.r[1].adat[4] = i.akkpbmegnevezes;
                                break;
                        }
                        PDFReport.TablazatSorRajzol(1, b1);
                        b1 = false;
                    }
                    if(par.output == Printout.CSV)
                    {
                        {
                            short tek = 1;
                            // Each CSV case writes the same fields in the same order as its PDF
                            // case, one column per field.
                            switch(par.tipus)
                            {
                                case 0:
                                case 1:
                                    csv.Cellamodi(tek++, i.akkpbid, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbkjell, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbell, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbafa, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbmegj, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbmegnevezes, csvCellState.texString);
                                    break;
                                case 2:
                                case 3:
                                    csv.Cellamodi(tek++, i.akkpbid, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkfksz, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbell, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbkjell, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbafa, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbmegj, csvCellState.texString);
                                    break;
                                case 4:
                                    csv.Cellamodi(tek++, i.akkpbid, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkfksz, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbell, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbmegj, csvCellState.texString);
                                    csv.Cellamodi(tek++, i.akkpbmegnevezes, csvCellState.texString);
                                    break;
                            }
                        }
                        csv.Write(true);
                    }
                    a++;
                    // Progress and cancellation work as in the szamlatukor list; a true result
                    // stops the loop after the current row.
                    if(penztardotnet.ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), TLang.L("US151346"), a, jx))
                    {
                        bbreak = true;
                        break;
                    };
                }
            };
            // Completion follows the same rule as in the szamlatukor list.
            brWorker.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs we)
            {
                if(we.Error != null)
                    MessageBox.Show(we.Error.GetBaseException().Message, "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
                else if(!bbreak)
                {
                    vege(par.output);
                }
            };
            brWorker.RunWorkerAsync();
        }
        #endregion


    }

}
