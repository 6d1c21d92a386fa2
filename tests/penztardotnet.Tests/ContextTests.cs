using System.Data.Entity.Core.Objects;
using Xunit;

namespace penztardotnet.Tests
{
    public class ContextTests
    {
        [DbFact]
        public void Passwordmodi_changes_the_password_only_with_the_old_one()
        {
            SqliteDb.Uj();
            using var db = new kontir_elsoEntities();
            var u = db.kruser.Add(new kruser { accnev = "anna", jelszo = "regi" });
            db.SaveChanges();
            var ret = new ObjectParameter("ret", typeof(short));
            db.passwordmodi(u.kruserid, "rossz", "uj", ret);
            Assert.Equal((short)0, ret.Value);
            Assert.Equal("regi", db.kruser.AsNoTracking().Single().jelszo);
            db.passwordmodi(u.kruserid, "regi", "uj", ret);
            Assert.Equal((short)1, ret.Value);
            Assert.Equal("uj", db.kruser.AsNoTracking().Single().jelszo);
        }
    }
}
