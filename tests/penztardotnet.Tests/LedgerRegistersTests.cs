/*
 * Drives the ledger registers through penztardataprovider: ledger accounts, partners with their
 * groups, VAT types with dated rates, and posting rules. Each test starts through Uj, writes
 * through the provider's Muv methods with mode 0, 1 or 2 for new, modify and delete, and reads
 * back through the GetAll and single-row reads. Konyvel marks what a saved posting uses, so the
 * tests can check the hasznalt flag and that used rows are kept.
 */
using Xunit;

namespace penztardotnet.Tests
{
    // The registers fokonyvitorzs, partnerek, wind_afatipusok and akk through the provider calls
    // they make. Not run here: SzamlatukorTorolheto (T-SQL on tables outside the model), and the
    // lists Szamlatukorlista and Akkpblista, which run under the WPF progress window; the statements
    // of the account and breakdown-type lists run with the values those lists pass.
    public class LedgerRegistersTests
    {
        static penztardataprovider Uj()
        {
            SqliteDb.Uj();
            return new penztardataprovider();
        }

        // Saving a posting flags the account, rate and partner it uses; the registers keep those.
        static void Konyvel(kontirsav k)
        {
            using var db = new kontir_elsoEntities();
            new penztardataprovider().Hasznalttatesz(db, k);
            db.SaveChanges();
        }

        [DbFact]
        public void Ledger_accounts_new_modify_delete_and_a_posted_account_is_flagged()
        {
            var p = Uj();
            // idegen is given as an empty string here; the read-back shows null, so an empty value
            // is stored as null.
            Assert.True(p.SzamlatukorMuv(new szamlatukor { idoszak_azonosito = 3, f01 = "3811", f02 = "Pénztár", f00 = "index", idegen = "" }, 0));
            Assert.True(p.SzamlatukorMuv(new szamlatukor { idoszak_azonosito = 3, f01 = "384", f02 = "Bank" }, 0));
            Assert.Null(p.EgySzamlatukoradatKiolvas(null, 3, "3811").idegen);
            // The list is ordered by f01 as text, so 3811 comes before 384 and index 0 is the cash
            // account.
            var modi = p.GetAllSzamlatukorDisplay(3)[0];
            modi.f02 = "Házipénztár";
            // egyenleg 1 is what shows as zárt in egyenlegdispl.
            modi.egyenleg = 1;
            Assert.True(p.SzamlatukorMuv(modi, 1));
            // Posting to 3811 sets that account's hasznalt to 1.
            Konyvel(new kontirsav { idoszak_azonosito = 3, s27 = "3811" });
            // Index 1 is 384, deleted in mode 2; 3811 stays.
            Assert.True(p.SzamlatukorMuv(p.GetAllSzamlatukorDisplay(3)[1], 2));

            var a = Assert.Single(p.GetAllSzamlatukorDisplay(3));
            Assert.Equal(("3811", "Házipénztár", "zárt", (short)1), (a.f01, a.f02, a.egyenlegdispl, a.hasznalt));
            // Accounts belong to a period: period 4 has none.
            Assert.Empty(p.GetAllSzamlatukorDisplay(4));
        }

        [DbFact]
        public void The_account_and_breakdown_type_lists_read_the_periods_range_and_the_given_type()
        {
            var p = Uj();
            using var db = new kontir_elsoEntities();
            // Four accounts go into period 3 and one into period 4, so the range and the period
            // both narrow the list.
            foreach (var (idoszak, f01) in new[] { (3, "384"), (3, "3811"), (3, "311"), (3, "5"), (4, "382") })
                db.szamlatukor.Add(new szamlatukor { idoszak_azonosito = idoszak, f01 = f01, f02 = "Sz" + f01, idegen = "" });
            db.felbonttipkhp.Add(new felbonttipkhp { fbonttip = 2, fbontnev = "B" });
            db.felbonttipkhp.Add(new felbonttipkhp { fbonttip = 1, fbontnev = "A" });
            db.SaveChanges();
            // Bounds compare as text: 3811 and 384 fall between 38 and 39, 311 and 5 fall below
            // 38, and 382 is in period 4.
            var par = new Listaparams { fokonyviszamtol = "38", fokonyviszamig = "39", idoszak_azonosito = 3, tipus = 2 };

            // The statement takes its parameters in this order: lower bound, upper bound, period.
            var szamlak = db.Database.SqlQuery<szamlatukor>(p.SzamlatukorListasqlosszeallit(par), par.fokonyviszamtol, par.fokonyviszamig, par.idoszak_azonosito);
            Assert.Equal(new[] { "3811", "384" }, szamlak.Select(t => t.f01));
            // Only rows of the given type 2 come back, here B.
            var tipusok = db.Database.SqlQuery<felbonttipkhp>(p.felbonttipkhplistasqlosszeallit(par), par.tipus);
            Assert.Equal("B", Assert.Single(tipusok).fbontnev);
        }

