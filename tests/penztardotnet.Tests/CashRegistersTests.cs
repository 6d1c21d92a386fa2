/*
 * Each test starts from SqliteDb.Uj, drives penztardataprovider directly and checks the outcome
 * through the provider's own list queries or by reading kontir_elsoEntities. Rows that the
 * provider has no call for, such as breakdown postings, desks with vouchers or rates already
 * stored, are added through the entities first. As the calls show, the last argument of the Muv
 * methods is 0 to add, 1 to modify and 2 to delete. The Excel test writes a workbook with
 * ClosedXML to a temporary file for MnbExcelimport to read.
 */
using ClosedXML.Excel;
using Xunit;

namespace penztardotnet.Tests
{
    // The registers of denominations, breakdown types, cash desks and exchange rates through the
    // provider calls their windows make.
    public class CashRegistersTests
    {
        [DbFact]
        public void CimletMuv_adds_modifies_and_deletes_denominations_of_a_currency()
        {
            SqliteDb.Uj();
            var p = new penztardataprovider();
            Assert.True(p.CimletMuv(new cimlet { devrovnev = "EUR", certek = 500, cnev = "" }, 0));
            Assert.True(p.CimletMuv(new cimlet { devrovnev = "EUR", certek = 100, cnev = "száz" }, 0));
            Assert.True(p.CimletMuv(new cimlet { devrovnev = "HUF", certek = 500, cnev = "ötszáz" }, 0));
            // This modify call passes no id; the EUR 500 row is matched by currency and value and
            // gets the new name and start date, as the list below shows.
            Assert.True(p.CimletMuv(new cimlet { devrovnev = "EUR", certek = 500, cnev = "ötszáz", ervkezd = new DateTime(2024, 1, 1) }, 1));
            var l = p.GetAllCimlet("EUR");
            // The list comes ordered by value, 100 before 500, and the 100 row keeps a null start
            // date.
            Assert.Equal(new[] { (100m, "száz", (DateTime?)null), (500m, "ötszáz", new DateTime(2024, 1, 1)) }, l.Select(c => (c.certek, c.cnev, c.ervkezd)));
            // Deleting l[1], the EUR 500 row, leaves the HUF 500 denomination, so the delete keeps
            // to one currency.
            Assert.True(p.CimletMuv(l[1], 2));
            Assert.Equal(new[] { 100m }, p.GetAllCimlet("EUR").Select(c => c.certek));
            Assert.Single(p.GetAllCimlet("HUF"));
            // Adding a currency and value pair that is already stored is refused with false.
            Assert.False(p.CimletMuv(new cimlet { devrovnev = "EUR", certek = 100 }, 0));
        }

        [DbFact]
        public void A_breakdown_type_in_use_is_reported_and_kept_on_delete()
        {
            SqliteDb.Uj();
            var p = new penztardataprovider();
            int id = p.FelbontastipkMuv(new felbonttipkhp { fbonttip = 1, fbontnev = "M-1", fbontleiras = " gép ", felbaktiv = 1 }, 0);
            Assert.True(id > 0);
            using var db = new kontir_elsoEntities();
            // A breakdown posting whose kh_kod is the new type's id puts the type in use.
            db.felbontas_kont.Add(new felbontas_kont { kulcs = 1, bizonylatid = 1, kh_kod = id });
            db.SaveChanges();
            var t = p.GetAllFelbonttipmind(1).Single();
            // The description is stored trimmed: " gép " reads back as "gép".
            Assert.Equal("gép", t.fbontleiras);
            // felbonttipwind reports 0 after a delete as "in use".
            Assert.Equal(0, p.FelbontastipkMuv(t, 2));
            Assert.Single(p.GetAllFelbonttipmind(1));
            db.felbontas_kont.RemoveRange(db.felbontas_kont);
            db.SaveChanges();
            // With the posting gone, the same delete returns 1 and the type is removed.
            Assert.Equal(1, p.FelbontastipkMuv(t, 2));
            Assert.Empty(p.GetAllFelbonttipmind(1));
        }

