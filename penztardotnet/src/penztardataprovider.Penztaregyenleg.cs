/*
 * Sums one cash register's balance for one period into two totals. T gets the opening balances
 * plus the non-cancelled entries whose kiorbe is 1. K gets the non-cancelled entries whose kiorbe
 * is 0. Entries are grouped by devrovnev: "HUF" groups use the forint amount and every other group
 * uses the currency amount.
 */
using System.Linq;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        public PBEgyenleg penztaregyenleg(int pid, short iid)
        {
            PBEgyenleg ret = new PBEgyenleg();
            // The context is disposed when this block ends, so every query is enumerated inside
            // it.
            using (kontir_elsoEntities ke = new kontir_elsoEntities(ConnString))
            {
                // Each opening record for this register and period adds to T, and a null value
                // counts as 0.
                foreach (nyitohp nyh in ke.nyitohp.Where(a => a.idoszak_azonosito == iid && a.hppenztarid == pid))
                {
                    ret.T += nyh.nyito_ertek ?? 0;
                }

                var rc = from pft in ke.penztarfej
                         where pft.idoszak_azonosito == iid
                         && pft.hppenztarid == pid
                         && pft.kiorbe == 1 && pft.storno == 0
                         group pft by new { pft.devrovnev } into pftg
                         select new
                         {
                             devrovnev = pftg.Key.devrovnev,
                             huf = (decimal?)pftg.Sum(a => a.osszeg),
                             dev = (decimal?)pftg.Sum(a => a.osszegdeviza)
                         };
                foreach (var oss in rc)
                {
                    // Example: a "HUF" group whose osszeg sums to 5000 adds 5000, while any other
                    // group adds its osszegdeviza sum instead, so both end up in one total.
                    ret.T += oss.devrovnev == "HUF" ? oss.huf ?? 0 : oss.dev ?? 0;
                }

                var rc2 = from pft in ke.penztarfej
                          where pft.idoszak_azonosito == iid
                          && pft.hppenztarid == pid
                          && pft.kiorbe == 0 && pft.storno == 0
                          group pft by new { pft.devrovnev } into pftg
                          select new
                          {
                              devrovnev = pftg.Key.devrovnev,
                              huf = (decimal?)pftg.Sum(a => a.osszeg),
                              dev = (decimal?)pftg.Sum(a => a.osszegdeviza)
                          };
                foreach (var oss in rc2)
                {
                    // The same amount-selection rule as for T, applied here to K.
                    ret.K += oss.devrovnev == "HUF" ? oss.huf ?? 0 : oss.dev ?? 0;
                }
            }
            return ret;
        }
    }
}
