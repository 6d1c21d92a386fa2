using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TextBox
{
    /// <summary>
    /// The rules of the look-up and number boxes that need no WPF.
    /// </summary>
    public static class szamproc
    {
        private static readonly NumberFormatInfo hu = new NumberFormatInfo { NumberGroupSeparator = " ", NumberDecimalSeparator = "," };

        /// <summary>
        /// Hungarian input ("1 234,56"): spaces group, the comma is the decimal sign and dots then
        /// group too; without a comma one dot is the decimal sign. Unreadable text is 0.
        /// </summary>
        public static double Ertek(string text)
        {
            string s = new string((text ?? "").Where(c => !char.IsWhiteSpace(c)).ToArray());
            if (s.Contains(",")) s = s.Replace(".", "").Replace(',', '.');
            else if (s.Count(c => c == '.') > 1) s = s.Replace(".", "");
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0;
        }

        /// <summary>
        /// Decimals a mask allows: the digits after its comma, or after the first dot that is not
        /// followed by a group of three ("9.000.000" is whole, "9.0.0" has two). No mask: -1, any.
        /// </summary>
        public static int Tizedesek(string mask)
        {
            if (string.IsNullOrEmpty(mask)) return -1;
            string[] r = mask.Split(',');
            if (r.Length > 1) return r[1].Count(char.IsDigit);
            string[] p = mask.Split('.');
            int k = System.Array.FindIndex(p, 1, x => x.Length != 3);
            return k < 0 ? 0 : p.Skip(k).Sum(x => x.Count(char.IsDigit));
        }

        public static string Formaz(double ertek, string mask)
        {
            int t = Tizedesek(mask);
            return ertek.ToString("#,0" + (t < 0 ? ".##########" : t > 0 ? "." + new string('0', t) : ""), hu);
        }

        public static bool Szamjegyek(string s) => s.All(c => char.IsDigit(c) || " ,.-".IndexOf(c) >= 0);

        /// <summary>
        /// A code is offered when it starts with the typed text or its name contains it.
        /// </summary>
        public static bool Illik(string kod, string nev, string minta) =>
            (kod ?? "").StartsWith(minta, System.StringComparison.OrdinalIgnoreCase) || (nev ?? "").IndexOf(minta, System.StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>
        /// Keeps of a comma-separated code list only the codes of the list, so a box takes only
        /// its own values ("311, 999" gives "311" when 999 is not listed).
        /// </summary>
        public static string Elfogad(string text, IEnumerable<string> kodok) =>
            string.Join(",", (text ?? "").Split(',').Select(x => x.Trim()).Where(x => x != "" && kodok.Contains(x)));
    }
}