        [DbFact]
        public void Opening_balance_of_a_desk_and_a_desk_with_vouchers_keeps_its_currency()
        {
            SqliteDb.Uj();
            using (var db = new kontir_elsoEntities())
            {
                db.hppenztar.Add(new hppenztar { penztarnev = "Fő", betujel = "A", devrovnev = "HUF" });
                db.hppenztar.Add(new hppenztar { penztarnev = "Euró", betujel = "E", devrovnev = "EUR" });
                db.SaveChanges();
                // The test takes desk ids to follow insertion order, 1 for Fő and 2 for Euró, so
                // this voucher belongs to Fő.
                db.penztarfej.Add(new penztarfej { hppenztarid = 1, devrovnev = "HUF", bdatum = DateTime.Today, bido = DateTime.Now });
                db.SaveChanges();
            }
            var p = new penztardataprovider();
            // Nothing stored gives 0. The value saved for the pair 3, 2 reads back, while 4, 2
            // still gives 0, so values are kept per pair of arguments.
            Assert.Equal(0, p.NyitoPenztarErtek(3, 2));
            Assert.True(p.NyitoPenztarModi(3, 2, 1234.5));
            Assert.Equal(1234.5, p.NyitoPenztarErtek(3, 2));
            Assert.Equal(0, p.NyitoPenztarErtek(4, 2));

            Assert.True(p.Vanbizonylatapenztarban(1));
            Assert.False(p.Vanbizonylatapenztarban(2));
            // The letter E belongs to desk 2, so it counts as taken when checked for desk 1 but
            // not when checked for desk 2 itself.
            Assert.True(p.Vanilyenbetujelpenztar("E", 1));
            Assert.False(p.Vanilyenbetujelpenztar("E", 2));
            // Desk 2 has no vouchers and takes a new name, letter and currency; its blank site
            // address reads back as null.
            Assert.True(p.Hppenztarmuv(new hppenztar { hppenztarid = 2, penztarnev = "Valuta", betujel = "V", devrovnev = "USD", telephelycim = " " }));
            var d = p.GetAllHppenztar();
            Assert.Equal(("Valuta", "V", "USD", null), (d[1].penztarnev, d[1].betujel, d[1].devrovnev, d[1].telephelycim));
            Assert.Equal("HUF", d[0].devrovnev);
        }

        [DbFact]
        public void A_currency_and_a_bank_with_rates_are_saved_listed_and_deleted_together()
        {
            SqliteDb.Uj();
            var p = new penztardataprovider();
            Assert.True(p.DevizatipMuv(new devizatip { devrovnev = "EUR", devnev = "Euró" }, 0));
            // A code already there is refused, and the next change does not try it again.
            Assert.False(p.DevizatipMuv(new devizatip { devrovnev = "EUR", devnev = "Másik" }, 0));
            // Modify updates the name and the used flag of the existing EUR row.
            Assert.True(p.DevizatipMuv(new devizatip { devrovnev = "EUR", devnev = "euró", hasznalt = 1 }, 1));
            Assert.Equal(("euró", (short)1), p.GetAllDevizatip().Select(d => (d.devnev, d.hasznalt)).Single());
            int bank = p.BanktipMuv(new bank { rnev = "OTP", banknev = "OTP Bank" }, 0);
            Assert.True(bank > 0);
            // displ is built from the bank name, " - ", the short name and the id in brackets,
            // with a trailing space.
            Assert.Equal("OTP Bank - OTP (" + bank + ") ", p.GetAllBanktip().Single().displ);

            DateTime d1 = new DateTime(2024, 3, 4), d2 = d1.AddDays(1);
            // One call saves several rates: two days at the new bank and one day at the id after
            // it.
            Assert.True(p.ArfolyamMuv(new arfolyam { devrovnev = "EUR", bankid = bank, devdat = d1, devertv = 390, devertk = 391, deverte = 392 },
                new arfolyam { devrovnev = "EUR", bankid = bank, devdat = d2, devertv = 1, devertk = 1, deverte = 1 },
                new arfolyam { devrovnev = "EUR", bankid = bank + 1, devdat = d1, devertv = 5, devertk = 5, deverte = 5 }));
            // Saving the same currency, bank and day again replaces the 1, 1, 1 rates of d2; the
            // list below still holds two rows, newest day first.
            Assert.True(p.ArfolyamMuv(new arfolyam { devrovnev = "EUR", bankid = bank, devdat = d2, devertv = 393, devertk = 394, deverte = 395 }));
            Assert.Equal(new[] { (d2, 394m, 395m), (d1, 391m, 392m) }, p.GetAllArfolyam("EUR", bank).Select(a => (a.devdat, a.devertk, a.deverte)));

            // Deleting the bank returns 0 and takes its rates with it.
            Assert.Equal(0, p.BanktipMuv(new bank { bankid = bank }, 2));
            Assert.Empty(p.GetAllArfolyam("EUR", bank));
            // Deleting the currency also removes its rate at bank + 1 and leaves no currency.
            Assert.True(p.DevizatipMuv(new devizatip { devrovnev = "EUR" }, 2));
            Assert.Empty(p.GetAllArfolyam("EUR", bank + 1));
            Assert.Empty(p.GetAllDevizatip());
        }

