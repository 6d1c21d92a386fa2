using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;

namespace penztardotnet
{
    /// <summary>
    /// The program's helpers. Code in namespace penztardotnet finds this class before
    /// dotnetcommon.strproc, so Md5AddSecret is handed on from here.
    /// </summary>
    public static class strproc
    {
        public static string Md5AddSecret(string s) => dotnetcommon.strproc.Md5AddSecret(s);

        public static bool Eleme_e(this int ertek, params int[] halmaz) => halmaz.Contains(ertek);

        /// <summary>Rounds to the given number of decimals, halves away from zero.</summary>
        public static decimal mker(this decimal x, int jegy = 0) => Math.Round(x, jegy, MidpointRounding.AwayFromZero);
        public static decimal? mker(this decimal? x, int jegy = 0) => x?.mker(jegy);
        public static double mker(this double x, int jegy = 0) => (double)((decimal)x).mker(jegy);

        #region Parameter XML: one child element of the root per key
        // Keys that are not XML names (e.g. "PENZTARDEVNEM ERK=381") are stored encoded.
        public static string FindStringParam(string xml, string kulcs, string alap)
        {
            try
            {
                XElement e = XDocument.Parse(xml).Root.Element(XmlConvert.EncodeLocalName(kulcs));
                return e == null ? alap : e.Value;
            }
            catch (Exception) // empty or malformed XML, empty key
            {
                return alap;
            }
        }
        public static bool FindBooleanParam(string xml, string kulcs, bool alap) => bool.TryParse(FindStringParam(xml, kulcs, null), out bool b) ? b : alap;
        public static int FindIntegerParam(string xml, string kulcs, int alap) => int.TryParse(FindStringParam(xml, kulcs, null), out int i) ? i : alap;

        /// <summary>Writes the key into the XML; an empty or malformed XML starts a new document.</summary>
        public static void SetStringParam(ref string xml, string kulcs, string ertek)
        {
            XElement gyoker;
            try { gyoker = XElement.Parse(xml); }
            catch (Exception) { gyoker = new XElement("parameterek"); }
            gyoker.SetElementValue(XmlConvert.EncodeLocalName(kulcs), ertek ?? string.Empty);
            xml = gyoker.ToString();
        }
        public static void SetBooleanParam(ref string xml, string kulcs, bool ertek) => SetStringParam(ref xml, kulcs, XmlConvert.ToString(ertek));
        public static void SetIntegerParam(ref string xml, string kulcs, int ertek) => SetStringParam(ref xml, kulcs, XmlConvert.ToString(ertek));
        #endregion

        #region Ledger account kinds, from the period's parameters
        // Each parameter holds account prefixes separated by ',' (as Fokonyviszamok2like reads
        // them) or '|'. The caller's second argument labels its check; the kind is the method's.
        private static bool Fokonyvben(string szamla, int iid, params string[] kulcsok)
        {
            idoszakwidthparams ido = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid);
            if (ido == null || string.IsNullOrEmpty(szamla)) return false;
            return kulcsok.SelectMany(k => FindStringParam(ido.hpparam, k, "").Split(',', '|'))
                .Select(p => p.Trim())
                .Any(p => p.Length > 0 && szamla.StartsWith(p, StringComparison.OrdinalIgnoreCase));
        }
        /// <summary>Cash desk (A, B) or bank (C, D) account of the period.</summary>
        public static bool Penztarvagybank_e(string szamla, string tipus, int iid, string s = "")
            => Fokonyvben(szamla, iid, "APENZTARFOKSZAM", "BPENZTARFOKSZAM", "CBANKFOKSZAM", "DBANKFOKSZAM");
        /// <summary>Customer or supplier account (home, EU or foreign).</summary>
        public static bool Vevovagyszallito_e(string szamla, string tipus, int iid, string s)
            => Fokonyvben(szamla, iid, "kt_belf_vevo_fkszamok", "kt_belf_szall_fkszamok", "kt_eu_vevo_fkszamok", "kt_eu_szall_fkszamok", "kt_kulf_vevo_fkszamok", "kt_kulf_szall_fkszamok");
        /// <summary>Input or output VAT account.</summary>
        public static bool AFAfokonyviszam_e(string szamla, string tipus, int iid, string s)
            => Fokonyvben(szamla, iid, "GAFAELA", "HAFAELA", "IAFAEVI", "JAFAEVI");
        #endregion

        /// <summary>Steps the number at the end of a voucher id, keeping its width: "B/0099" up
        /// gives "B/0100". An id without a number gets "1" going up; nothing goes below zero.</summary>
        public static string IncrementBizAzon(string azon, bool fel)
        {
            azon = azon ?? string.Empty;
            Match m = Regex.Match(azon, @"\d{1,18}$");
            if (!m.Success) return fel ? azon + "1" : azon;
            long n = long.Parse(m.Value) + (fel ? 1 : -1);
            return n < 0 ? azon : azon.Substring(0, m.Index) + n.ToString().PadLeft(m.Length, '0');
        }

        /// <summary>Rounding difference of a cash amount to the nearest 5 forints (1003 gives 2,
        /// 1007 gives -2).</summary>
        public static int otforintramennyitkerekit(int osszeg) => (int)(Math.Round(osszeg / 5m) * 5) - osszeg;

        #region Amount in Hungarian words
        private static readonly string[] egyes = { "", "egy", "kettő", "három", "négy", "öt", "hat", "hét", "nyolc", "kilenc" };
        private static readonly string[] tizes = { "", "tizen", "huszon", "harminc", "negyven", "ötven", "hatvan", "hetven", "nyolcvan", "kilencven" };
        private static readonly string[] csoport = { "", "ezer", "millió", "milliárd" };

