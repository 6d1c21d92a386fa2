using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace penztardotnet
{
    /// <summary>The rights the program checks (only 20, new partner or automatic posting) and the check against the signed-in user's rights.</summary>
    public static class ujogok
    {
        /// <summary>Rows: name, code, page, flags ('e', 'a' or 'd' puts a right in the lists).</summary>
        public static readonly string[,] Jogok =
        {
            { "Új törzsadat felvétele rögzítés közben", "20", "1", "ead" },
        };

        public static bool JogaVan(int jog) => prgvar.Userjogok.Any(j => j.jogkod == jog && j.van);
    }

    public class UserJog
    {
        public string jognev;
        public short jogkod;
        public short pager;
        public bool van;
        public DateTime ervkezd;
        public DateTime? ervveg;
    }

    public class UserParams
    {
        public kruser User = new kruser();
        public List<UserJog> userjogok = new List<UserJog>();
    }

    /// <summary>
    /// Workstation parameters (such as the last user name), per program code, in an XML file
    /// under the user's application data.
    /// </summary>
    public class xml_parameterek
    {
        private static readonly string fajl = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "penztardotnet", "munkaallomas.xml");

        public string Munkaallomas_Paramread(string programkod, string paramname)
        {
            if (!File.Exists(fajl)) return string.Empty;
            return (string)XElement.Load(fajl).Element(programkod)?.Element(paramname) ?? string.Empty;
        }

        public void Munkaallomas_ParamModi(string programkod, string ertek, string paramname = ConstList.paraname)
        {
            XElement gyoker = File.Exists(fajl) ? XElement.Load(fajl) : new XElement("munkaallomas");
            XElement prg = gyoker.Element(programkod);
            if (prg == null) gyoker.Add(prg = new XElement(programkod));
            prg.SetElementValue(paramname, ertek);
            Directory.CreateDirectory(Path.GetDirectoryName(fajl));
            gyoker.Save(fajl);
        }
    }
}
