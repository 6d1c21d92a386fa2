/*
 * Reads and adds kapcsf link rows, each call opening its own kontir_elsoEntities context from
 * prgvar.EFConnectionString. The query pairs kontirsav rows with the kapcsf rows of one partner
 * and document number and totals their amounts per group. The insert saves a single kapcsf row and
 * reports the outcome as a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        public List<HivDisplay> GetAllBizonylatOsszerendeleshezOsszerendelt(int partnerid, string bsz)
        {
            using (var wkdcx = new kontir_elsoEntities(prgvar.EFConnectionString))
            {
                // The SelectMany pairs every kontirsav with every kapcsf row, and the Where keeps
                // only pairs whose kontirsav.s35 matches kapcsf.s35_1.
                return wkdcx.kontirsav
                    .SelectMany(c => wkdcx.kapcsf, (c, k) => new { kontirsav = c, kapcsf = k })
                    .Where(bx => bx.kapcsf.partnerid == partnerid && bx.kapcsf.s35 == bsz && bx.kontirsav.s35 == bx.kapcsf.s35_1 && bx.kontirsav.valos == 1 && (bx.kontirsav.hivjell == null && bx.kontirsav.konyvtip != 5 || !new List<string> { "NK", "NYG", "HE" }.Contains(bx.kontirsav.hivjell)))
                    .GroupBy(bx => new
                    {
                        s35 = bx.kontirsav.s35,
                        s05 = bx.kontirsav.s05,
                        devrovnev = bx.kontirsav.devrovnev,
                        mgj = bx.kapcsf.mgj
                    }, bx => new { kontirsav = bx.kontirsav, kapcsf = bx.kapcsf })
                    .OrderBy(r => r.Key.s35)
                    .ThenBy(r => r.Key.s05)
                    .Select(r => new HivDisplay
                    {
                        bsz = r.Key.s35,
                        dat = r.Key.s05 ?? DateTime.Today,
                        devrovnev = r.Key.devrovnev,
                        dbr = r.Sum(z => z.kontirsav.devertek) ?? 0,
                        br = r.Sum(z => z.kontirsav.s60) ?? 0,
                        hore = r.Key.mgj
                    }).Distinct().ToList();
            }
        }

        public bool UjOsszerendeles(kapcsf adat)
        {
            try
            {
                using (kontir_elsoEntities wkdcx = new kontir_elsoEntities(prgvar.EFConnectionString))
                {
                    wkdcx.kapcsf.Add(adat);
                    wkdcx.SaveChanges();
                }
                return true;
            }
            catch
            {
                // Any exception while adding or saving is swallowed, so the caller only sees
                // false.
                return false;
            }
        }
    }
}