        [DbFact]
        public void Partners_new_modify_groups_delete_and_a_partner_on_a_voucher_stays()
        {
            var p = Uj();
            using (var db = new kontir_elsoEntities())
            {
                db.pcsoptip.Add(new pcsoptip { pcsnev = "Vevők" });
                db.pcsoptip.Add(new pcsoptip { pcsnev = "Szállítók" });
                db.SaveChanges();
            }
            // Id 0 gives empty data for a new partner; the group list starts with a no-group
            // entry, then the groups by name.
            var adat = p.GetPartnerModiAdat(0);
            Assert.Equal(new[] { "-- Nincs csoport --", "Szállítók", "Vevők" }, adat.cs.Select(c => c.pcsnev));
            int szall = adat.cs[1].pcstipid, vevo = adat.cs[2].pcstipid;
            adat.p.nev1 = "Kiss";
            adat.p.nev2 = "Anna";
            adat.p.irsz = "2600";
            adat.p.telepules = "Vác";
            adat.pcstipid = vevo;
            // Mode 0 returns the new partner's id; mode 1 below returns the same id.
            int id = p.PartnerMuv(null, adat, 0);
            Assert.True(id > 0);
            var modi = p.GetPartnerModiAdat(id);
            modi.p.nev2 = "Éva";
            Assert.Equal(id, p.PartnerMuv(null, modi, 1));
            // This adds the partner to the suppliers group as well; the customers list still shows
            // it, so one partner can sit in several groups.
            Assert.True(p.PartnerCsoportModi(id, szall, 1, 1));
            var d = Assert.Single(p.GetAllPartnerDisplay(0, 0, szall));
            // nev joins nev1 and nev2 with a space, cim joins irsz and telepules.
            Assert.Equal(("Kiss Éva", "2600 Vác"), (d.nev, d.cim));
            Assert.Single(p.GetAllPartnerDisplay(0, 0, vevo));
            // pcsop_tool refuses a group that does not exist; pcsoptip_torol keeps a group with partners.
            Assert.False(p.PartnerCsoportModi(id, 999, 1, 1));
            Assert.Equal(0, p.PartnerCsoportMuv(new pcsoptip { pcstipid = vevo }, 2));

            // partner_torol answers 0 and keeps a partner on a voucher.
            using (var db = new kontir_elsoEntities())
            {
                // A cash voucher head now refers to the partner.
                db.penztarfej.Add(new penztarfej { partnerid = id, bdatum = DateTime.Today, bido = DateTime.Now });
                db.SaveChanges();
            }
            // A delete with a group chosen adds no group row.
            var torol = new PartnerModiAdat { p = new partner { partnerid = id }, pcstipid = vevo };
            Assert.Equal(0, p.PartnerMuv(null, torol, 2));
            // Group 0 lists partners of every group, so the refused partner is still there.
            Assert.Single(p.GetAllPartnerDisplay(0, 0, 0));
            using (var db = new kontir_elsoEntities())
            {
                db.penztarfej.RemoveRange(db.penztarfej);
                db.SaveChanges();
            }
            // With the voucher gone the delete answers 1, and the partner leaves the group lists
            // too.
            Assert.Equal(1, p.PartnerMuv(null, torol, 2));
            Assert.Empty(p.GetAllPartnerDisplay(0, 0, 0));
            Assert.Empty(p.GetAllPartnerDisplay(0, 0, szall));
            // The customers group has no partners left, so its delete now answers 1.
            Assert.Equal(1, p.PartnerCsoportMuv(new pcsoptip { pcstipid = vevo }, 2));
        }

