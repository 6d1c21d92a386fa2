/*
 * Checks PDF output by reading the text back with PdfPig. hpbiz2pdf.Allnyomtat prints cash
 * vouchers in their copy counts into one file, and TPDFReport spreads a long table over pages.
 * Vouchers and rows are built in memory, so plain Facts run without a database.
 */
using System.Text.RegularExpressions;
using dotnetcommon;
using UglyToad.PdfPig;
using Xunit;

namespace penztardotnet.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Opens the PDF and returns each page's extracted text in page order. The document is
        /// disposed on return.
        /// </summary>
        internal static string[] Lapok(string fajl)
        {
            using var d = PdfDocument.Open(fajl);
            return d.GetPages().Select(p => p.Text).ToArray();
        }

        /// <summary>
        /// In the forint voucher the item's forint amount equals its gross amount.
        /// </summary>
        static penztarteteldisplay Tetel(string ebszam, string nev, decimal brutto) =>
            new penztarteteldisplay { partnerid = 0, ebszam = ebszam, megnevezes = nev, brutto_osszesen = brutto, brutto_osszesen_ft = brutto, edatum = new DateTime(2024, 3, 1) };

        [Fact]
        public void Allnyomtat_writes_every_voucher_in_its_copies_into_one_pdf()
        {
            var huf = new penztarfejdisplay
            {
                pbizszam = 1, bszam = 1, bszamstr = "KP-0001", devrovnev = "HUF", kiorbe = 0, kiadpeldany = 2, bevetpeldany = 1,
                pnev = "Kiss Anna", osszeg = 15000, bdatum = new DateTime(2024, 3, 1),
                tetelek = new List<penztarteteldisplay> { Tetel("E1", "Irodaszer", 10000), Tetel("E2", "Postaköltség", 5000) }
            };
            var eur = new penztarfejdisplay
            {
                pbizszam = 2, bszam = 2, bszamstr = "VP-0002", devrovnev = "EUR", kiorbe = 1, kiadpeldany = 3, bevetpeldany = 1,
                pnev = "Nagy Kft", osszeg = 40000, osszegdeviza = 100.5m, bdatum = new DateTime(2024, 3, 2),
                tetelek = new List<penztarteteldisplay> { Tetel("E3", "Előleg", 60), Tetel("E4", "Díj", 40.5m) }
            };
            // Allnyomtat fills this by ref with the path of the written file.
            string fname = null;

            Assert.True(new hpbiz2pdf().Allnyomtat(new List<penztarfejdisplay> { huf, eur }, ref fname));

            // The pages are joined, so counts cover the whole file.
            string szoveg = string.Concat(Lapok(fname));
            // Payments (kiorbe 0) print kiadpeldany copies, receipts bevetpeldany.
            Assert.Equal(2, Regex.Matches(szoveg, "Sorszám: KP-0001").Count);
            Assert.Single(Regex.Matches(szoveg, "Sorszám: VP-0002"));
            // Only the forint payment prints a second copy.
            Assert.Contains("2. példány", szoveg);
            // The forint voucher states its amount in figures and in words.
            Assert.Contains(string.Format(prgvar.numformategesz, 15000m) + "Ft", szoveg);
            Assert.Contains("Betűvel: tizenötezer forint", szoveg);
            // The payment names the receiver (Átvevő) and the receipt names the payer (Leadó). The
            // EUR amount uses numformat, the forint total numformategesz.
            foreach (var s in new[] { "Átvevő: Kiss Anna", "Irodaszer", "Postaköltség", string.Format(prgvar.numformategesz, 15000m),
                                      "Leadó: Nagy Kft", "Előleg", "Díj", string.Format(prgvar.numformat, 100.5m) })
                Assert.Contains(s, szoveg);
        }

        [Fact]
        public void A_list_longer_than_a_page_goes_on_with_its_headers_repeated()
        {
            var rep = new TPDFReport();
            rep.FoFejlec.listanev = "Próbalista";
            rep.FoFejlec.SzuroAdd("Időszak: 2024");
            rep.FoFejlecPrint();
            // Table 1 is the one drawn by TablazatSorRajzol(1, …).
            var t = rep.r[1];
            t.oszlopokszama = 2;
            t.szelesseg[0] = 30;
            t.szelesseg[1] = 70;
            t.fejlecadat[0] = "Azonosító";
            t.fejlecadat[1] = "Megnevezés";
            // 150 rows are enough to need more than one page.
            for (int i = 1; i <= 150; i++)
            {
                t.adat[0] = "T" + i.ToString("D3");
                t.adat[1] = "tétel";
                // The header flag is true only on the first row, yet each page checked below still
                // shows the header.
                rep.TablazatSorRajzol(1, i == 1);
            }
            // The report is finalised before saving; every page then carries the i/n page
            // numbering checked below.
            rep.Veglegesit();
            // With kellsave set, the file lands at rep.fname under TPDFReport.ListaDir.
            rep.kellsave = true;
            byte[] bajtok = null;
            rep.pdfSave(ref bajtok);

            var lapok = Lapok(rep.fname);
            Assert.StartsWith(TPDFReport.ListaDir, rep.fname);
            Assert.True(lapok.Length > 1);
            for (int i = 0; i < lapok.Length; i++)
            {
                Assert.Contains("Próbalista", lapok[i]);
                Assert.Contains("AzonosítóMegnevezés", lapok[i]);
                Assert.Contains($"{i + 1}/{lapok.Length}. oldal", lapok[i]);
            }
            // Rows collected across pages must be exactly T001 to T150 in order, with none lost or
            // doubled at page breaks.
            var sorok = lapok.SelectMany(l => Regex.Matches(l, @"T\d{3}").Select(m => m.Value)).ToList();
            Assert.Equal(Enumerable.Range(1, 150).Select(i => "T" + i.ToString("D3")), sorok);
        }
    }
}
