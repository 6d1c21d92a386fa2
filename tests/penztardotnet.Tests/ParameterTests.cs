/*
 * Checks the period parameter string (hpparam XML) as it is edited with strproc's Set/Find
 * helpers, stored by SaveParam and read back through GetIdoszakParam. It also checks the
 * per-account currency list built from that string. Each test starts on an empty SQLite database
 * with one period added by Idoszak.
 */
using Xunit;

namespace penztardotnet.Tests
{
    // The period parameter screens (parameterek/altparegyeb, altparfokonyviszamok) through the provider.
    public class ParameterTests
    {
        /// <summary>
        /// Adds a 2024 period whose parameters are an empty hpparameterek root, and returns its
        /// generated id.
        /// </summary>
        static short Idoszak(kontir_elsoEntities db)
        {
            var i = db.idoszak.Add(new idoszak { idoszak_nev = "2024", idoszak_kezdete = new DateTime(2024, 1, 1), hpparam = "<hpparameterek/>" });
            db.SaveChanges();
            return i.idoszak_azonosito;
        }

        [DbFact]
        public void Settings_saved_under_the_control_names_are_read_back_and_reach_the_period_list()
        {
            SqliteDb.Uj();
            using var db = new kontir_elsoEntities();
            short iid = Idoszak(db);
            var dc = new penztardataprovider();
            string p = dc.GetIdoszakParam(iid);
            // The setters change the local string by ref. Nothing reaches the database until
            // SaveParam.
            strproc.SetBooleanParam(ref p, "kt_mkell", false);
            strproc.SetIntegerParam(ref p, "kt_alapra", 1);
            strproc.SetIntegerParam(ref p, "hp_peldki", 3);
            strproc.SetStringParam(ref p, "kt_kulf_szall_fkszamok", "454,455");
            Assert.True(dc.SaveParam(iid, p));

            // A new provider reads the value back, so the check covers the stored row.
            string q = new penztardataprovider().GetIdoszakParam(iid);
            Assert.False(strproc.FindBooleanParam(q, "kt_mkell", true));
            Assert.True(strproc.FindBooleanParam(q, "hp_nowprint", true)); // unset: the screen's default
            Assert.Equal(1, strproc.FindIntegerParam(q, "kt_alapra", 0));
            Assert.Equal(3, strproc.FindIntegerParam(q, "hp_peldki", 1));
            Assert.Equal("454,455", strproc.FindStringParam(q, "kt_kulf_szall_fkszamok", ""));
            // An unknown period id gives the empty parameter root.
            Assert.Equal("<hpparameterek/>", dc.GetIdoszakParam(999));

            // What the parameter window does on closing, so the windows reading prgvar see it.
            dc.GetAllIdoszakWidthParams();
            // This is set after GetAllIdoszakWidthParams, so Aktidoszak resolves against the
            // reloaded list with the saved parameters.
            prgvar.Aktidoszak_id = iid;
            Assert.Equal(1, strproc.FindIntegerParam(prgvar.Aktidoszak.hpparam, "kt_alapra", 0));
        }

        [DbFact]
        public void Account_currency_is_kept_and_offered_for_the_configured_accounts()
        {
            SqliteDb.Uj();
            using var db = new kontir_elsoEntities();
            short iid = Idoszak(db);
            // 311 is a class-3 account, so no list below includes it.
            foreach (var f01 in new[] { "4541", "4661", "311" })
                db.szamlatukor.Add(new szamlatukor { idoszak_azonosito = iid, f01 = f01, f00 = "index", f02 = "sz" + f01 });
            db.devizatip.Add(new devizatip { devrovnev = "EUR", devnev = "euró" });
            db.devizatip.Add(new devizatip { devrovnev = "USD", devnev = "dollár" });
            db.SaveChanges();
            var dc = new penztardataprovider();

            // No accounts configured: every posting account of classes 1, 2, 4, 5, 6.
            Assert.Equal(new[] { "4541", "4661" }, dc.GetAlldevizaszamlaszamdisplay(iid, ",", "<hpparameterek/>").Select(x => x.f01).OrderBy(x => x));

            // The filter is a list of prefixes: "454," keeps only 4541.
            var sor = Assert.Single(dc.GetAlldevizaszamlaszamdisplay(iid, "454,", dc.GetIdoszakParam(iid)));
            // The choices start with an empty entry for no currency, followed by the currency
            // types in order.
            Assert.Equal(new[] { "", "EUR", "USD" }, sor.devizak.Select(x => x.devrovnev));
            Assert.Equal("", sor.selecteddeviza);

            // The popup's OK writes each row's currency, and the screen saves.
            string p = dc.GetIdoszakParam(iid);
            // The key is "szamlaszam" plus the account number, e.g. szamlaszam4541.
            strproc.SetStringParam(ref p, "szamlaszam" + sor.f01, "EUR");
            Assert.True(dc.SaveParam(iid, p));
            var dc2 = new penztardataprovider();
            // The filter works without a trailing comma, and the saved currency is preselected.
            Assert.Equal("EUR", dc2.GetAlldevizaszamlaszamdisplay(iid, "454", dc2.GetIdoszakParam(iid)).Single().selecteddeviza);
        }
    }
}
