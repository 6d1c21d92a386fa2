/*
 * Produces the daily cash report in two forms: a voucher summary with a running balance, and an
 * item listing that expands each voucher into its lines. Each form goes either to a PDF report or
 * to a CSV file, chosen by par.output. Both methods prepare the output before the progress dialog,
 * draw rows inside ProgressDialog.Execute, where every step reports progress and can be cancelled,
 * and save after the dialog returns. The summary method accumulates balances and rounding sums
 * into the Listaparams object, and they remain in par after the call.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Windows;
using System.Data.Sql;
using System.Data.OleDb;
using System.Data.Common;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using Microsoft.Win32;
using penztardotnet.ProgressDialog;
using System.Xml.XPath;
using System.Data.Entity.Validation;

namespace penztardotnet
{
	public partial class penztardataprovider
	{
		/// <summary>
		/// Writes the voucher summary. par.egy is the running balance and is never reset here, so
		/// its value on entry is where the balance starts. bossz, kossz, bevetkerekossz and
		/// kiadkerekossz likewise add onto whatever they hold on entry.
		/// </summary>
		private void NapiJelentesListaminta(kontir_elsoEntities wkdcx, Listaparams par, ObservableCollection<Napilistaadat> observable)
		{
			TPDFReport PDFReport = new TPDFReport();
			bool b1 = true;
			string altparam = string.Empty;
			if (par.output == Printout.PDF)
			{
				altparam = GetLogika(par.logikaid);
				// Unless the "all" option text was chosen, the from-date string is parsed into
				// datumszallitoanaltol before the headers are filled. An unparseable string leaves
				// the earlier date in place.
				if (par.tolstr != mlang.mlg("Az összes vizsgálata", "All study", null))
				{
					System.Nullable<DateTime> dt = StringProcess.StrToDatetime(par.tolstr);
					if (dt != null) par.datumszallitoanaltol = (System.DateTime)dt;
				}
				// The PDF layout is loaded only when intervallumosszegzes is 0. A missing layout
				// for listakod aborts with NincsPDFBeallitasHiba before any row is drawn.
				if (par.intervallumosszegzes == 0)
				{
					if (!PDFReport.LoadDefSetting(par.listakod, false, 0, string.Empty)) throw new NincsPDFBeallitasHiba(1);

					PDFReport.Inicializal(true, par.kepernyore);
					pdflistafejlecekkitolt(wkdcx, ref PDFReport, par, altparam);
					NapiJelentesOszlopokbeallit(par, PDFReport);
				}
			}
			bool elso = true;
			// Opening balance printed on the first row. In detailed mode it is replaced by each
			// day's closing balance, so every day's page opens where the previous day ended.
			var nyitokovet = par.nyitoegyenleg;

			// Denominator for the progress percentage, which uses integer division: a=3 and jx=8
			// give 300/8 = 37.
			int jx = observable.Count;
			bool bbreak = false;
			ProgressDialog.ProgressDialog.Execute(null, string.Empty, (bw, we) =>
			{
				int a = 0;
				if (par.output == Printout.PDF)
				{
					if (par.reszletes)
					{
						// Distinct keeps dates in the order they first appear, so pages follow the
						// collection's order rather than a sorted order.
						var datumok = observable.Select(c => c.bdatum).Distinct();
						foreach (DateTime ditem in datumok)
						{
							b1 = true;
							// Every date after the first starts a new page. The header filters are
							// cleared and rebuilt with par carrying this page's date, so the
							// header matches the day.
							if (!elso)
							{
								PDFReport.Ujoldal();
								par.datumszallitoanaltol = ditem;
								PDFReport.FoFejlec.szurok.Clear();
								pdflistafejlecekkitolt(wkdcx, ref PDFReport, par, altparam);
							}
							int i = 1;
							// The opening-balance row uses style 2 on the name and balance
							// columns. The styles are reset to 0 after drawing so the item rows
							// that follow use style 0.
							PDFReport.r[1].cfontsstyle[3] = 2;
							PDFReport.r[1].cfontsstyle[6] = 2;
							PDFReport.r[1].adat[3] = StringProcess.StringResource(154522);//"NYITÓ EGYENLEG"
							PDFReport.r[1].adat[6] = string.Format(prgvar.numformat, nyitokovet);
							PDFReport.TablazatSorRajzol(1, b1);
							b1 = false;
							// r[1] is one shared row buffer, so it is cleared to keep the
							// opening-balance text out of the first item row.
							for (int y = 0; y < PDFReport.r[1].oszlopokszama; y++) PDFReport.r[1].adat[y] = string.Empty;
							PDFReport.r[1].cfontsstyle[3] = 0;
							PDFReport.r[1].cfontsstyle[6] = 0;

							// All rows here share one date and LINQ OrderBy is stable, so rows
							// keep their collection order within the day.
							var nd = observable.Where(c => c.bdatum == ditem).OrderBy(c => c.bdatum);
							foreach (Napilistaadat r in nd)
							{
								for (int y = 0; y < PDFReport.r[1].oszlopokszama; y++) PDFReport.r[1].adat[y] = string.Empty;
								PDFReport.r[1].adat[0] = i++.ToString() + StringProcess.StringResource(49110);//"."
								PDFReport.r[1].adat[1] = (r.storno == 1 ? StringProcess.StringResource(107346) : string.Empty);//"(TÖRÖLT TÉTEL!)"
								PDFReport.r[1].adat[2] = r.bszamstr;
								PDFReport.r[1].adat[3] = r.partnernev;
								int kerekitve = 0;
								// kiorbe 1 fills the income column and kiorbe 0 the expense
								// column. A storno row is still printed, with its marker, but
								// changes no total. For biztipus 1 the whole amount is subtracted
								// from the rounding sum; for any other type the result of
								// otforintramennyitkerekit is added.
								if (r.kiorbe == 1)
								{
									PDFReport.r[1].adat[4] = string.Format(prgvar.numformat, r.bevetel);
									if (r.storno == 0)
									{
										par.egy += r.bevetel;
										par.bossz += r.bevetel; 
										if (r.biztipus != 1)
										{
											kerekitve = strproc.otforintramennyitkerekit((int)r.bevetel);
											par.bevetkerekossz += kerekitve;
										}
										else
										{
											kerekitve = (int)r.bevetel;
											par.bevetkerekossz -= kerekitve;
										}
									}
								}
								if (r.kiorbe == 0) 
								{
									PDFReport.r[1].adat[5] = string.Format(prgvar.numformat, r.kiadas);
									if (r.storno == 0)
									{
										par.egy -= r.kiadas;
										par.kossz += r.kiadas;
										if (r.biztipus != 1)
										{
											kerekitve = strproc.otforintramennyitkerekit((int)r.kiadas);
											par.kiadkerekossz += kerekitve;
										}
										else
										{
											kerekitve = (int)r.kiadas;
											par.kiadkerekossz -= kerekitve;
										}
									}
								}
								// Running balance after this row. If par.egy enters at 1000, an
								// income of 250 shows 1250, a following non-storno expense of 100
								// shows 1150, and a storno row after that still shows 1150.
								PDFReport.r[1].adat[6] = string.Format(prgvar.numformat, par.egy);
								// The rounding column is filled only when the currency name equals
								// the HUF resource and biztipus is not 1. Otherwise it stays empty
								// from the clearing above.
								if (par.devrovnev == StringProcess.StringResource(49116) && r.biztipus != 1) //"HUF"
								{
									PDFReport.r[1].adat[7] = string.Format(prgvar.numformategesz, kerekitve);
								}
								PDFReport.TablazatSorRajzol(1, b1);
								b1 = false;
							}
							// This day's closing balance becomes the next page's opening row; a
							// day ending at 1150 opens the next day with 1150.
							nyitokovet = par.egy;
							// Footer for this day, with the last flag false.
							NapiJelentesoldalzaroadatok(par, PDFReport, b1, false);
							elso = false;

							// Progress is reported once per day here. A cancellation sets bbreak
							// and stops before the next date, after this day's footer is already
							// drawn.
							a++;
							if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), StringProcess.StringResource(154466), a, jx))
							{
								bbreak = true;
								break;
							}
						}
					}
					else
					{
						// One continuous table for all days. Column 2 holds the voucher date, so
						// every later column sits one place to the right of the detailed layout,
						// and the opening row uses columns 4 and 7.
						System.Int32 i = 1;
						PDFReport.r[1].cfontsstyle[4] = 2;
						PDFReport.r[1].cfontsstyle[7] = 2;
						PDFReport.r[1].adat[4] = StringProcess.StringResource(154522);//"NYITÓ EGYENLEG"
						PDFReport.r[1].adat[7] = string.Format(prgvar.numformat, nyitokovet);
						PDFReport.TablazatSorRajzol(1, b1);
						b1 = false;
						for (int y = 0; y < PDFReport.r[1].oszlopokszama; y++) PDFReport.r[1].adat[y] = string.Empty;
						PDFReport.r[1].cfontsstyle[4] = 0;
						PDFReport.r[1].cfontsstyle[7] = 0;
						foreach (Napilistaadat r in observable)
						{
							for (int y = 0; y < PDFReport.r[1].oszlopokszama; y++) PDFReport.r[1].adat[y] = string.Empty;
							PDFReport.r[1].adat[0] = i++.ToString() + StringProcess.StringResource(49110);//"."
							PDFReport.r[1].adat[1] = (r.storno == 1 ? StringProcess.StringResource(107346) : string.Empty);//"(TÖRÖLT TÉTEL!)"
							PDFReport.r[1].adat[2] = r.bdatum.ToShortDateString();
							PDFReport.r[1].adat[3] = r.bszamstr;
							PDFReport.r[1].adat[4] = r.partnernev;
							int kerekitve = 0;
							if (r.kiorbe == 1)
							{
								PDFReport.r[1].adat[5] = string.Format(prgvar.numformat, r.bevetel);
								if (r.storno == 0)
								{
									par.egy += r.bevetel;
									par.bossz += r.bevetel;
									if (r.biztipus != 1)
									{
										kerekitve = strproc.otforintramennyitkerekit((int)r.bevetel);
										par.bevetkerekossz += kerekitve;
									}
									else
									{
										kerekitve = (int)r.bevetel;
										par.bevetkerekossz -= kerekitve;
									}
								}
							}
							if (r.kiorbe == 0) 
							{
								PDFReport.r[1].adat[6] = string.Format(prgvar.numformat, r.kiadas);
								if (r.storno == 0)
								{
									par.egy -= r.kiadas;
									par.kossz += r.kiadas;
									if (r.biztipus != 1)
									{
										kerekitve = strproc.otforintramennyitkerekit((int)r.kiadas);
										par.kiadkerekossz += kerekitve;
									}
									else
									{
										kerekitve = (int)r.kiadas;
										par.kiadkerekossz -= kerekitve;
									}
								}
							}
							PDFReport.r[1].adat[7] = string.Format(prgvar.numformat, par.egy);
							if (par.devrovnev == StringProcess.StringResource(49116) && r.biztipus != 1) //"HUF"
							{
								PDFReport.r[1].adat[8] = string.Format(prgvar.numformategesz, kerekitve);
							}
							PDFReport.TablazatSorRajzol(1, b1);
							b1 = false;

							a++;
							if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), StringProcess.StringResource(154466), a, jx))
							{
								bbreak = true;
								break;
							}
						}
						// The single footer is drawn with the last flag true, also when the loop
						// was cancelled.
						NapiJelentesoldalzaroadatok(par, PDFReport, b1, true);
					}
				}
				else
				{
					// The CSV output skips storno rows entirely and computes no rounding sums; it
					// writes only the amounts and the running balance.
					csvcreate csv = new csvcreate();
					csv.Listakod = par.listakod;
					par.pdffilename = csv.filename;

					short celsor=1;
					csv.Cellamodi(celsor++, StringProcess.StringResource(50566), csvCellState.texString);//"Datum"
					csv.Cellamodi(celsor++, StringProcess.StringResource(154566), csvCellState.texString);//"Bizonylatszám"
					csv.Cellamodi(celsor++, StringProcess.StringResource(50580), csvCellState.texString);//"Megnevezés"
					csv.Cellamodi(celsor++, StringProcess.StringResource(103348), csvCellState.texString);//"Bevétel"
					csv.Cellamodi(celsor++, StringProcess.StringResource(103366), csvCellState.texString);//"Kiadás"
					csv.Cellamodi(celsor++, StringProcess.StringResource(69932), csvCellState.texString);//"Egyenleg"
					csv.Write(true);
					celsor = 1;
					csv.Cellamodi(celsor++, "", csvCellState.texString);
					csv.Cellamodi(celsor++, "", csvCellState.texString);
					csv.Cellamodi(celsor++, StringProcess.StringResource(154522), csvCellState.texString);//"NYITÓ EGYENLEG"
					csv.Cellamodi(celsor++, "", csvCellState.texString);
					csv.Cellamodi(celsor++, "", csvCellState.texString);
					// The opening balance is written as a numeric cell, not as text.
					csv.Cellamodi(celsor++, nyitokovet);
					csv.Write(true);
					foreach (Napilistaadat r in observable)
					{
						if (r.storno == 0)
						{
							celsor = 1;
							csv.Cellamodi(celsor++, r.bdatum); //"Datum"
							csv.Cellamodi(celsor++, r.bszamstr, csvCellState.texString); //"Bizonylatszám"
							csv.Cellamodi(celsor++, r.partnernev, csvCellState.texString); //"Megnevezés"
							csv.Cellamodi(celsor++, r.bevetel);	//"Bevétel"
							csv.Cellamodi(celsor++, r.kiadas); //"Kiadás"
							// Both amounts are applied without checking kiorbe, so each row adds
							// bevetel and subtracts kiadas as stored.
							par.egy += r.bevetel;
							par.egy -= r.kiadas;
							csv.Cellamodi(celsor++, par.egy);//"Egyenleg"
							csv.Write(true);
						}
						// Storno rows also count toward progress, so a reaches jx only after every
						// row has been visited.
						a++;
						if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), StringProcess.StringResource(154466), a, jx))
						{
							bbreak = true;
							break;
						}
					}
					// Save also runs after a cancellation, keeping the rows written up to that
					// point.
					csv.Save();
				}
			});
			// The PDF is saved after the dialog returns, whether or not the loop was cancelled.
			if (par.output == Printout.PDF) NapiJelentesMent(par, PDFReport);
		}

		/// <summary>
		/// Writes the item listing: one line per voucher followed by its item lines. In the CSV
		/// output the voucher fields and the item fields share one line.
		/// </summary>
		private void NapiJelentesTetelLista(kontir_elsoEntities _wkdc, Listaparams par, ObservableCollection<Teteleslistaadat> observable)
		{
			TPDFReport PDFReport = new TPDFReport();
			bool b1 = true;
			short oszi = 1;
			csvcreate csv = null;
			if (par.output == Printout.PDF)
			{
				// A missing PDF layout for listakod aborts with NincsPDFBeallitasHiba before the
				// dialog opens.
				if (!PDFReport.LoadDefSetting(par.listakod, false, 0, "")) throw new NincsPDFBeallitasHiba(1);

				PDFReport.Inicializal(true, par.kepernyore);
				string altparam = GetLogika(par.logikaid);
				pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, altparam);
				NapiJelentesTetelOszlopok(PDFReport);
			}
			else
			{
				// The CSV header row is written once, before the loop, and later rows append under
				// it.
				csv = new csvcreate();
				csv.Listakod = par.listakod;
				par.pdffilename = csv.filename;

				csv.Cellamodi(oszi++, StringProcess.StringResource(50566), csvCellState.texString);//"Datum"
				csv.Cellamodi(oszi++, StringProcess.StringResource(154566), csvCellState.texString);//"Bizonylatszám"
				csv.Cellamodi(oszi++, StringProcess.StringResource(50580), csvCellState.texString);//"Megnevezés"
				csv.Cellamodi(oszi++, StringProcess.StringResource(103348), csvCellState.texString);//"Bevétel"
				csv.Cellamodi(oszi++, StringProcess.StringResource(103366), csvCellState.texString);//"Kiadás"
				csv.Cellamodi(oszi++, StringProcess.StringResource(69932), csvCellState.texString);//"Egyenleg"
				csv.Write(true);
			}

			int jx = observable.Count;
			bool bbreak = false;
			ProgressDialog.ProgressDialog.Execute(null, string.Empty, (bw, we) =>
			{
				int a = 0;
				// elsotetel marks the first item line of the current voucher in the CSV output.
				bool elsotetel = false;
				foreach (Teteleslistaadat d in observable)
				{
					if (par.output == Printout.PDF)
					{
						for (int y = 0; y < PDFReport.r[1].oszlopokszama; y++) PDFReport.r[1].adat[y] = string.Empty;
						PDFReport.r[1].adat[0] = d.bdatum.ToShortDateString();
						PDFReport.r[1].adat[1] = d.bszamstr;
						PDFReport.r[1].adat[2] = d.partnernev;
						PDFReport.r[1].adat[3] = (d.storno == 1 ? StringProcess.StringResource(107346) : string.Empty);//"(TÖRÖLT TÉTEL!)"
						PDFReport.r[1].adat[4] = string.Format(prgvar.numformat, d.brutto);
						PDFReport.TablazatSorRajzol(1, b1);
						PDFReport.Soremeles(2);
						// Items are fetched separately for each voucher by penztarfejid, so a long
						// list makes one fetch per voucher.
						var penztarfejlist = GetallPenztartetel(_wkdc, d.penztarfejid);
						// b2 marks the first item row of each voucher's sub-table and is reset for
						// every voucher.
						bool b2 = true;
						foreach (penztarteteldisplay ax in penztarfejlist)
						{
							for (int y = 0; y < PDFReport.r[2].oszlopokszama; y++) PDFReport.r[2].adat[y] = string.Empty;
							PDFReport.r[2].adat[0] = ax.edatum.ToShortDateString();
							PDFReport.r[2].adat[1] = ax.ebszam;
							PDFReport.r[2].adat[2] = ax.sorszam;
							// partnerid 0 means no partner is linked, so the item's own name is
							// shown instead of the partner name.
							PDFReport.r[2].adat[3] = (ax.partnerid == 0 ? ax.megnevezes : ax.pnev);
							PDFReport.r[2].adat[4] = ax.mgj;
							// For the HUF currency name the forint total is printed; for any other
							// currency the currency total is printed.
							PDFReport.r[2].adat[5] = string.Format(prgvar.numformat, (par.devrovnev == StringProcess.StringResource(49116) ? ax.brutto_osszesen_ft : ax.brutto_osszesen)); //"HUF"
							// The exchange rate is shown only for foreign currency, when
							// par.bevetel is set and the voucher's biztipus is not 3.
							if (par.devrovnev != StringProcess.StringResource(49116) && par.bevetel && d.biztipus != 3)
								PDFReport.r[2].adat[6] = string.Format(prgvar.numformat4, ax.arfolyam);
							PDFReport.TablazatSorRajzol(2, b2);
							b2 = false;
						}
					}
					else
					{
						// A voucher with no items writes no CSV line at all.
						elsotetel = true;
						var penztarfejlist = GetallPenztartetel(_wkdc, d.penztarfejid);
						foreach (penztarteteldisplay ax in penztarfejlist)
						{
							oszi = 1;
							if (elsotetel)
							{
								csv.Cellamodi(oszi++, d.bdatum.ToShortDateString(), csvCellState.texString);
								csv.Cellamodi(oszi++, d.bszamstr, csvCellState.texString);
								csv.Cellamodi(oszi++, d.partnernev, csvCellState.texString);
								csv.Cellamodi(oszi++, (d.storno == 1 ? StringProcess.StringResource(107346) : string.Empty), csvCellState.texString);//"(TÖRÖLT TÉTEL!)"
								csv.Cellamodi(oszi++, d.brutto);
								elsotetel = false;
							}
							else
							{
								csv.Cellamodi(oszi++, string.Empty, csvCellState.texString);
								csv.Cellamodi(oszi++, string.Empty, csvCellState.texString);
								csv.Cellamodi(oszi++, string.Empty, csvCellState.texString);
								csv.Cellamodi(oszi++, string.Empty, csvCellState.texString);
								csv.Cellamodi(oszi++, string.Empty, csvCellState.texString);
							}
							csv.Cellamodi(oszi++, ax.edatum.ToShortDateString(), csvCellState.texString);
							csv.Cellamodi(oszi++, ax.ebszam, csvCellState.texString);
							// The serial-number column is written only when sorszamis is set. When
							// it is off, every later column moves one place left.
							if (par.sorszamis) 
								csv.Cellamodi(oszi++, ax.sorszam, csvCellState.texString);
							csv.Cellamodi(oszi++, (ax.partnerid == 0 ? ax.megnevezes : ax.pnev), csvCellState.texString);
							csv.Cellamodi(oszi++, ax.mgj, csvCellState.texString);
							csv.Cellamodi(oszi++, (par.devrovnev == StringProcess.StringResource(49116) ? ax.brutto_osszesen_ft : ax.brutto_osszesen)); //"HUF"
							if (par.devrovnev != StringProcess.StringResource(49116) && par.bevetel && d.biztipus != 3)
								csv.Cellamodi(oszi++, ax.arfolyam);
							csv.Write(true);
						}
					}
					a++;
					if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), StringProcess.StringResource(154466), a, jx))
					{
						bbreak = true;
						break;
					}
				}
			});
			// Output is saved after the dialog closes, including after a cancellation; the PDF
			// goes through NapiJelentesMent and the CSV through Save.
			if (par.output == Printout.PDF) NapiJelentesMent(par, PDFReport); else csv.Save();
		}
	}
}
