/*
 * Produces list 73, the breakdown-type code list, as either a PDF or a CSV file.
 * felbonttipkhplista first sets up the column headers for the chosen output. It then loads the
 * rows of par.tipus with the SQL built by felbonttipkhplistasqlosszeallit and writes them one at a
 * time inside a cancellable progress dialog. Finally it finalizes and saves the file, and it
 * reports success only when there was no cancellation and no exception.
 */
namespace penztardotnet
{
    using System;
    using System.Collections.ObjectModel;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms.Integration;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Threading;
    using penztardotnet.ProgressDialog;
    using System.Windows.Controls;
    public partial class penztardataprovider
    {
        #region ---------------------------listakpdf ---[73]-  Felbontások kódolása ----

        public bool felbonttipkhplista(ref Listaparams parx)
        {
            try
            {
                var par = parx;
                bool ok = true, bbreak = false;
                // Uses a context of its own, not the shared wkdc, for the row query and for
                // filling in page headers.
                var wkdc = new kontir_elsoEntities(this.ConnString);
                int uid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);

                    // Text for the chosen period, passed to the header filler on the first page
                    // and on every new page.
                    string sp = GetIdoszakParam(Convert.ToInt32(parx.idoszak_azonosito));
                    var PDFReport = new TPDFReport(strproc.PdfDllPath(), false);
                    if (par.output == Printout.PDF)
                    {
                        pdflistafejlecekkitolt(wkdc, ref PDFReport, par, sp);
                        par.pdffilename = PDFReport.fname;
                        Int32 betu = 0;
                        // Landscape pages use 8-point text, portrait pages 9-point.
                        if (par.pdfoldaltip == Oldaltip.Fekvo)
                        {
                            betu = 8;
                        }
                        else
                        {
                            betu = 9;
                        }

                        PDFReport.r[1].fontsize = betu;
                        PDFReport.r[1].fontstyle = 0;
                        PDFReport.r[1].balmargo = 0.0D;

                        // Three columns with widths 10 + 30 + 60, which add up to the table width
                        // of 100.
                        PDFReport.r[1].oszlopokszama = 3;
                        PDFReport.r[1].fejlecadat[0] = "Felb. kód"; PDFReport.r[1].szelesseg[0] = 10;
                        PDFReport.r[1].fejlecadat[1] = "Felb. név"; PDFReport.r[1].szelesseg[1] = 30;
                        PDFReport.r[1].fejlecadat[2] = "Felb. leírás"; PDFReport.r[1].szelesseg[2] = 60;
                        PDFReport.r[1].tablaszelesseg = 100;
                    }
                    // Created for every output type because the worker lambda refers to it, even
                    // when only a PDF is produced.
                    var csv = new csvcreate();
                    csv.Listakod = par.listakod;
                    if (par.output == Printout.CSV)
                    {
                        par.pdffilename = csv.filename;
                        //fejlécek!
                        Int16 x_i = 1;
                        // CSV columns are numbered from 1, while PDF cells start at 0; Write(true)
                        // writes the header row.
                        csv.Cellamodi(x_i++, "Felb. kód", csvCellState.texString);
                        csv.Cellamodi(x_i++, "Felb. név", csvCellState.texString);
                        csv.Cellamodi(x_i++, "Felb. leírás", csvCellState.texString);
                        csv.Write(true);
                    }

                    var b1 = true;
                    string s1 = felbonttipkhplistasqlosszeallit(par);
                    // @p0 in the generated SQL is bound by position to par.tipus.
                    var oneRes = wkdc.Database.SqlQuery<felbonttipkhp>(s1, par.tipus);
                    // Copying the rows into a collection fixes the count up front, and that count
                    // drives the loop and the progress percentage.
                    var observable = new ObservableCollection<felbonttipkhp>(oneRes);
                    var jx = observable.Count();

                    var pdd = ProgressDialog.ProgressDialog.Execute
                        (Application.Current.MainWindow,
                        "Felbontásos tételek listázása",
                       (bw, e) =>
                          {
                              int i = 0, j = 0;
                              // b1 never changes, so only cancellation ends the loop before all jx
                              // rows are written.
                              while (b1 && jx > i)
                              {
                                  if (bw.CancellationPending)
                                  {
                                      // Setting bbreak makes the method return false, but the rows
                                      // written so far are still finalized and saved below.
                                      bbreak = true;
                                      break;
                                  }
                                  var felb = observable[i];
                                  if (par.output == Printout.PDF)
                                  {
                                      Int16 x_n = 0;
                                      // j is the row index within the current PDF page and goes
                                      // back to 0 after Ujoldal starts a new page.
                                      PDFReport.Cellamodi(j, x_n++, felb.felbonttipid.ToString());
                                      PDFReport.Cellamodi(j, x_n++, felb.fbontnev);
                                      PDFReport.Cellamodi(j, x_n++, felb.fbontleiras);
                                      j++;
                                      if (PDFReport.kellujaldal == true)
                                      {
                                          PDFReport.Ujoldal();
                                          j = 0;
                                      }
                                      if (PDFReport.bujlap)
                                      {
                                          // When a new sheet begins, its page headers are filled
                                          // in again.
                                          pdflistafejlecekkitolt(wkdc, ref PDFReport, par, sp);
                                      }
                                  }
                                  if (par.output == Printout.CSV)
                                  {
                                      Int16 x_i = 1;
                                      csv.Cellamodi(x_i++, felb.felbonttipid, csvCellState.texString);
                                      csv.Cellamodi(x_i++, felb.fbontnev, csvCellState.texString);
                                      csv.Cellamodi(x_i++, felb.fbontleiras, csvCellState.texString);
                                      csv.Write();
                                  }

                                  // Integer progress: after 3 of 12 rows it reports 100 * 3 / 12 =
                                  // 25; jx is at least 1 here because the loop only runs while jx
                                  // > i.
                                  i++; bw.ReportProgress(100 * i / jx, "Feldolgozás...");
                              }
                          },
                          new ProgressDialogSettings(true, true, false));
                  if (par.output == Printout.PDF)
                  {
                      // Draws the closing line across table positions 0 to 100, then finalizes the
                      // PDF and saves it to par.pdffilename's file.
                      PDFReport.Vonalrajzol(0, 100);
                      PDFReport.Veglegesit();
                      PDFReport.kellsave = true;
                      byte[] buffer = new byte[1];
                      PDFReport.pdfSave(ref buffer);
                  }
                  if (par.output == Printout.CSV)
                  {
                      csv.Save();
                  }

                  // ok is never cleared, so the result depends only on whether the run was
                  // cancelled; any exception returns false.
                  return ok && bbreak == false;
            }
            catch
            {
                return false;
            }
        }

        //felbonttipkhp listasql osszeallitás
        public string felbonttipkhplistasqlosszeallit(Listaparams par)
        {
            string szoveg = string.Empty;
            // Returns a fixed query that selects every column of the rows of one kind, sorted by
            // name; @p0 is supplied by the caller.
            szoveg = "SELECT ";
            szoveg += "* from felbonttipkhp where fbonttip=@p0 " +
                "order by fbonttip asc,fbontnev asc";
            return szoveg;
        }

        #endregion

    }

}
