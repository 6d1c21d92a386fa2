/*
 * Runs Entity Framework queries over accounting rows and cash-register items. It finds the latest
 * s05 date among programkod 500 rows for an s27 value and period, the s35 or sorszam of the
 * current user's highest-kulcs kontirsavr row for a book type, the ebszam of the highest-hptetelid
 * item whose header has a given kiorbe, and whether a period has any programkod 500 rows. Two
 * methods open and dispose their own context from ConnString; one uses the caller's context and
 * one the shared wkdc field.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;

namespace penztardotnet {
    public partial class penztardataprovider {

        /// <summary>
        /// az 500-as programkódú forintosítások legnagyobb dátumát adja vissza fsz&iid alapján
        /// </summary>
        /// <returns>maximális dátum</returns>
        public DateTime ForintositasMaxDatuma(kontir_elsoEntities _wkdc, string fsz, int iid) {
            // Stays DateTime.MinValue when no row matches.
            DateTime result = DateTime.MinValue;

            #region forintosítások lekérése
            // Grouping on the constant Dummy puts every matching row into one group, so Max runs
            // as a single aggregate; the nullable cast lets that maximum come back as null.
            var maxdatumok = (from kontirsav in _wkdc.kontirsav
                          where
                              kontirsav.s27 == fsz && kontirsav.idoszak_azonosito == iid && kontirsav.programkod == 500
                          select new { kontirsav.s05, Dummy = "" })
                              .GroupBy(a => new { a.Dummy })
                              .Select(g =>
                                  new {
                                      Column1 = (DateTime?)g.Max(p => p.s05)
                                  });
            #endregion

            // The query runs here and yields at most one group, so the loop body runs zero or one
            // times.
            foreach (var forintosito in maxdatumok) {
                result = forintosito.Column1 ?? DateTime.MinValue;
            }

            return result;
        }

        /// <summary>
        ///    Utolsó bizonylatszám, vagy utolsó sorszám lekérdezése könyvtípus alapján
        /// </summary>
        /// <param name="konyvtip">könyvtípus</param>
        /// <param name="s35e">ha true, akkor visszaadjuk az utolsó bizonylatszámot, ha false, akkor az utolsó sorszámot</param>
        /// <returns>bizonylatszám, vagy sorszám</returns>
        public string UtolsoBizonylatszamvagysorszam(short konyvtip, bool s35e) {
            using (kontir_elsoEntities pd = new kontir_elsoEntities(ConnString)) {
                string result = string.Empty;

                #region bizonylatszám lekérdezése
                // Ordering by kulcs descending makes the first row the one with the highest kulcs
                // for this book type and the user in prgvar.Aktuseradat.
                var utolsosor = (from kontirsavr in pd.kontirsavr
                               where
                                   kontirsavr.konyvtip == konyvtip
                                   &&
                                   kontirsavr.kruserid == prgvar.Aktuseradat.kruserid
                               orderby kontirsavr.kulcs descending
                               select kontirsavr
                              ).FirstOrDefault();
                #endregion

                // With no matching row the empty string is returned; otherwise s35e picks s35
                // (true) or sorszam (false).
                if (utolsosor != null) result = s35e ? utolsosor.s35 : utolsosor.sorszam;
                return result;
            }
        }

        /// <summary>
        /// Utolsó penztarbizonylatszám lekérdezése
        /// </summary>
        /// <param name="kimeno">a pénztárfej kiorbe értéke, amire szűrünk</param>
        /// <returns>bizonylatszám</returns>
        public string UtolsoPenztarBizonylatszam(short kimeno) {
            using (kontir_elsoEntities pd = new kontir_elsoEntities(ConnString)) {
                string result = string.Empty;
                #region bizonylatszám lekérdezése
                // Items join to their header on penztarfejid; the item with the highest hptetelid
                // among headers with the given kiorbe counts as the last one.
                var utolsotetel = (from pt in pd.penztartetel
                               from pf in pd.penztarfej
                               where pt.penztarfejid == pf.penztarfejid && pf.kiorbe == kimeno
                               orderby pt.hptetelid descending
                               select pt
                              ).FirstOrDefault();
                #endregion

                if (utolsotetel != null) result = utolsotetel.ebszam;
                return result;
            }
        }

        /// <summary>
        /// forintosításban benne van-e a 500-as programkód
        /// </summary>
        /// <param name="iid">idoszakazonosito</param>
        /// <returns>true, ha nincs 500-as programkód az időszakban</returns>

        public bool Van500asprogramkod(int iid) {
            #region DARABSZÁM lekérdezése

            // Counts through the shared wkdc context rather than a new one.
            var darab = (from kontirsav in wkdc.kontirsav
                          where
                              kontirsav.programkod == 500
                              &&
                              kontirsav.idoszak_azonosito == iid
                          select kontirsav.idoszak_azonosito
                              )
                              .Count();
            #endregion

            // Returns true only when the count is zero; for example, three programkod 500 rows in
            // the period give false.
            return darab == 0;

        }
    }
}
