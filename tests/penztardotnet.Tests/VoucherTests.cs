/*
 * Checks penztardataprovider's voucher operations on a new SQLite file database per test: listing,
 * posting deletion, the daily report, posting export, printing, and the reversal checks and
 * reversal. Db seeds one partner and desk 1, and Fej adds vouchers, optionally with document,
 * posting and split rows. Results are then read through the provider or through a second context.
 * DbFact skips every test where the native SQLite library cannot load.
 */
using System.Xml.Linq;
using Xunit;

namespace penztardotnet.Tests
{
    public class VoucherTests
    {
        /// <summary>
        /// Every voucher gets this date, and its time is offset by its number in minutes.
        /// </summary>
        static readonly DateTime Nap = new DateTime(2024, 3, 4);

        // A fresh database with partner 1 and desk 1 (letter X).
        static kontir_elsoEntities Db()
        {
            // Must run before the context is built, because it sets prgvar's connection strings to
            // the new file.
            SqliteDb.Uj();
            var db = new kontir_elsoEntities();
            // The partner's name parts are stored separately. The tests expect the listings' pnev
            // to be them joined as stored.
            db.partner.Add(new partner { nev1 = "Kiss ", nev2 = "Anna" });
            // Being the first row, this desk gets id 1, which Fej uses together with letter X in
            // the voucher numbers.
            db.hppenztar.Add(new hppenztar { penztarnev = "Fő", betujel = "X", devrovnev = "HUF", hasznalt_penztar = 1 });
            db.SaveChanges();
            return db;
        }

        // A HUF voucher of desk 1, period 1 with one item; with kontir its item has a document, a posting and a split.
        static penztarfej Fej(kontir_elsoEntities db, short kiorbe, int pbiz, decimal osszeg, bool kontir = false, short storno = 0)
        {
            // kiorbe 0 gives prefix "B", anything else "K". For example, kiorbe 1 and pbiz 2 give
            // "KX2/2024".
            var f = db.penztarfej.Add(new penztarfej
            {
                idoszak_azonosito = 1, hppenztarid = 1, kiorbe = kiorbe, pbizszam = pbiz, bszamstr = (kiorbe == 0 ? "B" : "K") + "X" + pbiz + "/2024",
                bdatum = Nap, bido = Nap.AddMinutes(pbiz), osszeg = osszeg, devrovnev = "HUF", partnerid = 1, felad = 1, storno = storno
            });
            // Saving here assigns penztarfejid, which the item row below needs.
            db.SaveChanges();
            int bid = 0;
            // Each SaveChanges inside supplies the generated key (bizonylatid, then kulcs) that
            // the next row refers to. Without kontir, bid stays 0.
            if (kontir)
            {
                var b = db.bizonylat.Add(new bizonylat { bizonylat_szama = "E" + pbiz, bizonylat_brutto = osszeg });
                db.SaveChanges();
                bid = b.bizonylatid;
                var k = db.kontirsav.Add(new kontirsav { bizonylatid = bid, konyvtip = 1, idoszak_azonosito = 1, s05 = Nap, s25 = "381", s27 = "311", s35 = "E" + pbiz, s60 = osszeg, pbiz = f.bszamstr, devrovnev = "HUF" });
                db.SaveChanges();
                db.felbontas_kont.Add(new felbontas_kont { kulcs = k.kulcs, bizonylatid = bid, f_ertek = osszeg });
            }
            // ebszam "E" plus the number is what the print test matches each item against.
            db.penztartetel.Add(new penztartetel { penztarfejid = f.penztarfejid, bizonylatid = bid, ebszam = "E" + pbiz, edatum = Nap, brutto_osszesen = osszeg, brutto_osszesen_ft = osszeg, partnerid = 1 });
            db.SaveChanges();
            return f;
        }

        [DbFact]
        public void GetAllPenztarfej_lists_one_side_of_the_desk_and_period_in_voucher_order()
        {
            using var db = Db();
            Fej(db, 1, 2, 100);
            Fej(db, 1, 1, 100);
            Fej(db, 0, 1, 50);
            // Moving voucher 3 to desk 2 after creation must drop it from the desk 1 listing.
            Fej(db, 1, 3, 100).hppenztarid = 2;
            db.SaveChanges();

            // The vouchers were added as 2 then 1 but must come back in number order. The last
            // argument picks the side: 1 gives the K vouchers, 0 the single B one.
            var bevetel = new penztardataprovider().GetAllPenztarfej(1, 1, 1);
            Assert.Equal(new[] { "KX1/2024", "KX2/2024" }, bevetel.Select(x => x.bszamstr));
            Assert.Equal("Kiss Anna", bevetel[0].pnev);
            Assert.Equal("BX1/2024", Assert.Single(new penztardataprovider().GetAllPenztarfej(1, 1, 0)).bszamstr);
        }

