/*
 * Computes a balance for one cash register (pid) and period (iid) up to the date mikortol, with
 * tip choosing the source. When tip is 0, it adds the nyitohp opening values and the per-currency
 * sums of non-cancelled penztarfej rows dated before mikortol. Rows with kiorbe 1 go into T and
 * rows with kiorbe 0 go into K. When tip is 1, it adds signed kontirsav amounts for account fsz
 * into T. Any other tip returns the object unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;




namespace penztardotnet {
    public partial class penztardataprovider {
        public PBEgyenleg penztaregyenleg(kontir_elsoEntities wkdcx, int pid, Int16 iid, DateTime mikortol, DateTime meddig, string fsz, string devrovnev, Int16 tip) {
            // Each total starts from the fresh object's values, and every branch below only adds
            // to T or K.
            PBEgyenleg eg = new PBEgyenleg();

            //nyitás

            if (tip == 0) {
                var nyitos = wkdcx.nyitohp.Where(n => n.idoszak_azonosito == iid && n.hppenztarid == pid);

                foreach (var y in nyitos) {
                    // A missing nyito_ertek counts as 0, so several opening rows are simply
                    // summed.
                    eg.T = eg.T + y.nyito_ertek.GetValueOrDefault();
                }

                // Casting each Sum to decimal? allows an empty or all-null sum to come back as
                // null instead of failing; it is then treated as 0.
                var datumok = from f in wkdcx.penztarfej
                              where f.idoszak_azonosito == iid && f.hppenztarid == pid && f.kiorbe == 1 && f.storno == 0 && f.bdatum < mikortol
                              group f by new { f.devrovnev } into grp
                              select new {
                                  devrovnev = grp.Key.devrovnev,
                                  huf = (decimal?)grp.Sum(p => p.osszeg),
                                  dev = (decimal?)grp.Sum(p => p.osszegdeviza)
                              };



                //nincs még könyvelt tétel
                foreach (var x in datumok) {
                    // For a HUF group the forint sum is used; for any other currency the foreign
                    // sum is used. For example, EUR rows with dev 20 add 20, whatever their huf
                    // total.
                    eg.T = eg.T + ((x.devrovnev == "HUF") ? x.huf : x.dev).GetValueOrDefault();
                }

                // Keressünk konyvelt tételt.
                var datumokk = from f in wkdcx.penztarfej
                               where f.idoszak_azonosito == iid && f.hppenztarid == pid && f.kiorbe == 0 && f.storno == 0 && f.bdatum < mikortol
                               group f by new { f.devrovnev } into grp
                               select new {
                                   devrovnev = grp.Key.devrovnev,
                                   huf = (decimal?)grp.Sum(p => p.osszeg),
                                   dev = (decimal?)grp.Sum(p => p.osszegdeviza)
                               };



                foreach (var x in datumokk) {
                    // This uses the same currency rule as the loop above, but the result goes into
                    // K instead of T.
                    eg.K = eg.K + ((x.devrovnev == "HUF") ? x.huf : x.dev).GetValueOrDefault();
                }
            }
            //ha váltási nyitás és devizás, akkor össze kell adni a devizákat, de ugyanakkor csak a devizát kell güdriznem a rövidben

            if (tip == 1) {
                var nyitokk = from f in wkdcx.kontirsav
                              where (f.s25 == fsz || f.s27 == fsz) && (f.s05 < (DateTime?)mikortol || f.hivjell == "03/2" || f.hivjell == "03/3") && f.idoszak_azonosito == iid
                              select new {
                                  // The first matching case wins. For example, with konyvtip 5,
                                  // s25 == fsz and HUF, an s60 of 1000 gives +1000; if only s27
                                  // matches, it gives -1000. Rows that match no case yield null,
                                  // which the sum ignores.
                                  ertek = (f.konyvtip == 5 && f.s25 == fsz && devrovnev=="HUF") ? f.s60 : (f.konyvtip == 5 && f.s27 == fsz && devrovnev=="HUF") ? -f.s60 : (f.konyvtip == 1 && f.s20 == "8" && devrovnev=="HUF") ? f.s60 : (f.konyvtip == 1 && f.s20 == "84" && devrovnev=="HUF") ? -f.s60 : (f.konyvtip == 5 && f.s25 == fsz && devrovnev != "HUF") ? f.devertek : (f.konyvtip == 5 && f.s27 == fsz && devrovnev != "HUF") ? -f.devertek : (f.konyvtip == 1 && f.s20 == "8" && devrovnev !="HUF") ? f.devertek : (f.konyvtip == 1 && f.s20 == "84" && devrovnev != "HUF") ? -f.devertek : (decimal?)null,
                                  Dummy = "x"
                              } into sor
                              group sor by new { sor.Dummy } into grp
                              select new { nyito = grp.Sum(p => p.ertek) };



                // Grouping on the constant Dummy leaves at most one group. With no rows nothing is
                // added, and Convert.ToDecimal turns a null sum into 0.
                foreach (var y in nyitokk)
                    eg.T = eg.T + Convert.ToDecimal(y.nyito);

            }



            return eg;

        }




    }
}
