/*
 * Checks sign-in and the user rules against a fresh SQLite database built either by Felhasznalo or
 * by the initializer's seed. Each test calls penztardataprovider, then reads the outcome from the
 * static prgvar fields (Aktuseradat, Aktidoszak_id, defpenztar, idoszakok). Those fields are
 * shared, so every assertion follows directly on the call that sets them. A refused sign-in still
 * makes UserAdatKiolvasUj return true; the refusal shows as an emptied Aktuseradat with kruserid
 * 0.
 */
using Xunit;

namespace penztardotnet.Tests
{
    // The sign-in job (wind_login → UserAdatKiolvasUj) and the user rules of the context's
    // function imports, through the provider methods that call them.
    public class LoginTests
    {
        /// <summary>
        /// Builds a new database with one group, one desk and one user, anna/titok. A null date
        /// leaves ervveg empty, meaning no end date. The profile's ido_azonosito 3 is what the
        /// sign-in later puts into Aktidoszak_id. Returns the user's generated id.
        /// </summary>
        static int Felhasznalo(DateTime? csoportvege = null, DateTime? uservege = null)
        {
            SqliteDb.Uj();
            using var db = new kontir_elsoEntities();
            var g = db.krusergroup.Add(new krusergroup { ugnev = "pénztár", ervveg = csoportvege });
            // The group must be saved first, because its generated krusergroupid is needed for the
            // user row.
            db.SaveChanges();
            db.hppenztar.Add(new hppenztar { penztarnev = "Fő pénztár", devrovnev = "HUF" });
            var u = db.kruser.Add(new kruser { accnev = "anna", jelszo = "titok", krusernev = "Kiss Anna", krusergroupid = g.krusergroupid, ervveg = uservege, userprofile = "<muveletek><ido_azonosito>3</ido_azonosito></muveletek>" });
            db.SaveChanges();
            return u.kruserid;
        }

        // A fresh database with the rows the context's initializer writes into a new one.
        sealed class UjAdatbazis : kontir_elsoInitializer
        {
            public static void Letrehoz()
            {
                // The database is emptied first, so Seed writes onto no other rows.
                SqliteDb.Uj();
                using var db = new kontir_elsoEntities();
                new UjAdatbazis().Seed(db);
            }
        }

        [DbFact]
        public void A_new_database_lets_admin_sign_in_with_a_blank_password_and_offers_its_period_and_desk()
        {
            UjAdatbazis.Letrehoz();
            var p = new penztardataprovider();
            // The seeded admin gets in with an empty password.
            Assert.True(p.UserAdatKiolvasUj("admin", ""));
            Assert.NotEqual(0, prgvar.Aktuseradat.kruserid);
            Assert.True(ujogok.JogaVan(20));
            p.GetAllIdoszakWidthParams();
            // The seed holds exactly one period, and it starts on 1 January of the current year.
            Assert.Equal(new DateTime(DateTime.Today.Year, 1, 1), Assert.Single(prgvar.idoszakok).idoszak_kezdete);
            Assert.Equal("HUF", Assert.Single(p.GetAllHppenztarAktiv()).devrovnev);
            Assert.Equal("HUF", prgvar.defpenztar.devrovnev);
        }

        // MainWindow's period combo: the pick is stored in the profile, and the next sign-in opens in it.
        [DbFact]
        public void The_period_picked_is_the_current_one_at_the_next_sign_in()
        {
            UjAdatbazis.Letrehoz();
            using (var db = new kontir_elsoEntities())
            {
                db.idoszak.Add(new idoszak { idoszak_nev = "Jövő év", idoszak_kezdete = new DateTime(DateTime.Today.Year + 1, 1, 1) });
                db.SaveChanges();
            }
            var p = new penztardataprovider();
            Assert.True(p.UserAdatKiolvasUj("admin", ""));
            // At the first sign-in, the seeded admin's profile gives period id 0.
            Assert.Equal(0, prgvar.Aktidoszak_id);
            p.GetAllIdoszakWidthParams();
            // Id 2 is the period added above, after the seeded one.
            prgvar.Aktidoszak_id = 2;
            p.UserParamWrite();

            // Resetting this means the next assertion passes only if the sign-in reads the period
            // back from the stored profile.
            prgvar.Aktidoszak_id = 0;
            Assert.True(new penztardataprovider().UserAdatKiolvasUj("admin", ""));
            Assert.Equal("Jövő év", prgvar.Aktidoszak.idoszak_nev);
        }

        [DbFact]
        public void UserAdatKiolvasUj_admits_only_the_right_password_of_a_valid_user()
        {
            int id = Felhasznalo();
            var p = new penztardataprovider();
            Assert.True(p.UserAdatKiolvasUj("anna", "titok"));
            Assert.Equal(id, prgvar.Aktuseradat.kruserid);
            Assert.Equal("Kiss Anna", prgvar.Aktuseradat.krusernev);
            Assert.Equal(3, prgvar.Aktidoszak_id);
            Assert.Equal("Fő pénztár", prgvar.defpenztar.penztarnev);

            // A wrong password still returns true, but it clears the signed-in user.
            Assert.True(p.UserAdatKiolvasUj("anna", "rossz"));
            Assert.Equal(0, prgvar.Aktuseradat.kruserid);
            Assert.Equal("", prgvar.Aktuseradat.accnev);
        }

        [DbFact]
        public void UserAdatKiolvasUj_refuses_an_expired_user_or_group()
        {
            // The group expired yesterday. The next Felhasznalo call rebuilds the database, so the
            // expired-user case starts clean.
            Felhasznalo(csoportvege: DateTime.Today.AddDays(-1));
            Assert.True(new penztardataprovider().UserAdatKiolvasUj("anna", "titok"));
            Assert.Equal(0, prgvar.Aktuseradat.kruserid);
            Felhasznalo(uservege: DateTime.Today.AddDays(-1));
            Assert.True(new penztardataprovider().UserAdatKiolvasUj("anna", "titok"));
            Assert.Equal(0, prgvar.Aktuseradat.kruserid);
        }

        [DbFact]
        public void PasswordModi_changes_the_password_only_with_the_old_one()
        {
            int id = Felhasznalo();
            var p = new penztardataprovider();
            // With the wrong old password the call returns false, and the password stays
            // unchanged.
            Assert.False(p.PasswordModi(id, "rossz", "uj"));
            Assert.True(p.PasswordModi(id, "titok", "uj"));
            Assert.True(p.UserAdatKiolvasUj("anna", "uj"));
            Assert.Equal(id, prgvar.Aktuseradat.kruserid);
        }

        [DbFact]
        public void UserGroupMuv_deletes_a_group_only_without_users()
        {
            Felhasznalo();
            var p = new penztardataprovider();
            var g = new penztardataprovider().wkdc.krusergroup.Single();
            // Deleting returns 0 here because anna still belongs to the group.
            Assert.Equal(0, p.UserGroupMuv(g, (short)MuvFajta.Torol));
            var ures = new krusergroup { ugnev = "üres" };
            // For New, the call returns the new group's id, which is all the delete below needs.
            int uj = p.UserGroupMuv(ures, (short)MuvFajta.New);
            Assert.Equal(1, p.UserGroupMuv(new krusergroup { krusergroupid = uj }, (short)MuvFajta.Torol));
        }
    }
}