        [DbFact]
        public void MnbExcelimport_stores_the_rates_of_known_currencies_within_the_dates_for_bank_1()
        {
            SqliteDb.Uj();
            DateTime d = new DateTime(2024, 3, 4);
            using (var db = new kontir_elsoEntities())
            {
                db.devizatip.Add(new devizatip { devrovnev = "EUR", devnev = "Euró" });
                // A rate is already stored for d + 1 with deverteure 7; the import replaces it,
                // leaving deverteure 0.
                db.arfolyam.Add(new arfolyam { devrovnev = "EUR", bankid = 1, devdat = d.AddDays(1), devertk = 1, deverteure = 7 });
                db.SaveChanges();
            }
            string fajl = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (var wb = new XLWorkbook())
            {
                var ws = wb.AddWorksheet("MNB");
                // Row 1 holds the header and the currency codes, row 2 the unit, and rows 3 to 5
                // the days d to d + 2 with EUR rates 390.5, 391.5 and 392.5.
                ws.Cell(1, 1).Value = "Dátum/ISO";
                ws.Cell(1, 3).Value = "EUR";
                ws.Cell(1, 4).Value = "XYZ";
                ws.Cell(2, 3).Value = 1;
                for (int i = 0; i < 3; i++)
                {
                    ws.Cell(3 + i, 1).Value = d.AddDays(i);
                    ws.Cell(3 + i, 3).Value = 390.5 + i;
                    // XYZ is not a stored currency, so its column is not imported.
                    ws.Cell(3 + i, 4).Value = 9;
                }
                wb.SaveAs(fajl);
            }
            // Only d + 1 and d + 2 fall within the dates, so 391.5 and 392.5 are saved as both
            // devertk and devertv, and the 390.5 of day d is skipped.
            Assert.True(new penztardataprovider().MnbExcelimport(d.AddDays(1), d.AddDays(2), fajl));
            using (var db = new kontir_elsoEntities())
                Assert.Equal(new[] { ("EUR", d.AddDays(1), 391.5m, 391.5m, 0m), ("EUR", d.AddDays(2), 392.5m, 392.5m, 0m) },
                    db.arfolyam.OrderBy(a => a.devdat).ToList().Select(a => (a.devrovnev, a.devdat, a.devertk, a.devertv, a.deverteure)));
            // A file that does not exist gives false.
            Assert.False(new penztardataprovider().MnbExcelimport(d, d, fajl + "x"));
        }
    }
}
