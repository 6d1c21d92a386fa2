using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace penztardotnet
{
    public static class StringExtensions
    {
        /// <summary>Pads a field tag to the width, left-aligned.</summary>
        public static string balra(this string s, int szelesseg) => s.PadRight(szelesseg);

        /// <summary>Substring clipped to the string; null stays null.</summary>
        public static string SafeSubstring(this string s, int kezdet, int hossz)
        {
            if (s == null) return null;
            kezdet = Math.Min(kezdet, s.Length);
            return s.Substring(kezdet, Math.Min(hossz, s.Length - kezdet));
        }

        /// <summary>Replaces every occurrence; an empty search text changes nothing.</summary>
        public static string MindStringCsere(this string s, string mit, string mire) => string.IsNullOrEmpty(s) || string.IsNullOrEmpty(mit) ? s : s.Replace(mit, mire);

        public static string UppercaseFirst(this string s) => string.IsNullOrEmpty(s) ? s : char.ToUpper(s[0]) + s.Substring(1);

        /// <summary>True when the text contains every word.</summary>
        public static bool ContainsAnyAnd(this string s, string[] szavak) => szavak.All(s.Contains);

        /// <summary>The number a zero-padded id stands for ("000123" gives 123); 0 if none.</summary>
        public static int strzeroreverse(this string s) => int.TryParse(s, out int n) ? n : 0;

        /// <summary>Orders by the key with digit runs compared as numbers ("A2" before "A10").</summary>
        public static IEnumerable<T> OrderByNatural<T>(this IEnumerable<T> forras, Func<T, string> kulcs)
            => forras.OrderBy(x => Regex.Replace(kulcs(x) ?? string.Empty, @"\d+", m => m.Value.PadLeft(30, '0')), StringComparer.CurrentCulture);
    }

    public static class strok
    {
        /// <summary>Right-aligns the text in a column of the given width.</summary>
        public static string strzarojel(string s, int szelesseg) => (s ?? string.Empty).PadLeft(szelesseg);
        /// <summary>Amount format with the given number of decimals.</summary>
        public static string SzamformatumFor(int tizedes) => "{0:N" + tizedes + "}";
        /// <summary>Column width that an amount needs with two decimals and grouping.</summary>
        public static int findszamcoltav(decimal x) => x.ToString("N2").Length;
    }

    public enum kellnevtip { eKELL_LISTANEV_PENZTARLISTA }

    public class TordelesDataprovider
    {
        public string listanev;
        public static TordelesDataprovider GetListanev(kellnevtip tip) => new TordelesDataprovider { listanev = "Pénztárbizonylatok listája" };
    }

    /// <summary>The program's language is Hungarian, so the Hungarian text is taken.</summary>
    public static class mlang
    {
        public static string mlg(string hu, string en, object o) => hu;
    }

    /// <summary>Sets the mouse cursor until disposed, then restores the one before it, so nested
    /// uses unwind in order.</summary>
    public sealed class StackedCursorOverride : IDisposable
    {
        private readonly Cursor elozo = Mouse.OverrideCursor;
        public StackedCursorOverride(Cursor cursor) { Mouse.OverrideCursor = cursor; }
        public void Dispose() { Mouse.OverrideCursor = elozo; }
    }
}

namespace penztardotnet.tools
{
    public static class Icons
    {
        public enum SystemIconSize { Small = 16 }

        /// <summary>The shell icon of a file extension, taken from an empty temporary file of that
        /// extension; null if none.</summary>
        public static System.Drawing.Icon IconFromExtensionShell(string ext, SystemIconSize meret)
        {
            string fajl = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + ext.TrimStart('.'));
            try
            {
                File.WriteAllBytes(fajl, Array.Empty<byte>());
                using (var ico = System.Drawing.Icon.ExtractAssociatedIcon(fajl))
                    return ico == null ? null : new System.Drawing.Icon(ico, (int)meret, (int)meret);
            }
            finally { File.Delete(fajl); }
        }
    }
}