        [DbFact]
        public void Vat_types_and_rates_new_modify_delete_the_rate_in_force_and_a_posted_rate_is_flagged()
        {
            var p = Uj();
            // Mode 0 returns the new type's id; mode 1 returns the id it was given.
            int tid = p.AfatipusokMuv(new afatipusok { afatipus_nev = "Általános" }, 0);
            Assert.True(tid > 0);
            Assert.Equal(tid, p.AfatipusokMuv(new afatipusok { afatipusid = tid, afatipus_nev = "Normál" }, 1));
            var regi = new afatip { afatipusid = tid, afa = 27, afabiznev = "27%", ervkezd = new DateTime(2012, 1, 1) };
            // Saving fills regi.afatipid, which is used later to modify and post this rate.
            Assert.True(p.AfaMuv(regi, 0) > 0);
            Assert.True(p.AfaMuv(new afatip { afatipusid = tid, afa = 5, afabiznev = "5%", ervkezd = new DateTime(2024, 1, 1) }, 0) > 0);
            // The rate in force on a date is the one started last before it, not the highest.
            using (var db = new kontir_elsoEntities())
            {
                Assert.Equal(27d, p.ervenyes_afakulcs(db, tid, new DateTime(2023, 12, 31)));
                Assert.Equal(5d, p.ervenyes_afakulcs(db, tid, new DateTime(2024, 6, 1)));
                // Before the earliest start date there is no rate and 0 comes back.
                Assert.Equal(0d, p.ervenyes_afakulcs(db, tid, new DateTime(2011, 12, 31)));
            }
            var kulcsok = p.GetAllAfatipusAfaja(tid);
            // The list gives 5 before 27, so kulcsok[1] is the 2012 rate regi.
            Assert.Equal(new[] { 5m, 27m }, kulcsok.Select(x => x.afa));
            kulcsok[1].afatetnev = "általános";
            Assert.Equal(regi.afatipid, p.AfaMuv(kulcsok[1], 1));
            // Posting with the 27% rate flags it.
            Konyvel(new kontirsav { afatipid = regi.afatipid });
            // The unposted 5% rate is deleted.
            Assert.True(p.AfaMuv(kulcsok[0], 2) > 0);
            int mas = p.AfatipusokMuv(new afatipusok { afatipus_nev = "Mentes" }, 0);
            // The second type, never posted, is deleted.
            p.AfatipusokMuv(new afatipusok { afatipusid = mas }, 2);

            // A new provider instance reads back what was saved.
            var q = new penztardataprovider();
            var r = Assert.Single(q.GetAllAfatipusAfaja(tid));
            Assert.Equal((27m, "általános", (short)1), (r.afa, r.afatetnev, r.hasznalt));
            var t = Assert.Single(q.GetAllAfatipus());
            // Only Normál remains, and it shows as used after only its rate was posted.
            Assert.Equal(("Normál", (short)1), (t.afatipus_nev, t.hasznalt));
        }

        [DbFact]
        public void Posting_rules_new_modify_delete_by_period_and_kind()
        {
            var p = Uj();
            Assert.True(p.AkkpbMuv(new akkpb { idoszak_azonosito = 3, tipus = 0, akkpbid = "B01", akkpbkjell = "K", akkpbell = "911", akkpbafa = "467", akkpbmegj = "" }, 0));
            Assert.True(p.AkkpbMuv(new akkpb { idoszak_azonosito = 3, tipus = 0, akkpbid = "A01", akkpbkjell = "T" }, 0));
            // The key is period, kind and id: B01 exists under kind 0 and kind 1.
            Assert.True(p.AkkpbMuv(new akkpb { idoszak_azonosito = 3, tipus = 1, akkpbid = "B01" }, 0));
            // GetAllAkk orders by id, so index 1 is B01 of kind 0.
            var modi = p.GetAllAkk(3, 0)[1];
            modi.akkpbmegnevezes = "Árbevétel";
            modi.akkpbell = "912";
            Assert.True(p.AkkpbMuv(modi, 1));
            // The delete gets only the key fields.
            Assert.True(p.AkkpbMuv(new akkpb { idoszak_azonosito = 3, tipus = 0, akkpbid = "A01" }, 2));

            var b = Assert.Single(new penztardataprovider().GetAllAkk(3, 0));
            // The empty akkpbmegj reads back as null; the other fields keep their modified values.
            Assert.Equal(("B01", "Árbevétel", "912", "467", (string)null), (b.akkpbid, b.akkpbmegnevezes, b.akkpbell, b.akkpbafa, b.akkpbmegj));
            Assert.Equal("912", p.EgyAkkadatKiolvas(null, 3, 0, "B01").akkpbell);
            // The kind 1 row is untouched by the changes to kind 0.
            Assert.Single(p.GetAllAkk(3, 1));
        }
    }
}
