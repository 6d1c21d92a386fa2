using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Linq;

namespace penztardotnet
{
    public class kontir_elsoEntities : DbContext
    {
        static kontir_elsoEntities() => Database.SetInitializer(new kontir_elsoInitializer());

        public kontir_elsoEntities() : this(prgvar.EFConnectionString) { }
        public kontir_elsoEntities(string nameOrConnectionString) : base(nameOrConnectionString) { }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            modelBuilder.Properties<decimal>().Configure(c => c.HasPrecision(19, 4));
        }

        public DbSet<afatip> afatip { get; set; }
        public DbSet<afatipusok> afatipusok { get; set; }
        public DbSet<akkpb> akkpb { get; set; }
        public DbSet<apeh_agy> apeh_agy { get; set; }
        public DbSet<arfolyam> arfolyam { get; set; }
        public DbSet<bank> bank { get; set; }
        public DbSet<bizonylat> bizonylat { get; set; }
        public DbSet<bizonylat_egyeb> bizonylat_egyeb { get; set; }
        public DbSet<cimlet> cimlet { get; set; }
        public DbSet<devizanem> devizanem { get; set; }
        public DbSet<devizatip> devizatip { get; set; }
        public DbSet<dockat> dockat { get; set; }
        public DbSet<dokumentumok> dokumentumok { get; set; }
        public DbSet<felbontas_kont> felbontas_kont { get; set; }
        public DbSet<felbontasr> felbontasr { get; set; }
        public DbSet<felbonttipkhp> felbonttipkhp { get; set; }
        public DbSet<hppenztar> hppenztar { get; set; }
        public DbSet<idoszak> idoszak { get; set; }
        public DbSet<kapcsf> kapcsf { get; set; }
        public DbSet<kategoria> kategoria { get; set; }
        public DbSet<kontirsav> kontirsav { get; set; }
        public DbSet<kontirsavr> kontirsavr { get; set; }
        public DbSet<krceg> krceg { get; set; }
        public DbSet<krgrjog> krgrjog { get; set; }
        public DbSet<kruser> kruser { get; set; }
        public DbSet<krusergroup> krusergroup { get; set; }
        public DbSet<kruserjog> kruserjog { get; set; }
        public DbSet<listaf> listaf { get; set; }
        public DbSet<listaparam> listaparam { get; set; }
        public DbSet<megbszaml> megbszaml { get; set; }
        public DbSet<nyitohp> nyitohp { get; set; }
        public DbSet<partner> partner { get; set; }
        public DbSet<partnerkulsoid> partnerkulsoid { get; set; }
        public DbSet<pcsop> pcsop { get; set; }
        public DbSet<pcsoptip> pcsoptip { get; set; }
        public DbSet<penztarfej> penztarfej { get; set; }
        public DbSet<penztartetel> penztartetel { get; set; }
        public DbSet<penztartetelr> penztartetelr { get; set; }
        public DbSet<pkontakt> pkontakt { get; set; }
        public DbSet<resz> resz { get; set; }
        public DbSet<rft_5> rft_5 { get; set; }
        public DbSet<szamlatukor> szamlatukor { get; set; }
        public DbSet<szamlatukor2> szamlatukor2 { get; set; }
        public DbSet<szla2> szla2 { get; set; }
        public DbSet<telephely> telephely { get; set; }

        // The database's procedures, done through the sets: the output parameter gets 1 when the
        // change is made, 0 when it is refused; the result is the number of rows written.
        private int Kesz(ObjectParameter ki, bool kesz)
        {
            ki.Value = Convert.ChangeType(kesz ? 1 : 0, ki.ParameterType);
            return SaveChanges();
        }

        // A group is deleted, with its rights, only while no user belongs to it.
        public int usergroup_torol(int krusergroupid, ObjectParameter ret)
        {
            bool kesz = krusergroup.Any(g => g.krusergroupid == krusergroupid) && !kruser.Any(u => u.krusergroupid == krusergroupid);
            if (kesz)
            {
                krgrjog.RemoveRange(krgrjog.Where(j => j.krusergroupid == krusergroupid));
                krusergroup.RemoveRange(krusergroup.Where(g => g.krusergroupid == krusergroupid));
            }
            return Kesz(ret, kesz);
        }

