/*
 * Holds the data-access methods that store and read the per-period parameter string and the
 * per-user list settings, and that build the basic list report as a PDF or CSV file. The settings
 * methods each open their own context built from prgvar.EFConnectionString and filter by the
 * current user's kruserid, so a stored value belongs to one list code and one user. Alaplista
 * opens its context from ConnString, writes a header, streams the query rows into the chosen
 * output inside a cancellable progress dialog, then finalises and saves the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.OleDb;
using System.Xml.Serialization;

using System.Windows.Xps.Packaging;
using System.Printing;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Collections.ObjectModel;
using System.Xml.Xsl;
using System.Windows.Xps;


namespace penztardotnet
{
    public partial class penztardataprovider //Adatlekérdezések és adatmanipuálások ahol szükséges
    {
        /// <summary>
        /// Writes hpparam into every idoszak row whose id matches, then saves. When no row matches,
        /// nothing changes and the method still returns true; any exception makes it return false.
        /// </summary>
        public bool SaveParam(kontir_elsoEntities _wkdc, int idoszak_id, string hpparam)
        {
            try
            {
                var contact = from ido in _wkdc.idoszak
                              where ido.idoszak_azonosito == idoszak_id
                              select ido;
                foreach (idoszak idos in contact)
                {
                    idos.hpparam = hpparam;
                }
                _wkdc.SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Searches the cached period list in prgvar.idoszakok for the first period containing d0,
        /// treating a null end as open-ended. For example, a period starting on the first of the
        /// year with no end matches every later date. When no period matches, a new default
        /// instance is returned rather than null.
        /// </summary>
        public idoszakwidthparams GetIdoszak(DateTime d0)
        {
            idoszakwidthparams t0 = prgvar.idoszakok.Find(d1 => d1.idoszak_kezdete <= d0 && (d1.idoszak_vege ?? DateTime.MaxValue) >= d0);
            if (t0 == null)
                t0 = new idoszakwidthparams();
            return t0;
        }

        /// <summary>
        /// Returns the stored parameter XML for this list code and the current user. If no row
        /// exists, or its value is null, it returns the empty "&lt;params/&gt;" document.
        /// </summary>
        public string GetListaParam(int listakod)
        {
            string param = "<params/>";
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(prgvar.EFConnectionString))
            {
                var listaparam = from par in _wkdc.listaparam
                                 where par.listakod == listakod && par.kruserid == prgvar.Aktuseradat.kruserid
                                 select par.param;
                param = listaparam.FirstOrDefault() ?? "<params/>";
            }
            return param;

        }
        /// <summary>
        /// Updates the parameter of every row for this list code and user, or inserts one row when
        /// none exist. Calling it without a value writes the empty "&lt;params/&gt;" document.
        /// </summary>
        public void SetListaParam(int _listakod, string _param = "<params/>")
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(prgvar.EFConnectionString))
            {
                var _listaparamok = from par in _wkdc.listaparam
                                 where par.listakod == _listakod && par.kruserid == prgvar.Aktuseradat.kruserid
                                 select par;
                // Count() runs its own query and the foreach runs the query again, so the branch
                // is decided before any row is changed.
                if (_listaparamok.Count() > 0)
                {
                    foreach (listaparam par in _listaparamok)
                        par.param = _param;
                }
                else
                {
                    _wkdc.listaparam.Add(new listaparam { param = _param, listakod = _listakod, kruserid = prgvar.Aktuseradat.kruserid });
                }
                _wkdc.SaveChanges();
            }
        }
        /// <summary>
        /// Builds the basic list report for the given period and type. It returns false when an
        /// exception occurs or the user cancels in the progress dialog.
        /// </summary>
        public bool Alaplista(ref Listaparams parx)
        {
            try
            {
                Listaparams par = parx;
                bool bbreak = false;
                using kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString);
                var userId = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool result = true;
                // The period range text is used only in the PDF header fill-in below.
                string _idrange = GetIdoszakParam((int)parx.idoszak_azonosito);
                TPDFReport PDFReport;
                PDFReport = new TPDFReport(strproc.PdfDllPath(), false); //LIBPDF

                // Row template r[1] is set to 8 pt text when pdfoldaltip is 0 and to 9 pt
                // otherwise, with no left margin and a table width of 100.
                if (par.output == Printout.PDF)
                {
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, _idrange);
                    par.pdffilename = PDFReport.fname;
                    int fontsize = 0;

                    if (par.pdfoldaltip == 0)
                    {
                        fontsize = 8;
                    }
                    else
                    {
                        fontsize = 9;
                    }
                    PDFReport.r[1].fontsize = fontsize;
                    PDFReport.r[1].fontstyle = 0;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].tablaszelesseg = 100;
                }
                // The CSV object is created for both outputs, but it is written and saved only in
                // the CSV case.
                csvcreate csv = new csvcreate(); // New CSV file (Delete if exist)
                csv.Listakod = par.listakod;
                if (par.output == Printout.CSV)
                {
                    par.pdffilename = csv.filename;
                    // X is post-incremented, so the six header cells take columns 1 through 6, the
                    // same columns the data rows use later.
                    short X = 1;
                    csv.Cellamodi(X++, "Számlaszám", csvCellState.texString);
                    csv.Cellamodi(X++, "Dátum", csvCellState.texString);
                    csv.Cellamodi(X++, "Kötés dátuma", csvCellState.texString);
                    csv.Cellamodi(X++, "Tikod", csvCellState.texString);
                    csv.Cellamodi(X++, "Összeg", csvCellState.texString);
                    csv.Cellamodi(X++, "Pénztárkönyv főkönyvi szám", csvCellState.texString);

                    csv.Write(true);
                }
                string sqlc1 = "";
                // b1 is true only until the first row has been processed. On the PDF path it makes
                // falrajzol run once, before the first data row.
                bool b1 = true;

                IEnumerable<akkpb> pbizarlat1 = _wkdc.Database.SqlQuery<akkpb>(sqlc1, par.tipus, par.idoszak_azonosito);

                // Copying the rows into a collection runs the query once and gives the count shown
                // in the progress message.
                ObservableCollection<akkpb> observable = new ObservableCollection<akkpb>(pbizarlat1);
                int jx = observable.Count();
                var result1 = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Főkönyvi lista feldolgozása", (bw, e) =>
                {
                    bw.ReportProgress(0, string.Format("{0} feljegyzés feldolgozása", jx));
                    foreach (akkpb _pbt in observable)
                    {
                        // On cancellation, bbreak is set so the method returns false after the
                        // dialog closes.
                        if (bw.CancellationPending == true)
                        {
                            e.Cancel = true;
                            bw.ReportProgress(0, "Megszakítva!");
                            bbreak = true;
                            break;
                        }
                        string s = _pbt.tetelnev;
                        if (par.output == Printout.CSV)
                        {
                            try
                            {
                                csv.Cellamodi(1, _pbt.bizonylatszam, csvCellState.texString);
                                csv.Cellamodi(2, _pbt.datum, csvCellState.dateString);
                                csv.Cellamodi(3, _pbt.konyveles_datuma, csvCellState.dateString);
                                csv.Cellamodi(4, _pbt.tikod, csvCellState.texString);
                                csv.Cellamodi(5, _pbt.osszeg, csvCellState.Integer);
                                csv.Cellamodi(6, _pbt.fokonyvi_szam, csvCellState.Longinteger);

                                // A failed CSV write stops the loop. Exceptions thrown while
                                // filling or writing a row are swallowed, and processing moves on
                                // to the next record.
                                if (csv.Write(true) == false)
                                {
                                    b1 = false;
                                    break;
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else if (par.output == Printout.PDF)
                        {
                            if (b1)
                            {
                                PDFReport.falrajzol();
                            }
                            PDFReport.smodosit(_pbt.bizonylatszam, false, System.Drawing.StringAlignment.Near);
                            PDFReport.smodosit(_pbt.datum.ToString(), false, System.Drawing.StringAlignment.Far);
                            PDFReport.smodosit(_pbt.konyveles_datuma.ToString(), false, System.Drawing.StringAlignment.Far);
                            PDFReport.smodosit(_pbt.tikod, false, System.Drawing.StringAlignment.Far);
                            // Where the culture's group separator is a comma, this turns 1234567
                            // into "1 234 567".
                            PDFReport.smodosit(string.Format("{0:0,0}", _pbt.osszeg).Replace(",", " "), false, System.Drawing.StringAlignment.Far);
                            // The custom numeric pattern splits the ledger account number into
                            // hyphen-separated groups of digits.
                            PDFReport.smodosit(_pbt.fokonyvi_szam.ToString(@"####-####-####-####-####-####-####-#"), false, System.Drawing.StringAlignment.Far);
                            PDFReport.kiir();
                        }
                        b1 = false;
                    }

                }, new ProgressDialog.ProgressDialogSettings(true, true, false));
                // The closing line, finalisation and the kellsave flag are set before pdfSave
                // writes the file. This runs even after a cancellation, so a partial report is
                // still written.
                if (par.output == Printout.PDF)
                {
                    PDFReport.Vonalrajzol(0, 100);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    byte[] bKuldes = new byte[1];
                    PDFReport.pdfSave(ref bKuldes);
                }
                if (par.output == Printout.CSV)
                {
                    csv.Save();
                }
                // result is never cleared, so the return value depends only on whether the user
                // cancelled.
                return result && !bbreak;
            }
            catch
            {
                return false;
            }

        }



    }
}
