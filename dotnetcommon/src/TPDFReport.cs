using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace dotnetcommon
{
    /// <summary>Alignment override of a cell; JobbraCelba right-aligns it whatever igazitas says.</summary>
    public enum AlignType { Nincs, JobbraCelba }

    /// <summary>
    /// Row template of a report: oszlopokszama columns, szelesseg in percent of the table width,
    /// the table (tablaszelesseg, balmargo) in percent of the printable width; igazitas 0 left,
    /// 1 centre, 2 right; font styles are flags (1 bold, 2 italic) of the row and of each cell.
    /// </summary>
    public class TPDFSor
    {
        const int Max = 20;
        public int fontsize = 9, fontstyle, fejfontstyle, oszlopokszama;
        public double balmargo, tablaszelesseg = 100, newlap;
        public string[] fejlecadat = new string[Max], adat = new string[Max];
        public double[] szelesseg = new double[Max];
        public int[] igazitas = new int[Max], cfontsstyle = new int[Max], cfejfontsstyle = new int[Max];
        public AlignType[] obj_align = new AlignType[Max];
        internal int fejleclap;
    }

    /// <summary>Page header of a list: title, filter lines and the tables the list reads.</summary>
    public class TFoFejlec
    {
        public string tablak, listanev;
        public List<string> szurok = new List<string>();
        public void SzuroAdd(string szuro) => szurok.Add(szuro);
    }

    /// <summary>
    /// Report page model drawn with PDFsharp. Lengths are millimetres. Position is the height of
    /// the drawing line above the bottom edge, so it decreases down the page; a page is begun by
    /// the first drawing on it.
    /// </summary>
    public class TPDFReport
    {
        const double PT = 72 / 25.4;
        /// <summary>Folder of a report saved with no fname; the program sets its list folder.</summary>
        public static string ListaDir = Path.GetTempPath();
        static readonly XGraphics mero = XGraphics.CreateMeasureContext(new XSize(1000, 1000), XGraphicsUnit.Point, XPageDirection.Downwards, null);

        public string fname, cegnev, regfelh, PRGNEV, PRGVER;
        public int Oldaltipus, Fonttipus;
        public bool Oldalszamkell = true, kellsave, bujlap = true;
        public double Felsomargo = 10, Alsomargo = 10, Balmargo = 10, Jobbmargo = 10, hplineposition;
        public TFoFejlec FoFejlec = new TFoFejlec();
        public TPDFSor[] r = Enumerable.Range(0, 10).Select(i => new TPDFSor()).ToArray();

        PdfDocument doc;
        XGraphics gfx;
        readonly List<XGraphics> lapok = new List<XGraphics>();
        double? pos;
        int listakod, oszlop, cellasor = -1;
        bool fofejlecvolt;

        static TPDFReport()
        {
            if (OperatingSystem.IsWindows()) GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            else GlobalFontSettings.FontResolver ??= new DejaVuFontResolver();
        }

        public TPDFReport() : this(null, false) { }

        /// <summary>dllPath named the native library of the former PDF engine; PDFsharp needs none.</summary>
        public TPDFReport(string dllPath, bool kepernyore) => Inicializal(true, kepernyore);

        /// <summary>Starts a new document (uj) and saves to file unless it is for the screen.</summary>
        public void Inicializal(bool uj, bool kepernyore)
        {
            if (uj || doc == null)
            {
                doc = new PdfDocument();
                lapok.Clear();
                gfx = null;
                pos = null;
                fofejlecvolt = false;
                foreach (var t in r) t.fejleclap = 0;
            }
            kellsave = !kepernyore;
        }

        /// <summary>Page settings of list listakod; false when there is no such list.</summary>
        public bool LoadDefSetting(int listakod, bool fekvo, int fonttipus, string fajlnev)
        {
            this.listakod = listakod;
            Oldaltipus = fekvo ? 1 : 0;
            Fonttipus = fonttipus;
            if (!string.IsNullOrEmpty(fajlnev)) fname = fajlnev;
            return listakod > 0;
        }

        /// <summary>A4; Oldaltipus 1 is landscape (fekvő).</summary>
        public double PageHeight() => Oldaltipus == 1 ? 210 : 297;
        double PageWidth => Oldaltipus == 1 ? 297 : 210;
        public double Position { get => pos ?? PageHeight() - Felsomargo; set => pos = value; }
        public double Lapbalszel => Balmargo;
        public double Lapjobbszel => PageWidth - Jobbmargo;
        public int AktualisOldalszam => doc.PageCount + (gfx == null ? 1 : 0);
        /// <summary>True when the next row of template 1 (after one still gathered by Cellamodi) no longer fits.</summary>
        public bool kellujaldal => Position - TablazatSorMaxHeight(1) * (cellasor >= 0 ? 2 : 1) < Alsomargo;

        XGraphics G
        {
            get
            {
                if (gfx == null)
                {
                    var lap = doc.AddPage();
                    lap.Width = XUnit.FromMillimeter(PageWidth);
                    lap.Height = XUnit.FromMillimeter(PageHeight());
                    lapok.Add(gfx = XGraphics.FromPdfPage(lap));
                }
                return gfx;
            }
        }

        double Y(double p) => (PageHeight() - p) * PT;

        XFont Font(int meret, int stilus) =>
            new XFont(new[] { "Arial", "Times New Roman", "Courier New" }[Math.Clamp(Fonttipus, 0, 2)], meret, (XFontStyleEx)(stilus & 3));

        static List<string> Tordel(string s, XFont f, double szel)
        {
            var sorok = new List<string>();
            foreach (var bekezdes in (s ?? "").Split('\n'))
            {
                string sor = "";
                foreach (var szo in bekezdes.Split(' '))
                {
                    string uj = sor.Length == 0 ? szo : sor + " " + szo;
                    if (sor.Length > 0 && mero.MeasureString(uj, f).Width > szel * PT)
                    {
                        sorok.Add(sor);
                        uj = szo;
                    }
                    sor = uj;
                }
                sorok.Add(sor);
            }
            return sorok;
        }

        /// <summary>Height of one row of t with the given cells, drawn at Position (below a 1.5 mm gap for rules) when rajzol.</summary>
        double Sor(TPDFSor t, string[] cellak, int stilus, int[] cstilus, bool rajzol)
        {
            double szel = (Lapjobbszel - Lapbalszel) * t.tablaszelesseg / 100;
            double x = Lapbalszel + (Lapjobbszel - Lapbalszel) * t.balmargo / 100, mag = 0;
            for (int i = 0; i < t.oszlopokszama; x += szel * t.szelesseg[i++] / 100)
            {
                double w = szel * t.szelesseg[i] / 100 - 1;
                if (w <= 0) continue;
                var f = Font(t.fontsize, stilus | cstilus[i]);
                var sorok = Tordel(cellak[i], f, w);
                double lh = f.GetHeight() / PT;
                mag = Math.Max(mag, sorok.Count * lh);
                var fmt = t.obj_align[i] == AlignType.JobbraCelba ? XStringFormats.TopRight
                    : new[] { XStringFormats.TopLeft, XStringFormats.TopCenter, XStringFormats.TopRight }[Math.Clamp(t.igazitas[i], 0, 2)];
                for (int k = 0; rajzol && k < sorok.Count; k++)
                    if (sorok[k].Length > 0)
                        G.DrawString(sorok[k], f, XBrushes.Black, new XRect((x + 0.5) * PT, Y(Position - 1.5 - k * lh), w * PT, lh * PT), fmt);
            }
            return mag + 1.5;
        }

        public double TablazatSorMaxHeight(int sor) => Sor(r[sor], r[sor].adat, r[sor].fontstyle, r[sor].cfontsstyle, false);

        /// <summary>
        /// Draws row template sor, below its column header when fejlec. A row that does not fit
        /// above the bottom margin, or whose newlap is set, goes on a new page, where the list's
        /// page header and the column header of a table that has one come again.
        /// </summary>
        public void TablazatSorRajzol(int sor, bool fejlec)
        {
            var t = r[sor];
            double fm = fejlec ? Sor(t, t.fejlecadat, t.fejfontstyle, t.cfejfontsstyle, false) : 0;
            if (gfx != null && (t.newlap != 0 || Position - fm - TablazatSorMaxHeight(sor) < Alsomargo))
            {
                Ujoldal();
                if (fofejlecvolt) FoFejlecPrint();
                fejlec |= t.fejleclap > 0;
            }
            t.newlap = 0;
            if (fejlec)
            {
                Position -= Sor(t, t.fejlecadat, t.fejfontstyle, t.cfejfontsstyle, true);
                Vonalrajzol((int)t.balmargo, (int)(t.balmargo + t.tablaszelesseg));
                t.fejleclap = AktualisOldalszam;
            }
            Position -= Sor(t, t.adat, t.fontstyle, t.cfontsstyle, true);
        }

        /// <summary>Draws template sor with its column header at the top of each page and clears its cells.</summary>
        void Sorki(int sor)
        {
            var t = r[sor];
            TablazatSorRajzol(sor, t.fejleclap != AktualisOldalszam && t.fejlecadat.Take(t.oszlopokszama).Any(s => !string.IsNullOrEmpty(s)));
            Array.Clear(t.adat);
            oszlop = 0;
        }

        public void Ujoldal()
        {
            Cellazar();
            gfx = null;
            pos = null;
            bujlap = true;
        }

        public void Soremeles(double mm) => Position -= mm;

        /// <summary>Horizontal rule at Position from tol to ig percent of the printable width.</summary>
        public void Vonalrajzol(int tol, int ig) =>
            VizVonalrajzolPozicioba(Position, Lapbalszel + (Lapjobbszel - Lapbalszel) * tol / 100, Lapbalszel + (Lapjobbszel - Lapbalszel) * ig / 100);

        public void VizVonalrajzolPozicioba(double p, double x1, double x2)
        {
            G.DrawLine(XPens.Black, x1 * PT, Y(p), x2 * PT, Y(p));
            hplineposition = p;
        }

        public void FuggVonalrajzolPozicioba(double p1, double p2, double x) => G.DrawLine(XPens.Black, x * PT, Y(p1), x * PT, Y(p2));

        /// <summary>Text in the middle of the page between heights p1 and p2, over what is there.</summary>
        public void HPLapkozepereszovegRajzol(double p1, double p2, string szoveg) =>
            G.DrawString(szoveg, Font(14, 1), XBrushes.Gray, new XRect(Lapbalszel * PT, Y(p1), (Lapjobbszel - Lapbalszel) * PT, (p1 - p2) * PT), XStringFormats.Center);

        void LapraIr(int lap, string szoveg, double p, XStringFormat fmt) =>
            lapok[lap - 1].DrawString(szoveg, Font(7, 0), XBrushes.Black, new XRect(Lapbalszel * PT, Y(p), (Lapjobbszel - Lapbalszel) * PT, 10), fmt);

        /// <summary>Numbers pages kezdoldal..vegoldal of one voucher copy from elso, at the top right.</summary>
        public void HPBizVeglegesit(int kezdoldal, int vegoldal, int elso, string elotag, string azon)
        {
            for (int i = kezdoldal; i <= Math.Min(vegoldal, doc.PageCount); i++)
                LapraIr(i, elotag + (i - kezdoldal + elso) + "/" + (vegoldal - kezdoldal + elso) + ". oldal", PageHeight() - Felsomargo / 2, XStringFormats.TopRight);
        }

        /// <summary>Closes the list: page footers with the program and, when asked, page numbers.</summary>
        public void Veglegesit()
        {
            Cellazar();
            for (int i = 1; i <= doc.PageCount; i++)
            {
                LapraIr(i, $"{PRGNEV} {PRGVER} {regfelh}".Trim(), Alsomargo * 0.6, XStringFormats.TopLeft);
                if (Oldalszamkell) LapraIr(i, $"{i}/{doc.PageCount}. oldal", Alsomargo * 0.6, XStringFormats.TopRight);
            }
        }

        /// <summary>One full-width line of text drawn at Position, which moves below it.</summary>
        void Szovegsor(string szoveg, int meret, int stilus, int igazitas)
        {
            var t = new TPDFSor { oszlopokszama = 1, fontsize = meret };
            t.szelesseg[0] = 100;
            t.igazitas[0] = igazitas;
            t.adat[0] = szoveg;
            Position -= Sor(t, t.adat, stilus, t.cfontsstyle, true);
        }

        /// <summary>Prints the page header: company and date, the list title, its filter lines.</summary>
        public void FoFejlecPrint()
        {
            double p = Position;
            Szovegsor(cegnev, 8, 1, 0);
            Position = p;
            Szovegsor(DateTime.Now.ToString("yyyy.MM.dd HH:mm"), 8, 1, 2);
            Szovegsor(FoFejlec.listanev, 12, 1, 1);
            foreach (var szuro in FoFejlec.szurok) Szovegsor(szuro, 8, 0, 0);
            Vonalrajzol(0, 100);
            Soremeles(1);
            fofejlecvolt = true;
            bujlap = false;
        }

        /// <summary>Cell oszlop of row sor of template 1; the row is drawn when another row begins.</summary>
        public void Cellamodi(int sor, short oszlop, string szoveg)
        {
            if (sor != cellasor) Cellazar();
            cellasor = sor;
            r[1].adat[oszlop] = szoveg;
        }

        void Cellazar()
        {
            if (cellasor < 0) return;
            cellasor = -1;
            Sorki(1);
        }

        /// <summary>Begins a row of template 1; cells follow column 0, the indent column, shifted by szint.</summary>
        public void Ujsorkezd(int szint)
        {
            Cellazar();
            Array.Clear(r[1].adat);
            oszlop = szint + 1;
        }

        public void Cellakiiro(string szoveg) => r[1].adat[oszlop++] = szoveg;

        public void Cellakiiro(object ertek, int igazitas)
        {
            r[1].igazitas[oszlop] = igazitas;
            Cellakiiro(Convert.ToString(ertek));
        }

        public void Ujsorvege() => Sorki(1);

        /// <summary>Rule above the first row of a table built with smodosit.</summary>
        public void falrajzol() => Vonalrajzol(0, 100);

        /// <summary>Next cell of template 1 (bold when felkover); kiir draws the row.</summary>
        public void smodosit(string szoveg, bool felkover, System.Drawing.StringAlignment igazitas)
        {
            r[1].cfontsstyle[oszlop] = felkover ? 1 : 0;
            r[1].igazitas[oszlop] = (int)igazitas;
            r[1].adat[oszlop++] = szoveg;
        }

        /// <summary>Draws the cells given by smodosit, in equal widths when the caller set none.</summary>
        public void kiir()
        {
            var t = r[1];
            t.oszlopokszama = oszlop;
            if (t.szelesseg.Take(oszlop).Sum() == 0)
                for (int i = 0; i < oszlop; i++) t.szelesseg[i] = 100.0 / oszlop;
            Sorki(1);
        }

        /// <summary>The percent done after record akt of ossz (the list draws its rows itself).</summary>
        public void processmegjelenit(int akt, int ossz, string cim, out int szazalek) =>
            szazalek = ossz == 0 ? 100 : akt * 100 / ossz;

        /// <summary>True when szoveg is an amount written with tizedes decimals, as currency amounts are.</summary>
        public bool devizanemcella(string szoveg, int tizedes)
        {
            int i = szoveg.LastIndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
            return decimal.TryParse(szoveg.Replace(" ", ""), NumberStyles.Number, CultureInfo.CurrentCulture, out _)
                && (i < 0 ? 0 : szoveg.Length - i - 1) == tizedes;
        }

        /// <summary>Gives the finished PDF in bajtok and, when kellsave, writes it to fname (a new file in ListaDir when unnamed).</summary>
        public void pdfSave(ref byte[] bajtok)
        {
            Cellazar();
            if (doc.PageCount == 0) _ = G;
            lapok.ForEach(g => g.Dispose());
            gfx = null;
            using (var ms = new MemoryStream())
            {
                doc.Save(ms, false);
                bajtok = ms.ToArray();
            }
            if (!kellsave) return;
            if (string.IsNullOrEmpty(fname))
                fname = Path.Combine(ListaDir, "lista" + listakod + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fname)));
            File.WriteAllBytes(fname, bajtok);
        }
    }

    /// <summary>
    /// Fonts where PDFsharp finds none of the system (Linux): the report's families Arial, Times
    /// New Roman and Courier New come from the DejaVu fonts of the machine's font folder
    /// (Debian's fonts-dejavu-core).
    /// </summary>
    class DejaVuFontResolver : IFontResolver
    {
        public FontResolverInfo ResolveTypeface(string csalad, bool felkover, bool dolt)
        {
            string alap = csalad.StartsWith("Times") ? "DejaVuSerif" : csalad.StartsWith("Courier") ? "DejaVuSansMono" : "DejaVuSans";
            string stilus = (felkover ? "Bold" : "") + (dolt ? (alap == "DejaVuSerif" ? "Italic" : "Oblique") : "");
            return new FontResolverInfo(alap + (stilus.Length > 0 ? "-" + stilus : ""));
        }

        public byte[] GetFont(string nev) => File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/" + nev + ".ttf");
    }
}
