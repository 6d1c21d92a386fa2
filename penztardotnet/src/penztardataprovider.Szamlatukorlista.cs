/*
 * Builds the chart-of-accounts list as a PDF or CSV file and reads account and ledger rows for
 * other callers, all through raw SQL run with Database.SqlQuery. For the list, the query rows are
 * loaded into memory first. A background progress dialog then walks them and hands each row to the
 * main window's dispatcher, which writes it to the report. The report is finalised and saved only
 * after the dialog returns. The cash, bank and VAT lookups take account numbers from the period's
 * hpparam settings and turn them into a SQL filter with Fokonyviszamok2like. The ledger query
 * derives parent account numbers in SQL and reads their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using penztardotnet;
using penztardotnet.ProgressDialog;
using System.Windows.Threading;
using System.Data.Entity.Infrastructure;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        #region szamlanaplo
        /// <summary>
        /// Returns true only when every row was written and the file saved; a cancel from the
        /// progress dialog or any exception gives false. The caller gets the output file name
        /// through par.pdffilename, taken from the PDF report or the CSV generator.
        /// </summary>
        public bool Szamlatukorlista(ref Listaparams parx)
        {
#pragma warning disable IDE0059 // Unnecessary assignment of a value
            try
            {
                Listaparams par = parx;
                bool bx = true;
                bool bbreak = false;
                kontir_elsoEntities _dc = new kontir_elsoEntities(ConnString);
                int rogzitoid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                // The period's from–to text is used only by the PDF header fill below.
                string idoszak_tol_ig = GetIdoszakParam((int)par.idoszak_azonosito);
                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);

                if (par.output == Printout.PDF)
                {
                    pdflistafejlecekkitolt(_dc, ref PDFReport, par, idoszak_tol_ig);
                    par.pdffilename = PDFReport.fname;
                    int betumeret = 0;
                    // Page type 0 gets an 8-point font and any other value gets 9.
                    if (par.pdfoldaltip == 0)
                    {
                        betumeret = 8;
                    }
                    else
                    {
                        betumeret = 9;
                    }
                    PDFReport.r[1].fontsize = betumeret;
                    PDFReport.r[1].fontstyle = 0;

                    // Column 0 is a 1% spacer, so the widths always total 100: 1+29+60+10 with the
                    // balance column, or 1+29+70+0 without it.
                    PDFReport.r[1].oszlopokszama = par.egyenlegis ? 4 : 3;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].tablaszelesseg = 100;
                    PDFReport.r[1].fejlecadat[0] = "";
                    PDFReport.r[1].szelesseg[0] = 1;
                    PDFReport.r[1].fejlecadat[1] = "Számlaszám";
                    PDFReport.r[1].szelesseg[1] = 29;
                    PDFReport.r[1].fejlecadat[2] = "Számlaszám megnevezése";
                    PDFReport.r[1].szelesseg[2] = par.egyenlegis ? 60 : 70;
                    PDFReport.r[1].fejlecadat[3] = "Egyenleg";
                    PDFReport.r[1].szelesseg[3] = par.egyenlegis ? 10 : 0;
                    PDFReport.r[1].igazitas[3] = 2;
                }
                csvcreate csvgen = new csvcreate();

                csvgen.Listakod = par.listakod;
                // The CSV header row is written once with Write(true); the cell counter starts at
                // 1, and the balance header is added only when balances are asked for.
                if (par.output == Printout.CSV)
                {
                    par.pdffilename = csvgen.filename;
                    short csvcellcounter = 1;
                    csvgen.Cellamodi(csvcellcounter++, "Számlaszám", csvCellState.texString);
                    csvgen.Cellamodi(csvcellcounter++, "Számlaszám megnevezése", csvCellState.texString);
                    if (par.egyenlegis)
                    {
                        csvgen.Cellamodi(csvcellcounter++, "Egyenleg", csvCellState.texString);
                    }
                    csvgen.Write(true);
                }
                // The SQL text carries three positional parameters, bound in order to the
                // account-number range start, range end and period id.
                string kerdarab1 = SzamlatukorListasqlosszeallit(par);
                var adat = _dc.Database.SqlQuery<szamlatukor>(kerdarab1, par.fokonyviszamtol, par.fokonyviszamig, par.idoszak_azonosito);
                // The query is materialised here, so the row count is fixed and the worker can
                // index rows by position.
                var observable = new System.Collections.ObjectModel.ObservableCollection<szamlatukor>(adat);
                int jx = observable.Count();
                // Execute runs the lambda on a background worker behind a modal progress dialog;
                // bbreak is captured by the lambda, so a cancel inside it changes the method's
                // return value.
                ProgressDialogResult eredmeny = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow,
                "Lista generálása folyamatban...",
                (bw, e) =>
                {
                    for (int i = 0; i < jx; i++)
                    {
                        // Cancelling stops before the next row, but rows already written stay in
                        // the report, which is still saved below.
                        if (bw.CancellationPending)
                        {
                            e.Cancel = true;
                            bbreak = true;
                            break;
                        }
                        else
                        {
                            // The loop variable is copied so each UI action reads its own row
                            // and not the final value of i.
                            int index = i;
                            // Report and CSV writes run on the main window's dispatcher, and the
                            // worker waits for each row, so every row is written before the
                            // report is finalised and saved below.
                            Dispatcher uiDispatcher = Application.Current.MainWindow.Dispatcher;
                            uiDispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                // Each row writes account number f01 and name f02, plus balance
                                // f03 with the same alignment code used for the balance column
                                // header.
                                if (par.output == Printout.PDF)
                                {
                                    par.pdffilename = PDFReport.fname;
                                    PDFReport.Ujsorkezd(0);
                                    PDFReport.Cellakiiro(observable[index].f01);
                                    PDFReport.Cellakiiro(observable[index].f02);
                                    if (par.egyenlegis)
                                    {
                                        PDFReport.Cellakiiro(observable[index].f03, 2);
                                    }
                                    PDFReport.Ujsorvege();
                                }
                                if (par.output == Printout.CSV)
                                {
                                    // The counter restarts at 1 for every row, so each row fills
                                    // the same cell positions as the header before Write emits it.
                                    short csvcellcounter = 1;
                                    csvgen.Cellamodi(csvcellcounter++, observable[index].f01, csvCellState.texString);
                                    csvgen.Cellamodi(csvcellcounter++, observable[index].f02, csvCellState.texString);
                                    if (par.egyenlegis)
                                    {
                                        // The balance is the only cell written as a numeric
                                        // string; the account number and name stay text.
                                        csvgen.Cellamodi(csvcellcounter++, observable[index].f03, csvCellState.numerString);
                                    }
                                    csvgen.Write(); // hor sor atirasa
                                }
                                // Percent done after this row, e.g. 4 rows: index 0 gives
                                // 1/4.01×100 = 24.9, reported as 24; the last row gives 99, never
                                // 100. The 0.01 keeps the divisor above zero.
                                double rate = (1.0 + index) / (0.01 + jx);
                                rate = rate * 100.0;
                                bw.ReportProgress((int)rate);
                                // This pause runs inside the dispatcher action, on the UI thread,
                                // so a list of n rows takes at least n×40 ms.
                                System.Threading.Thread.Sleep(40);
                            }));
                        }
                    }
                    System.Threading.Thread.Sleep(40);
                },
                new ProgressDialogSettings(true, true, false));
                // This runs whether or not the dialog was cancelled: a closing line across the
                // full table width, then finalise and save.
                if (par.output == Printout.PDF)
                {
                    PDFReport.Vonalrajzol(0, 100);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    byte[] oBytes = new byte[1];
                    PDFReport.pdfSave(ref oBytes);
                }
                if (par.output == Printout.CSV)
                {
                    csvgen.Save();
                }
                // bx is never changed, so the result depends only on whether the loop was
                // cancelled.
                return bx && !bbreak;
            }
            catch
            {
                // Any exception, from the query, the report library or the file save, is swallowed
                // and reported only as false, the same value a cancel gives.
                return false;
            }
#pragma warning restore IDE0059 // Unnecessary assignment of a value
        }
        #endregion szamlanaplo

        #region bankszamlasor
        /// <summary>
        /// Cash accounts (penztar true) come from the APENZTARFOKSZAM and BPENZTARFOKSZAM settings,
        /// bank accounts from CBANKFOKSZAM and DBANKFOKSZAM. Each pair is joined with "|" into one
        /// filter, and rows are returned ordered by f01.
        /// </summary>
        public List<szamlatukor> PenztarBankszamlaszamok(int iid, bool penztar = true)
        {
            List<szamlatukor> backlist = new List<szamlatukor>();
            using (kontir_elsoEntities wkdcx = new kontir_elsoEntities(ConnString))
            {
                string kerdarab = String.Empty;
                kerdarab += "select * from szamlatuk where iid = @p0";
                // If no loaded period has this id, Find returns null and reading hpparam throws.
                idoszakwidthparams idoszak = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid);
                string fokszampenztarbank = penztar ?
                    strproc.FindStringParam(idoszak.hpparam, "APENZTARFOKSZAM", "") + "|" + strproc.FindStringParam(idoszak.hpparam, "BPENZTARFOKSZAM", "") :
                    strproc.FindStringParam(idoszak.hpparam, "CBANKFOKSZAM", "") + "|" + strproc.FindStringParam(idoszak.hpparam, "DBANKFOKSZAM", "");
                kerdarab += Fokonyviszamok2like(fokszampenztarbank);
                kerdarab += " order by f01";
                var szamlatukorreports = wkdcx.Database.SqlQuery<szamlatukor>(kerdarab, iid);
                bool brogzitheto = true;

                foreach (var sammlatukoritemx in szamlatukorreports)
                {
                    // Every row is kept by default. An account that Penztarvagybank_e matches for
                    // "F" is kept only when the period has a non-empty "R"+f01 setting, e.g.
                    // "R38100" for account 38100.
                    brogzitheto = true;
                    if (strproc.Penztarvagybank_e(sammlatukoritemx.f01, "F", iid))
                    {
                        brogzitheto = !string.IsNullOrEmpty(strproc.FindStringParam(idoszak.hpparam, "R" + sammlatukoritemx.f01, string.Empty));
                    }
                    if (brogzitheto)
                    {
                        szamlatukor x = new szamlatukor();
                        // Each row is copied into a new object before being listed and before the
                        // context is disposed.
                        strproc.CloneObject(sammlatukoritemx, x);
                        backlist.Add(x);
                    }
                }
            }
            return backlist;
        }

        /// <summary>
        /// Reads only the second setting of each pair, BPENZTARFOKSZAM for cash or DBANKFOKSZAM for
        /// bank.
        /// </summary>
        public List<szamlatukor> DevizaPenztarBankszamlaszamok(int iid, bool penztar = true)
        {
            List<szamlatukor> backlist = new List<szamlatukor>();
            using (kontir_elsoEntities wkdcx = new kontir_elsoEntities(ConnString))
            {
                string kerdarab = String.Empty;
                kerdarab += "select * from szamlatuk where iid = @p0";
                idoszakwidthparams idoszak = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid);
                string fokszampenztarbank =
                    penztar ? strproc.FindStringParam(idoszak.hpparam, "BPENZTARFOKSZAM", "") : strproc.FindStringParam(idoszak.hpparam, "DBANKFOKSZAM", "");
                kerdarab += Fokonyviszamok2like(fokszampenztarbank);
                kerdarab += " order by f01";
                var szamlatukorreports = wkdcx.Database.SqlQuery<szamlatukor>(kerdarab, iid);
                bool brogzitheto = true;
                foreach (var sammlatukoritemx in szamlatukorreports)
                {
                    // Unlike the method above, rows start as excluded, so only accounts that
                    // Penztarvagybank_e matches for "F" and that have a non-empty "R"+f01 setting
                    // are returned.
                    brogzitheto = false;
                    if (strproc.Penztarvagybank_e(sammlatukoritemx.f01, "F", iid))
                    {
                        brogzitheto = !string.IsNullOrEmpty(strproc.FindStringParam(idoszak.hpparam, "R" + sammlatukoritemx.f01, string.Empty));
                    }
                    if (brogzitheto)
                    {
                        szamlatukor x = new szamlatukor();
                        strproc.CloneObject(sammlatukoritemx, x);
                        backlist.Add(x);
                    }
                }
            }
            return backlist;
        }

        /// <summary>
        /// Reads the accounts named by the four VAT settings GAFAELA, HAFAELA, IAFAEVI and JAFAEVI,
        /// joined with ",". It queries the szamlatukor table by idoszak_azonosito on the shared
        /// wkdc context and returns the rows ordered by f01.
        /// </summary>
        public List<szamlatukor> AFAszamlaszamok(int iid)
        {
            string kerdarab = String.Empty;
            kerdarab += "select * from szamlatukor where idoszak_azonosito = @p0";
            idoszakwidthparams idoszak = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid);
            string fokszam = strproc.FindStringParam(idoszak.hpparam, "GAFAELA", "") + "," +
                strproc.FindStringParam(idoszak.hpparam, "HAFAELA", "") + "," +
                strproc.FindStringParam(idoszak.hpparam, "IAFAEVI", "") + "," +
                strproc.FindStringParam(idoszak.hpparam, "JAFAEVI", "");
            kerdarab += Fokonyviszamok2like(fokszam);
            kerdarab += " order by f01";
            var szamlatukorreports = wkdc.Database.SqlQuery<szamlatukor>(kerdarab, iid);
            return szamlatukorreports.ToList<szamlatukor>();
        }

        /// <summary>
        /// adott fokonyvi szamra van e kifosonyvi sor
        /// </summary>
        public bool FokonyviszamExistesnemosszesito(kontir_elsoEntities _wkdc, int iid, string f01)
        {
            // A null context falls back to the shared wkdc.
            kontir_elsoEntities wkdcx = _wkdc ?? wkdc;
            szamlatukor bb = EgySzamlatukoradatKiolvas(wkdcx, iid, f01);
            // True only when the account exists and its f00 flag is "index", the non-aggregate
            // accounts that the posting box offers. A missing account gives false.
            return bb != null && bb.f00 == "index";
        }


        #endregion
        #region fokonyv

        /// <summary>
        /// osszes fokonyvitorzs kiolvasasa a fokonyvi szamok alapjan
        /// </summary>
        public List<fokonyvitorzsertek> GettAllFokonyvitorzsertek(kontir_elsoEntities wkdcx, int iid)
        {
            // Returns every ledger row of period iid with four names read from derived parent
            // accounts. The first level is the first digit plus '0000', e.g. '31500' → '30000',
            // with '50000' → '10000' and '60000' → '20000'. The other levels use the first two
            // digits plus '010', e.g. '31500' → '31010', with 50000–50200 → '10010' and
            // 60000–60200 → '20010'.
            kontir_elsoEntities wkdcy = wkdcx ?? wkdc;
            string kerdarab = String.Empty;
            kerdarab += "select m.fokonyviszam , ";
            kerdarab += " (select ff.alszamnev from fokonyvitorzsertek ff where ff.fokonyviszam = ";
            kerdarab += " case ";
            kerdarab += " when m.fokonyviszam = '50000' then '10000' ";
            kerdarab += " when m.fokonyviszam = '60000' then '20000' ";
            kerdarab += " else substring(m.fokonyviszam,1,1)+'0000' ";
            kerdarab += " end  ";
            kerdarab += " and ff.isid = m.isid) elsoszint, ";
            kerdarab += " (select ff.alszamnev from fokonyvitorzsertek ff where ff.fokonyviszam =  ";
            kerdarab += " case ";
            kerdarab += " when m.fokonyviszam = '50000' then '10010' ";
            kerdarab += " when m.fokonyviszam = '50100' then '10010' ";
            kerdarab += " when m.fokonyviszam = '50200' then '10010' ";
            kerdarab += " when m.fokonyviszam = '60000' then '20010' ";
            kerdarab += " when m.fokonyviszam = '60100' then '20010' ";
            kerdarab += " when m.fokonyviszam = '60200' then '20010' ";
            kerdarab += " else substring(m.fokonyviszam,1,1)+substring(m.fokonyviszam,2,1)+'010' ";
            kerdarab += " end  ";
            kerdarab += " and ff.isid = m.isid) masodikszint, ";
            kerdarab += " (select ff.alszamnev from fokonyvitorzsertek ff where ff.fokonyviszam = ";
            kerdarab += " case ";
            kerdarab += " when m.fokonyviszam = '50000' then '10010' ";
            kerdarab += " when m.fokonyviszam = '50100' then '10010' ";
            kerdarab += " when m.fokonyviszam = '50200' then '10010' ";
            kerdarab += " when m.fokonyviszam = '60000' then '20010' ";
            kerdarab += " when m.fokonyviszam = '60100' then '20010' ";
            kerdarab += " when m.fokonyviszam = '60200' then '20010' ";
            kerdarab += " else substring(m.fokonyviszam,1,1)+substring(m.fokonyviszam,2,1)+'010' " ;
            kerdarab += " end  ";
            // This level repeats the second level's account mapping but matches ff.isid to @p0
            // instead of m.isid; both parameters receive iid.
            kerdarab += " and ff.isid = @p0) harmadiksint, ";
            kerdarab += " (select ff.alszamnev from fokonyvitorzsertek ff where ff.fokonyviszam =  " ;
            kerdarab += " case " ;
            kerdarab += " when m.fokonyviszam = '50000' then '10010' " ;
            kerdarab += " when m.fokonyviszam = '50100' then '10010' " ;
            kerdarab += " when m.fokonyviszam = '50200' then '10010' " ;
            kerdarab += " when m.fokonyviszam = '60000' then '20010' " ;
            kerdarab += " when m.fokonyviszam = '60100' then '20010' " ;
            kerdarab += " when m.fokonyviszam = '60200' then '20010' " ;
            kerdarab += " else substring(m.fokonyviszam,1,1)+substring(m.fokonyviszam,2,1)+'010' " ;
            kerdarab += " end  ";
            // Here ff.isid is compared with the first three characters of the account number.
            kerdarab += " and ff.isid = substring(m.fokonyviszam,1,3) " ;
            kerdarab += " ) negyediksint ";
            kerdarab += " from fokonyvitorzsertek m ";
            kerdarab += " where m.isid = @p1 ";
            // iid is passed twice, once for @p0 and once for @p1. Column aliases are mapped by
            // name onto fokonyvitorzsertek properties, and ToList runs the query before returning.
            var op = wkdcy.Database.SqlQuery<fokonyvitorzsertek>(kerdarab, iid, iid);
            return (op.ToList());

        }

        #endregion
    }
}
