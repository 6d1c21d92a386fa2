/*
 * Decides whether an accounting entry may be edited, and returns the first or last posting date of
 * a period. Each method opens its own kontir_elsoEntities context from ConnString and queries
 * kontirsav (or kontirsavr). The context is disposed before the method returns.
 * KontirsavModosithato refuses an edit when the entry or its linked rows carry a fixed program
 * code. For kontirsav requests it also refuses when the entry's forint account was converted after
 * the entry's date. Modosithato makes a similar conversion check against program code 500 rows,
 * and a refusal is reported through the ref err string with a false result.
 */
using System;
using System.Linq;
using System.Data.Entity;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        #region Modification Minden függvény itt módosíthatóságot vizsgál
        // Visszaadja, hogy szabad-e módosítani a könyvelési tételt a programkód és a forintosítás miatt
        public bool KontirsavModosithato(kontirsavdisplay kadat, bool Tools, ref string err)
        {
            bool sikeres = true;

            using (kontir_elsoEntities kontirdb = new kontir_elsoEntities(this.ConnString))
            {
                // Keresés aktuális könyvelésben fix programkododóval
                // programkod KONTIR adatbazis:kontirsav
                int db = 0;
                // The entry's own program code is counted once if it is in the fixed list. For
                // example, code 601 gives db = 1, and the edit is refused below whatever the
                // linked rows hold.
                if (strproc.Eleme_e(Convert.ToInt32(kadat.programkod), new int[] { 501, 502, 503, 504, 600, 601, 602, 603, 604, 605, 606, 607, 608, 609, 610, 700 }) == true) db++;

                if (Tools == true)
                {
                    // Tools parameter pontosan azt mondja meg, hogy a kérés kontirsav-ra (igen) vagy
                    // kontirsavr-re (nem) vonatkozik.
                    var kapcsoltsorok = from p in kontirdb.kontirsav
                                 where p.sorazonosito == kadat.kulcs
                                 select p;
                    // Linked rows are those whose sorazonosito equals the entry's kulcs, and each
                    // linked row with a fixed code adds one to db.
                    foreach (var p in kapcsoltsorok)
                    {
                        // Keresés aktuális könyvelésben fix programkododóval
                        // programkod KONTIR adatbazis:kontirsav
                        if (strproc.Eleme_e(Convert.ToInt32(p.programkod), new int[] { 501, 502, 503, 504, 600, 601, 602, 603, 604, 605, 606, 607, 608, 609, 610, 700 }) == true) db++;
                    }
                }
                else
                {
                    var kapcsoltsorok = from p in kontirdb.kontirsavr
                                 where p.sorazonosito == kadat.kulcs
                                 select p;
                    foreach (var p in kapcsoltsorok)
                    {
                        // Keresés aktuális könyvelésben fix programkododóval
                        // programkod KONTIR adatbazis:kontirsavr
                        if (strproc.Eleme_e(Convert.ToInt32(p.programkod), new int[] { 501, 502, 503, 504, 600, 601, 602, 603, 604, 605, 606, 607, 608, 609, 610, 700 }) == true) db++;
                    }
                }
                // Any nonzero count refuses the change; the exact count is not used.
                if (db != 0)
                {
                    err = "Nem módosítható!";
                    return false;
                }
                if (Tools == true)
                {
                    string xs27 = string.Empty;
                    // Of s25 and s27, the account passing the Penztarvagybank_e check with FORINT
                    // is chosen. If both pass, s27 wins because it is checked last.
                    if (strproc.Penztarvagybank_e(kadat.s25, "FORINT", kadat.idoszak_azonosito, "") == true) xs27 = kadat.s25;
                    if (strproc.Penztarvagybank_e(kadat.s27, "FORINT", kadat.idoszak_azonosito, "") == true) xs27 = kadat.s27;
                    if (string.IsNullOrEmpty(xs27) == false)
                    {
                        // Forintosítás / ellenőrzés
                        DateTime xs27datum = this.ForintositasMaxDatuma(kontirdb, xs27, kadat.idoszak_azonosito);
                        // Only a strictly later conversion date blocks the edit, so a conversion
                        // dated on the same day as s05 still allows it.
                        if (xs27datum > kadat.s05)
                        {
                            err = "A tétel valutanemének forintosítása miatt nem módosítható!";
                            return false;
                        }
                    }
                }
            }
            // sikeres is never changed, so reaching here returns true, and err keeps whatever
            // value the caller passed in.
            return sikeres;
        }
        #endregion

        #region Helpers
        // Visszaadja az utolsó könyvelési dátumot az adott időszakban
        public DateTime UtolsoKonyvelesidatum(int iid)
        {
            DateTime utolsodatum = DateTime.Today;

            using (kontir_elsoEntities kontirdb = new kontir_elsoEntities(this.ConnString))
            {
                // Utolsó könyvelés dátuma aktuális időszakban
                var sorok = kontirdb.kontirsav.Where(o => o.idoszak_azonosito == (iid));
                // Max over an empty set of nullable dates gives null, so a period with no rows
                // falls back to today's date.
                DateTime? maxdatum = sorok.Select(o => o.s05).Max();
                if (maxdatum == null) utolsodatum = DateTime.Today; else utolsodatum = Convert.ToDateTime(maxdatum);
               }
            return utolsodatum;
        }

        public DateTime ElsoKonyvelesidatum(int iid = 0) // Entitásoképzés: period_azonosito-val ÉS NÉLKÜL!
        {
            DateTime elsodatum = DateTime.Today;

            using (kontir_elsoEntities kontirdb = new kontir_elsoEntities(this.ConnString))
            {
                // An iid of 0 disables the period filter, so the earliest s05 across all periods
                // is returned.
                var sorok = kontirdb.kontirsav.Where(o => (iid != 0) ? (int)o.idoszak_azonosito == iid : true);
                DateTime? mindatum = sorok.Select(o => o.s05).Min();
                if (mindatum == null) elsodatum = DateTime.Today; else elsodatum = Convert.ToDateTime(mindatum);
                }
            return elsodatum;
        }

        public bool Modosithato(kontirsav kadat, ref string err)
        {
            // Ha valamely 500-as programkóddal hivatkoznak erre, s ok == "FORINT"
            bool retv = true;
            // err is cleared on entry, so a successful call returns an empty message.
            err = string.Empty;
            using (kontir_elsoEntities kontirdb = new kontir_elsoEntities(ConnString))
            {
                // Only entries with book type 1 or 2 whose s27 passes the FORINT check are
                // examined, and every other entry is reported as modifiable.
                if ((strproc.Eleme_e((int)kadat.konyvtip, new int[] { 1, 2 }) == true) && (strproc.Penztarvagybank_e(kadat.s27, "FORINT", kadat.idoszak_azonosito, "") == true))
                {
                    // Forintosítás
                    var forintositasok =
                     from p in kontirdb.kontirsav
                     where p.idoszak_azonosito == kadat.idoszak_azonosito
                        && p.s27 == kadat.s27
                        && p.programkod == 500
                     select p;
                    // Takes the latest conversion date among program code 500 rows with the same
                    // period and the same s27 account.
                    DateTime utolsoforintositas = Convert.ToDateTime(
                        (from p in forintositasok select p.s05).Max());
                    // Here a conversion dated on the same day as the entry also blocks the edit,
                    // unlike the strict comparison in KontirsavModosithato.
                    if (utolsoforintositas >= kadat.s05)
                    {
                        retv = false;
                        err = err + "Nem lehet módosítani, mert más bizonylatban már szerepel és utána van rögzítve."
                                    + Environment.NewLine;
                    }
                }
            }
            return retv;
        } 
        #endregion
    }
}
