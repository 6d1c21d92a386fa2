/*
 * Checks the provider's reads of open rows (the tables ending in r) and of stored vouchers on a
 * fresh SQLite model. Uj resets the database, signs in user 7 through prgvar and adds partner 1.
 * The returned context only seeds rows, and each check runs through a separately created provider.
 * Generated keys start at 1 in insert order, and several assertions depend on that.
 */
using Xunit;

namespace penztardotnet.Tests
{
    // The provider's queries (penztardataprovider.Lekerdezesek.cs), over the SQLite model.
    public class QueryTests
    {
        static kontir_elsoEntities Uj()
        {
            SqliteDb.Uj();
            // The open rows read below are those whose penztarfejid or kruserid is 7.
            prgvar.Aktuseradat = new kruser { kruserid = 7 };
            var db = new kontir_elsoEntities(prgvar.EFConnectionString);
            // The test expects nev1 "Kiss " and nev2 "Anna" to be joined as "Kiss Anna".
            db.partner.Add(new partner { nev1 = "Kiss ", nev2 = "Anna" });
            db.SaveChanges();
            return db;
        }

        /// <summary>
        /// An open item of owner fej, with partner 1.
        /// </summary>
        static penztartetelr Nyitott(int fej, string ebszam) => new penztartetelr { penztarfejid = fej, ebszam = ebszam, edatum = new DateTime(2024, 3, 1), partnerid = 1 };

        /// <summary>
        /// The defaults match the filter used with book 1, account 11 and user 7, with an amount of
        /// 100.
        /// </summary>
        static kontirsavr Kontir(int biz, short fiok = 11, int tip = 1, string s20 = "K", int user = 7) =>
            new kontirsavr { bizonylatid = biz, fiokkod = fiok, konyvtip = tip, s20 = s20, kruserid = user, s60 = 100 };

        [DbFact]
        public void Penztaradatokkiolvas_reads_the_users_open_items_with_their_open_postings_and_splits()
        {
            using var db = Uj();
            // B belongs to owner 8, so only A and C are read, in that order.
            db.penztartetelr.AddRange(new[] { Nyitott(7, "A"), Nyitott(8, "B"), Nyitott(7, "C") });
            db.SaveChanges();
            // This is saved after the items, so bizonylatid 1 points at item A, and the posting's
            // kulcs is 1.
            db.kontirsavr.Add(Kontir(1));
            db.SaveChanges();
            // Only the open split (40) is expected under the posting. The stored one (60) is not
            // read here.
            db.felbontasr.Add(new felbontasr { kulcs = 1, f_ertek = 40 });
            db.felbontas_kont.Add(new felbontas_kont { kulcs = 1, f_ertek = 60 });
            db.SaveChanges();

            var adat = new penztarfejdisplay { felad = 1 };
            Assert.True(new penztardataprovider().Penztaradatokkiolvas(ref adat));
            Assert.Equal(new[] { "A", "C" }, adat.tetelek.Select(t => t.ebszam));
            Assert.Equal("Kiss Anna", adat.tetelek[0].pnev);
            Assert.Equal(100m, adat.tetelek[0].kontirozasok.Single().s60);
            Assert.Equal(40m, adat.tetelek[0].kontirozasok[0].felbontasok.Single().f_ertek);
            // Item C has no postings.
            Assert.Empty(adat.tetelek[1].kontirozasok);
        }

        [DbFact]
        public void Penztaradatokkiolvas_reads_a_stored_voucher_header_and_items_and_nothing_for_an_unknown_one()
        {
            using var db = Uj();
            // felad 0 on the header marks a stored voucher.
            var fej = db.penztarfej.Add(new penztarfej { bszamstr = "BX1/2024", bdatum = new DateTime(2024, 3, 1), bszam = 5, osszeg = 300, devrovnev = "HUF", partnerid = 1, kiorbe = 1, felad = 0 });
            db.SaveChanges();
            // T2 belongs to header 99, and the open item R is not read for a stored voucher, so
            // only T1 comes back.
            db.penztartetel.AddRange(new[] { new penztartetel { penztarfejid = fej.penztarfejid, ebszam = "T1", brutto_osszesen = 300 }, new penztartetel { penztarfejid = 99, ebszam = "T2" } });
            db.penztartetelr.Add(Nyitott(fej.penztarfejid, "R"));
            db.SaveChanges();

            var adat = new penztarfejdisplay { penztarfejid = fej.penztarfejid };
            var p = new penztardataprovider();
            Assert.True(p.Penztaradatokkiolvas(ref adat));
            Assert.Equal(("BX1/2024", 5, 300m, 0m, "Kiss Anna"), (adat.bszamstr, adat.bszam, adat.osszeg, adat.osszegdeviza, adat.pnev));
            Assert.Equal("T1", adat.tetelek.Single().ebszam);
            // T1 has no partner set, so its pnev stays empty.
            Assert.Equal("", adat.tetelek[0].pnev);

            var nincs = new penztarfejdisplay { penztarfejid = 42, mgj = "marad" };
            // An unknown header gives false and leaves the display fields untouched.
            Assert.False(p.Penztarfejkiolvas(db, nincs));
            Assert.Equal("marad", nincs.mgj);
        }

