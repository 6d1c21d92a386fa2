/*
 * Exercises the data provider behind the split and link dialogs, calling SqliteDb.Uj before
 * building the provider in each test. Splits are saved in modes 0, 1 and 2 (new, modify, delete,
 * as the assertions show) and read back as per-dimension sums through EddigFelbontott. Links
 * between a partner document and a voucher are added, looked up, listed and deleted. The
 * performance date of bizonylat_egyeb goes either to its own row or to a kontirsavr row.
 */
using System;
using Xunit;

namespace penztardotnet.Tests
{
    // What the felbontas and ujosszerendeles65m dialogs compute, through the provider calls they make.
    public class DialogProviderTests
    {
        [DbFact]
        public void Splits_are_saved_and_summed_per_dimension()
        {
            SqliteDb.Uj();
            var p = new penztardataprovider();
            // Both splits belong to posting key 7: m carries 600 in HUF and 2 in currency, kv
            // carries 300 and 1 with a kv_kod of 3, so they land in different sums.
            var m = new felbontasdisplay { kulcs = 7, m01 = 1, kh_kod = 0, kv_kod = 0, f_ertek = 600, f_ertekvaluta = 2 };
            var kv = new felbontasdisplay { kulcs = 7, m01 = 0, kh_kod = 0, kv_kod = 3, f_ertek = 300, f_ertekvaluta = 1 };
            // The third argument 0 adds a new row; the last argument true selects the stored
            // splits, the side used with tools.
            Assert.True(p.felbontasUjModi(null, m, 0, true) && p.felbontasUjModi(null, kv, 0, true));
            // Saving writes the new id back into f_id, and the later save gets the larger id; the
            // exclusion check below relies on m.f_id being filled.
            Assert.True(m.f_id > 0 && kv.f_id > m.f_id);
            // Each dimension sums only its own splits; another tip sums all, in the currency unless HUF.
            Assert.Equal(new[] { 600.0, 0, 300, 3 }, new[] { p.EddigFelbontott(null, 7, 0, 0, "HUF", true), p.EddigFelbontott(null, 7, 1, 0, "HUF", true),
                p.EddigFelbontott(null, 7, 2, 0, "HUF", true), p.EddigFelbontott(null, 7, 3, 0, "EUR", true) });
            // The split being edited is left out of the sum it is checked against.
            Assert.Equal(0, p.EddigFelbontott(null, 7, 0, m.f_id, "HUF", true));
            // Mode 1 rewrites the row found by m's f_id, so dimension 0 becomes 800, not 600 +
            // 800.
            m.f_ertek = 800;
            Assert.True(p.felbontasUjModi(null, m, 1, true));
            Assert.Equal(800, p.EddigFelbontott(null, 7, 0, 0, "HUF", true));
            // Mode 2 removes m, so dimension 0 falls back to 0.
            Assert.True(p.felbontasUjModi(null, m, 2, true));
            Assert.Equal(0, p.EddigFelbontott(null, 7, 0, 0, "HUF", true));
            // Without tools the open posting's splits go to felbontasr, apart from the stored ones.
            Assert.True(p.felbontasUjModi(null, new felbontasdisplay { kulcs = 7, m01 = 2, kh_kod = 0, kv_kod = 0, f_ertek = 50 }, 0, false));
            // The 50 saved with false shows only when reading with false; the stored side keeps
            // only kv after m was removed, and tip 3 in HUF sums f_ertek, giving 300 rather than
            // the currency value 1.
            Assert.Equal(new[] { 50.0, 300 }, new[] { p.EddigFelbontott(null, 7, 0, 0, "HUF", false), p.EddigFelbontott(null, 7, 3, 0, "HUF", true) });
        }

        [DbFact]
        public void A_link_is_saved_read_back_and_deleted()
        {
            SqliteDb.Uj();
            var p = new penztardataprovider();
            using (var db = new kontir_elsoEntities(prgvar.EFConnectionString))
            {
                // Voucher SZ1 of partner 5 with an s60 of 1000 is what the link's read-back
                // reports as its amount.
                db.kontirsav.Add(new kontirsav { s35 = "SZ1", s05 = new DateTime(2024, 3, 1), partnerid = 5, valos = 1, konyvtip = 3, s60 = 1000, devertek = 0 });
                db.SaveChanges();
            }
            // The link ties partner 5's document P1 to voucher SZ1; mgj is the note read back as
            // hore.
            var k = new kapcsf { partnerid = 5, s35 = "P1", s35_1 = "SZ1", mgj = "előleg" };
            Assert.False(p.OsszerendelesVan(k));
            Assert.True(p.UjOsszerendeles(k));
            Assert.True(p.OsszerendelesVan(k));
            // The same link twice breaks the key and is refused.
            Assert.False(p.UjOsszerendeles(new kapcsf { partnerid = 5, s35 = "P1", s35_1 = "SZ1" }));
            // Listing by partner and P1 joins the link with the voucher: bsz comes from s35_1, br
            // from the voucher's s60 of 1000.
            var h = Assert.Single(p.GetAllBizonylatOsszerendeleshezOsszerendelt(5, "P1"));
            Assert.True(h.bsz == "SZ1" && h.br == 1000 && h.hore == "előleg");
            // Deleting takes the same key object; afterwards both the check and the list come back
            // empty.
            Assert.True(p.OsszerendelesDel(k));
            Assert.False(p.OsszerendelesVan(k));
            Assert.Empty(p.GetAllBizonylatOsszerendeleshezOsszerendelt(5, "P1"));
        }

        [DbFact]
        public void The_performance_date_goes_to_the_voucher_or_the_open_posting()
        {
            SqliteDb.Uj();
            var p = new penztardataprovider();
            DateTime d1 = new DateTime(2024, 1, 2), d2 = new DateTime(2024, 2, 3);
            // Two saves for bizonylatid 9 leave one value: the second date replaces the first and
            // both saves succeed.
            Assert.True(p.Setbizonylat_egyeb(new bizonylat_egyeb { bizonylatid = 9, eredeti_teljesites_datuma = d1 }, true));
            Assert.True(p.Setbizonylat_egyeb(new bizonylat_egyeb { bizonylatid = 9, eredeti_teljesites_datuma = d2 }, true));
            Assert.Equal(d2, p.Getbizonylat_egyeb(9).eredeti_teljesites_datuma);
            int kulcs;
            using (var db = new kontir_elsoEntities(prgvar.EFConnectionString))
            {
                // SaveChanges fills the generated kulcs, which then becomes the id passed with
                // false.
                var r = db.kontirsavr.Add(new kontirsavr { valos = 1 });
                db.SaveChanges();
                kulcs = r.kulcs;
            }
            // Without tools the id given is the open posting's key.
            Assert.True(p.Setbizonylat_egyeb(new bizonylat_egyeb { bizonylatid = kulcs, eredeti_teljesites_datuma = d1 }, false));
            using (var db = new kontir_elsoEntities(prgvar.EFConnectionString))
                Assert.Equal(d1, db.kontirsavr.Find(kulcs).fdat);
        }
    }
}
