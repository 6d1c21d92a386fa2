using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Windows;

namespace penztardotnet
{
    /// <summary>
    /// Program state: connection, signed-in user, current period and desk, output folders and
    /// formats.
    /// </summary>
    public static partial class prgvar
    {
        public static string ConnectionString { get; set; } = @"Data Source=.\SQLEXPRESS;Initial Catalog=kontir_elso;Integrated Security=True";
        private static string efconnectionstring;
        /// <summary>The EF context's connection string; the plain one unless set apart.</summary>
        public static string EFConnectionString { get => efconnectionstring ?? ConnectionString; set => efconnectionstring = value; }
        /// <summary>Database name spliced into cross-database SQL.</summary>
        public static string Kontir_db => new SqlConnectionStringBuilder(ConnectionString).InitialCatalog;
        /// <summary>ent_azon of the rows that serve as defaults for a new period.</summary>
        public static string Kontir_kod = "0";

        /// <summary>Licence demo limit. No licence check exists, so it stays on.</summary>
        public static bool IsDemo => true;

        public static kruser Aktuseradat = new kruser();
        public static List<UserJog> Userjogok = new List<UserJog>();
        public static hppenztar defpenztar = new hppenztar();
        public static short Aktidoszak_id;
        public static List<idoszakwidthparams> idoszakok = new List<idoszakwidthparams>();
        /// <summary>The entry of idoszakok named by Aktidoszak_id, or an empty period.</summary>
        public static idoszakwidthparams Aktidoszak => idoszakok.Find(x => x.idoszak_azonosito == Aktidoszak_id) ?? new idoszakwidthparams();

        public static class Regisztracio { public static string Reg_ceg = string.Empty; }
        public static class Cegnyitasbolcegadat { public static string Reg = string.Empty; public static int Licenszkod; }
        public static int Regkod;
        public static string Listarakerulocegnev = string.Empty;
        public static string Listarakeruloadoszam = string.Empty;
        public static string programnev = "Penztarm.net";
        public static string prgver = typeof(prgvar).Assembly.GetName().Version.ToString();

        public static string numformat = "{0:N2}";
        public static string numformat4 = "{0:N4}";
        public static string numformategesz = "{0:N0}";
        public static string dbformat = "{0:N0}";
        public static string ColorBevet = "#FFE6F5E6";
        public static string ColorKiad = "#FFF9E3E3";
        public static string _msg_fuggveny_megerosites_cim = "Megerősítés";

        /// <summary>A folder of the program under the user's local application data, created when asked for;
        /// it ends in a separator, so a file name can be appended.</summary>
        private static string Mappa(string nev)
        {
            string m = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "penztardotnet", nev);
            Directory.CreateDirectory(m);
            return m + Path.DirectorySeparatorChar;
        }
        public static string PdfDir => Mappa("pdf");
        public static string PdfListDir => Mappa("listak");
        public static string DokDirCeg => Mappa("dokumentumok");
        public static string TemplatePath() => Mappa("sablonok");

        public static Visibility BooleanToVisibility(bool lathato) => lathato ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>One period.</summary>
    public class idoszakwidthparams
    {
        public short idoszak_azonosito;
        public string idoszak_nev { get; set; }
        public DateTime idoszak_kezdete;
        public DateTime? idoszak_vege;
        public string hpparam;
        public int hasznalt;
    }

    public static class ConstList
    {
        public const string Programkod = "penztardotnet";
        public const string paraname = "felhasznalo";
        public const string megjelenites = "penztarnev";
        public const string idoszakmegjelenites = "idoszak_nev";
        public const string fullhungdate = "yyyy.MM.dd";
        public const string errordetails = "Hiba részletei";
        public const string success = "A feladás sikeresen megtörtént.";
    }

    public static class res
    {
        public static string hppenztar = "Házipénztár: ";
        public static string azevidoszak = ", időszak: ";
        public static string adatbaziskapcsolatihiba = "Adatbázis kapcsolati hiba!";
        public static string nincsaktidoszak = "Nincs kiválasztott időszak.";
    }

    public static class PenztaradatLists
    {
        /// <summary>Label handed to strproc.Penztarvagybank_e by the balance query.</summary>
        public static string caroly = "Pénztár vagy bank";
    }

    /// <summary>Thrown when no PDF layout is stored for a list.</summary>
    public class NincsPDFBeallitasHiba : Exception
    {
        public NincsPDFBeallitasHiba(int kod) : base("Nincs PDF beállítás a listához (" + kod + ").") { }
    }

    public enum MuvFajta { New, Modi, Torol }
}