        [DbFact]
        public void GetAllKontirsavrbizonylathoz_filters_item_book_account_and_optionally_jelleg_and_user()
        {
            using var db = Uj();
            // These get kulcs 1 to 5. Rows 3 to 5 fail the account, book or item filter.
            db.kontirsavr.AddRange(new[] { Kontir(3), Kontir(3, s20: "T", user: 8), Kontir(3, fiok: 1), Kontir(3, tip: 2), Kontir(4) });
            db.SaveChanges();
            var p = new penztardataprovider();
            // An empty jelleg and user 0 apply no filter, so keys 1 and 2 remain.
            Assert.Equal(new[] { 1, 2 }, p.GetAllKontirsavrbizonylathoz(3, 1, 11, "", 0).Select(k => k.kulcs));
            Assert.Equal(2, p.GetAllKontirsavrbizonylathoz(3, 1, 11, "T", 0).Single().kulcs);
            // A null jelleg with user 7 keeps only user 7's row.
            Assert.Equal(1, p.GetAllKontirsavrbizonylathoz(3, 1, 11, null, 7).Single().kulcs);
        }

        [DbFact]
        public void GetAllFelbontas_reads_stored_or_open_splits_of_one_posting()
        {
            using var db = Uj();
            db.felbontasr.AddRange(new[] { new felbontasr { kulcs = 2, m01 = 1, f_ertek = 10 }, new felbontasr { kulcs = 3, f_ertek = 20 } });
            db.felbontas_kont.Add(new felbontas_kont { kulcs = 2, bizonylatid = 9, kh_kod = 4, f_ertek = 30 });
            db.felbonttipkhp.Add(new felbonttipkhp { fbonttip = 0, fbontnev = "M1" });
            db.SaveChanges();
            var p = new penztardataprovider();
            // false reads the open split table; true reads felbontas_kont.
            Assert.Equal((1, "M1", 10m), p.GetAllFelbontas(2, false).Select(f => (f.m01, f.mname, f.f_ertek)).Single());
            Assert.Equal((9, 4, 30m), p.GetAllFelbontas(2, true).Select(f => (f.bizonylatid, f.kh_kod, f.f_ertek)).Single());
            // Key 3 exists only among the open splits, so the stored read is empty.
            Assert.Empty(p.GetAllFelbontas(3, true));
        }

        [DbFact]
        public void GetAktualisArfolyam_takes_the_banks_latest_rate_on_or_before_the_day()
        {
            using var db = Uj();
            db.arfolyam.AddRange(new[] {
                new arfolyam { devrovnev = "EUR", bankid = 1, devdat = new DateTime(2024, 3, 1), devertk = 390 },
                new arfolyam { devrovnev = "EUR", bankid = 1, devdat = new DateTime(2024, 3, 4), devertk = 395 },
                new arfolyam { devrovnev = "EUR", bankid = 2, devdat = new DateTime(2024, 3, 3), devertk = 400 },
                new arfolyam { devrovnev = "USD", bankid = 1, devdat = new DateTime(2024, 3, 3), devertk = 360 } });
            db.SaveChanges();
            var p = new penztardataprovider();
            var arf = new arfolyam();
            // On 3 March, bank 1's latest EUR rate is the one from 1 March (390). Bank 2 and USD
            // are ignored.
            Assert.True(p.GetAktualisArfolyam(db, 1, "EUR", new DateTime(2024, 3, 3), ref arf));
            Assert.Equal(390m, arf.devertk);
            // 10:00 on 4 March still matches that day's rate (395).
            Assert.True(p.GetAktualisArfolyam(db, 1, "EUR", new DateTime(2024, 3, 4, 10, 0, 0), ref arf));
            Assert.Equal(395m, arf.devertk);
            // Before any rate it returns false and leaves arf at the last value read.
            Assert.False(p.GetAktualisArfolyam(db, 1, "EUR", new DateTime(2024, 2, 29), ref arf));
            Assert.Equal(395m, arf.devertk);
        }

        /// <summary>
        /// A plain Fact, with no database needed.
        /// </summary>
        [Fact]
        public void GetLogika_names_the_voucher_and_posting_date_logic_and_nothing_else()
        {
            var p = new penztardataprovider();
            // Only 0 and 1 have names. Any other code gives an empty string.
            Assert.Equal(new[] { "Bizonylat dátuma szerint", "Feladás dátuma szerint", "" }, new[] { 0, 1, 2 }.Select(p.GetLogika));
        }
    }
}