        [DbFact]
        public void KontirsavTorol_deletes_a_posting_with_its_splits_but_not_one_of_a_reversed_voucher()
        {
            using var db = Db();
            Fej(db, 1, 1, 100, true);
            Fej(db, 1, 2, 100, true, storno: 1);
            var dp = new penztardataprovider();
            // Ordered keys put the first voucher's posting at index 0, because keys grow with
            // insertion.
            int[] kulcsok = db.kontirsav.OrderBy(k => k.kulcs).Select(k => k.kulcs).ToArray();
            string msg = "";

            // Deleting the posting also removes its split, leaving only the second voucher's rows.
            Assert.True(dp.KontirsavTorol(new kontirsavdisplay { kulcs = kulcsok[0] }, ref msg));
            Assert.Equal(kulcsok[1], db.kontirsav.Single().kulcs);
            Assert.Equal(kulcsok[1], db.felbontas_kont.Single().kulcs);
            // The second voucher has storno 1, so deletion is refused with a message and its
            // posting stays.
            Assert.False(dp.KontirsavTorol(new kontirsavdisplay { kulcs = kulcsok[1] }, ref msg));
            Assert.Contains("Sztornózott", msg);
            Assert.Single(db.kontirsav);
        }

        [DbFact]
        public void NapiJelentes_finds_no_report_in_a_range_without_vouchers()
        {
            using var db = Db();
            Fej(db, 1, 1, 100);
            // The range starts the day after the only voucher, so there is nothing to report.
            var par = new Listaparams { listakod = 201, hppenztarid = 1, idoszak_azonosito = 1, datumtol = Nap.AddDays(1), datumig = Nap.AddDays(30) };

            Assert.False(new penztardataprovider().NapiJelentes(ref par));
        }

        [DbFact]
        public void Feladom_writes_the_postings_marks_the_vouchers_posted_and_names_those_without_posting()
        {
            using var db = Db();
            var kesz = Fej(db, 1, 1, 100, true);
            var hiany = Fej(db, 1, 2, 70);
            // Voucher B1 has a posting but an earlier posting date, so the export must skip it. It
            // shares document number E1 with K1, which is why the test checks Pbiz.
            var regi = Fej(db, 0, 1, 30, true);
            regi.fdate = Nap;
            db.SaveChanges();
            string fajl = Path.GetTempFileName(), hibas = "", res = "";

            // hibas collects the numbers of vouchers that have no posting, here KX2.
            Assert.True(new penztardataprovider().Feladom(new Listaparams { hppenztarid = 1, datumtol = Nap, datumig = Nap }, ref hibas, fajl, ref res));
            var biz = Assert.Single(XDocument.Load(fajl).Descendants("bizonylat"));
            Assert.Equal("E1", biz.Element("azonosito").Value);
            Assert.Equal("KX1/2024", Assert.Single(biz.Descendants("naplosor")).Element("Pbiz").Value);
            Assert.Contains("KX2/2024", hibas);
            // A fresh context reads the saved values rather than db's tracked entities.
            using var uj = new kontir_elsoEntities();
            // The exported voucher gets today's date, the one without a posting stays null, and
            // the earlier date is kept.
            Assert.Equal(DateTime.Today, uj.penztarfej.Find(kesz.penztarfejid).fdate);
            Assert.Null(uj.penztarfej.Find(hiany.penztarfejid).fdate);
            Assert.Equal(Nap, uj.penztarfej.Find(regi.penztarfejid).fdate);
        }