        // 1-999; before a multiplier "kettő" is written "két".
        private static string Haromjegy(int n, bool elotag)
        {
            int sz = n / 100, t = n / 10 % 10, e = n % 10;
            string s = sz == 0 ? "" : (sz == 1 ? "" : sz == 2 ? "két" : egyes[sz]) + "száz";
            if (e == 0) return s + (t == 1 ? "tíz" : t == 2 ? "húsz" : tizes[t]);
            return s + tizes[t] + (e == 2 && elotag ? "két" : egyes[e]);
        }
        private static decimal Ketjegyre(double x) => Math.Round((decimal)Math.Abs(x), 2, MidpointRounding.AwayFromZero);

        /// <summary>The whole part of the amount in words; groups are hyphenated above 2000.</summary>
        public static string betusszam(double osszeg)
        {
            long egesz = (long)decimal.Truncate(Ketjegyre(osszeg));
            if (egesz == 0) return "nulla";
            var reszek = new List<string>();
            for (long n = egesz, i = 0; n > 0; i++, n /= 1000)
            {
                int g = (int)(n % 1000);
                // 1000-1999 start with "ezer", not "egyezer".
                if (g > 0) reszek.Insert(0, (i == 1 && n == 1 ? "" : Haromjegy(g, i > 0)) + csoport[i]);
            }
            return (osszeg < 0 ? "mínusz " : "") + string.Join(egesz > 2000 ? "-" : "", reszek);
        }
        /// <summary>The hundredths of the amount in words with "fillér"; empty when there are none.</summary>
        public static string filler(double osszeg)
        {
            decimal d = Ketjegyre(osszeg);
            int f = (int)((d - decimal.Truncate(d)) * 100);
            return f == 0 ? string.Empty : Haromjegy(f, false) + " fillér";
        }
        #endregion

        /// <summary>Copies the readable public properties of source into the same-named writable
        /// ones of target.</summary>
        public static void CloneObject(object forras, object cel)
        {
            foreach (var p in forras.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var q = cel.GetType().GetProperty(p.Name);
                if (q != null && q.CanWrite && q.PropertyType.IsAssignableFrom(p.PropertyType))
                    q.SetValue(cel, p.GetValue(forras));
            }
        }

        /// <summary>Name of a posting type: 1 cash desk, 2 bank; others by number.</summary>
        public static string KonyvtipToString(int konyvtip) => konyvtip == 1 ? "Pénztár" : konyvtip == 2 ? "Bank" : konyvtip.ToString();

        public static XmlDocument StrToXmlDocument(string xml)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            return doc;
        }

        /// <summary>Lower-cases the names in start and end tags, not attributes or text.</summary>
        public static string LowerCaseTags(string xml) => Regex.Replace(xml, @"(</?)([^\s/>!?]+)", m => m.Groups[1].Value + m.Groups[2].Value.ToLowerInvariant());

        /// <summary>
        /// A field function "name(a,b)" as one element: &lt;name&gt;&lt;param&gt;a&lt;/param&gt;
        /// &lt;param&gt;b&lt;/param&gt;&lt;/name&gt;; text without brackets gives an empty element.
        /// </summary>
        public static string Kontirfbparam2xmlparam(string fuggveny)
        {
            fuggveny = (fuggveny ?? string.Empty).Trim();
            int z = fuggveny.IndexOf('(');
            string nev = (z < 0 ? fuggveny : fuggveny.Substring(0, z)).Trim();
            XElement e = new XElement(XmlConvert.EncodeLocalName(nev.Length == 0 ? "param" : nev));
            if (z >= 0)
                foreach (string p in fuggveny.Substring(z + 1).TrimEnd(')').Split(','))
                    e.Add(new XElement("param", p.Trim()));
            return e.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Folder of the PDF engine: the program's folder.</summary>
        public static string PdfDllPath() => AppContext.BaseDirectory;

        public static string MakeValidFileName(string nev) => string.Concat(nev.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));

        /// <summary>Full path of a folder, ending in a separator; the program's folder when empty.</summary>
        public static string Teljesutvonal(string utvonal)
            => Path.TrimEndingDirectorySeparator(string.IsNullOrEmpty(utvonal) ? AppContext.BaseDirectory : Path.GetFullPath(utvonal)) + Path.DirectorySeparatorChar;

        #region Controls of a panel
        public static void Controlsenable(bool b, Panel p)
        {
            foreach (UIElement c in p.Children) c.IsEnabled = b;
        }
        /// <summary>Sets IsReadOnly on every control of the panel (and its inner panels) that has one.</summary>
        public static void ControlsReadOnly(bool b, Panel p)
        {
            foreach (UIElement c in p.Children)
            {
                if (c is Panel q) { ControlsReadOnly(b, q); continue; }
                var pi = c.GetType().GetProperty("IsReadOnly", typeof(bool));
                if (pi != null && pi.CanWrite) pi.SetValue(c, b);
            }
        }
        /// <summary>Focuses the first enabled, visible, focusable control of the panel.</summary>
        public static bool FocusKeres(Panel p)
        {
            foreach (UIElement c in p.Children)
            {
                if (c is Panel q) { if (FocusKeres(q)) return true; }
                else if (c is Control && c.Focusable && c.IsEnabled && c.IsVisible && c.Focus()) return true;
            }
            return false;
        }
        #endregion
    }
}