        // Passwords are kept as typed (login compares jelszo with the typed text, blank is null).
        public int passwordmodi(int uid, string passwold, string passwnew, ObjectParameter ret)
        {
            var u = kruser.FirstOrDefault(k => k.kruserid == uid);
            bool kesz = u != null && (u.jelszo ?? "") == (passwold ?? "");
            if (kesz) u.jelszo = passwnew;
            return Kesz(ret, kesz);
        }

        // A partner is deleted, with its groups, contacts, sites and cards, only while it is not
        // flagged as used and no voucher, posting or document refers to it.
        public int partner_torol(int partnerid, ObjectParameter rval)
        {
            bool kesz = partner.Any(p => p.partnerid == partnerid && p.hasznalt != 1)
                && !penztarfej.Any(x => x.partnerid == partnerid) && !penztartetel.Any(x => x.partnerid == partnerid)
                && !kontirsav.Any(x => x.partnerid == partnerid) && !bizonylat.Any(x => x.partnerid == partnerid);
            if (kesz)
            {
                pcsop.RemoveRange(pcsop.Where(x => x.partnerid == partnerid));
                pkontakt.RemoveRange(pkontakt.Where(x => x.partnerid == partnerid));
                telephely.RemoveRange(telephely.Where(x => x.partnerid == partnerid));
                partnerkulsoid.RemoveRange(partnerkulsoid.Where(x => x.partnerid == partnerid));
                partner.RemoveRange(partner.Where(x => x.partnerid == partnerid));
            }
            return Kesz(rval, kesz);
        }

        // Adds (add != 0) or updates the partner's membership of the group, or removes it.
        public int pcsop_tool(int pid, int pcsid, short prim, short add, ObjectParameter rval)
        {
            var sor = pcsop.FirstOrDefault(x => x.partnerid == pid && x.pcstipid == pcsid);
            bool kesz = add == 0 ? sor != null : partner.Any(p => p.partnerid == pid) && pcsoptip.Any(t => t.pcstipid == pcsid);
            if (kesz && add == 0) pcsop.Remove(sor);
            else if (kesz && sor != null) sor.prim = prim;
            else if (kesz) pcsop.Add(new pcsop { partnerid = pid, pcstipid = pcsid, prim = prim });
            return Kesz(rval, kesz);
        }

        // A partner group is deleted only while no partner belongs to it.
        public int pcsoptip_torol(int pcstipid, ObjectParameter err)
        {
            bool kesz = pcsoptip.Any(t => t.pcstipid == pcstipid) && !pcsop.Any(x => x.pcstipid == pcstipid);
            if (kesz) pcsoptip.RemoveRange(pcsoptip.Where(t => t.pcstipid == pcstipid));
            return Kesz(err, kesz);
        }
    }

    /// <summary>
    /// Creates a missing database with its tables and the plainest rows that signing in and the
    /// windows need: user group 1 (which has every right), the user admin with no password, a
    /// period for the current calendar year with an empty parameter document and a cash desk in
    /// use, in HUF.
    /// </summary>
    public class kontir_elsoInitializer : CreateDatabaseIfNotExists<kontir_elsoEntities>
    {
        protected override void Seed(kontir_elsoEntities db)
        {
            int ev = DateTime.Today.Year;
            var g = db.krusergroup.Add(new krusergroup { ugnev = "Rendszergazda" });
            db.SaveChanges();
            db.kruser.Add(new kruser { accnev = "admin", krusernev = "admin", krusergroupid = g.krusergroupid });
            db.idoszak.Add(new idoszak { idoszak_nev = ev.ToString(), idoszak_kezdete = new DateTime(ev, 1, 1), idoszak_vege = new DateTime(ev, 12, 31), hpparam = "<hpparameterek/>" });
            db.hppenztar.Add(new hppenztar { penztarnev = "Pénztár", betujel = "A", devrovnev = "HUF", hasznalt_penztar = 1 });
            db.SaveChanges();
        }
    }
}