        [DbFact]
        public void GetAllPenztarBizonylatNyomtatashoz_gives_the_numbered_range_with_items_and_print_settings()
        {
            using var db = Db();
            foreach (int i in new[] { 1, 2, 3 })
                Fej(db, 1, i, 100 * i);
            Fej(db, 0, 2, 50);
            // The period's parameter XML sets hp_peldbe to 2, and that value comes back as
            // bevetpeldany.
            prgvar.idoszakok = new List<idoszakwidthparams> { new idoszakwidthparams { idoszak_azonosito = 1, hpparam = "<p><hp_peldbe>2</hp_peldbe></p>" } };
            var dp = new penztardataprovider();

            // KX1 to KX2 gives amounts 100 and 200. KX3 and the B side's voucher 2 are left out.
            var lista = dp.GetAllPenztarBizonylatNyomtatashoz("KX1/2024", "KX2/2024", 1);
            Assert.Equal(new[] { 100m, 200m }, lista.Select(x => x.osszeg));
            Assert.All(lista, x => Assert.Equal("E" + x.pbizszam, Assert.Single(x.tetelek).ebszam));
            Assert.Equal(2, lista[0].bevetpeldany);
            Assert.Equal("Kiss Anna", lista[0].pnev);
            // A number with no voucher gives an empty list.
            Assert.Empty(dp.GetAllPenztarBizonylatNyomtatashoz("KX9/2024", "KX9/2024", 1));
        }

        [DbFact]
        public void Sztornozhato_refuses_reversing_a_receipt_that_would_leave_the_desk_negative()
        {
            using var db = Db();
            var bevet = Fej(db, 1, 1, 1000);
            var kiad = Fej(db, 0, 1, 300);
            var dp = new penztardataprovider();
            string msg = "";

            // Reversing the 300 payment only raises the balance. Reversing the 1000 receipt would
            // leave 1000 − 300 − 1000 = −300, so it is refused.
            Assert.True(dp.Sztornozhato(new penztarfejdisplay_gridhez { penztarfejid = kiad.penztarfejid }, ref msg));
            Assert.False(dp.Sztornozhato(new penztarfejdisplay_gridhez { penztarfejid = bevet.penztarfejid }, ref msg));
            Assert.Contains("negatív", msg);
            db.nyitohp.Add(new nyitohp { idoszak_azonosito = 1, hppenztarid = 1, nyito_ertek = 500 });
            db.SaveChanges();
            // With an opening balance of 500, the same reversal leaves 500 + 1000 − 300 − 1000 =
            // 200, so it is allowed.
            Assert.True(dp.Sztornozhato(new penztarfejdisplay_gridhez { penztarfejid = bevet.penztarfejid }, ref msg));
        }

        [DbFact]
        public void Penztarbizonylatsztorno_writes_the_negated_counter_voucher_once_and_only_live_references_block()
        {
            using var db = Db();
            var o = Fej(db, 1, 1, 1000, true);
            var dp = new penztardataprovider();

            // A second reversal of the same voucher returns false.
            Assert.True(dp.Penztarbizonylatsztorno(o.penztarfejid));
            Assert.False(dp.Penztarbizonylatsztorno(o.penztarfejid));
            using var uj = new kontir_elsoEntities();
            var s = uj.penztarfej.Single(x => x.penztarfejid != o.penztarfejid);
            // The counter-voucher points to the original through bszam. Both are marked storno, it
            // takes the next K number with the current year, and it carries the negated amount.
            Assert.Equal(((int?)o.penztarfejid, (short)1, (short)1, (short)1, -1000m, "KX2/" + DateTime.Today.Year), (s.bszam, uj.penztarfej.Find(o.penztarfejid).storno, s.storno, s.ev, s.osszeg, s.bszamstr));
            var t = uj.penztartetel.Single(x => x.penztarfejid == s.penztarfejid);
            var k = uj.kontirsav.Single(x => x.bizonylatid == t.bizonylatid);
            // Its item, posting and split are negated, and the posting carries the
            // counter-voucher's number, giving two postings in all.
            Assert.Equal((-1000m, -1000m, s.bszamstr, -1000m), (t.brutto_osszesen, k.s60.Value, k.pbiz, uj.felbontas_kont.Single(x => x.kulcs == k.kulcs).f_ertek));
            Assert.Equal(2, uj.kontirsav.Count());
            // The counter-voucher refers to the original but is itself reversed; a live return voucher blocks.
            Assert.False(dp.Penztarbizonylatsztrahivatkozikesnemsztornozott(o.penztarfejid));
            // A voucher that refers to the original without storno set counts as a live reference.
            uj.penztarfej.Add(new penztarfej { bszam = o.penztarfejid, ev = 1, bdatum = Nap, bido = Nap, devrovnev = "HUF" });
            uj.SaveChanges();
            Assert.True(dp.Penztarbizonylatsztrahivatkozikesnemsztornozott(o.penztarfejid));
        }
    }
}
