using Xunit;

namespace penztardotnet.Tests
{
    // The jobs of the lists (listaktree: napijelentes, teteleslista) and the operations
    // (muvelettree: nyomtat, sztorno, feladas, feladaskarbantartas), through the provider calls
    // these screens make.
    public class ListakMuveletekTests
    {
        static readonly DateTime Nap = new DateTime(2024, 3, 5);

        // A HUF desk of the open 2024 period with an opening value of 10 000 and vouchers stored
        // as penztarrogzit stores them, each with one item and its posting: a receipt of 3 000 the
        // day before; on the day receipts of 5 000 and 1 500, a payment of 2 000, and a receipt of
        // 700 reversed since (storno 1).
        static (penztardataprovider p, hppenztar pt, List<penztarfej> fejek) Penztar()
        {
            SqliteDb.Uj();
            hppenztar pt;
            using (var db = new kontir_elsoEntities())
            {
                db.idoszak.Add(new idoszak { idoszak_nev = "2024. év", idoszak_kezdete = new DateTime(2024, 1, 1), hpparam = "<p><APENZTARFOKSZAM>381</APENZTARFOKSZAM></p>" });
                prgvar.Aktuseradat = db.kruser.Add(new kruser { accnev = "anna", krusernev = "Kiss Anna" });
                pt = db.hppenztar.Add(new hppenztar { penztarnev = "Fő pénztár", betujel = "P", devrovnev = "HUF", szamlaszam = "3811", hasznalt_penztar = 1 });
                db.partner.Add(new partner { nev1 = "Nagy Kft" });
                db.cimlet.Add(new cimlet { devrovnev = "HUF", certek = 5000, cnev = "Ötezres" });
                db.SaveChanges();
                db.nyitohp.Add(new nyitohp { idoszak_azonosito = 1, hppenztarid = pt.hppenztarid, nyito_ertek = 10000 });
                db.SaveChanges();
            }
            var p = new penztardataprovider();
            p.GetAllIdoszakWidthParams();
            prgvar.Aktidoszak_id = 1;
            prgvar.defpenztar = pt;
            foreach (var (kiorbe, nap, osszeg) in new (short, DateTime, decimal)[] { (1, Nap.AddDays(-1), 3000), (1, Nap, 5000), (0, Nap, 2000), (1, Nap, 1500), (1, Nap, 700) })
            {
                var k = new kontirsavdisplay { idoszak_azonosito = 1, s20 = kiorbe == 1 ? "K" : "T", s25 = kiorbe == 1 ? "911" : "52", s27 = "3811", s05 = nap, s60 = osszeg, konyvtip = 1, kruserid = prgvar.Aktuseradat.kruserid, devrovnev = "HUF", partnerid = 1, afabais = "2", felbontasok = new() };
                var t = new penztarteteldisplay { partnerid = 1, ebszam = "E" + osszeg, megnevezes = "Áru", edatum = nap, brutto_osszesen = osszeg, brutto_osszesen_ft = osszeg, kontirozasok = new() { k } };
                Assert.True(p.Penztaradatoktarol(new penztarfejdisplay { idoszak_azonosito = 1, hppenztarid = pt.hppenztarid, kiorbe = kiorbe, bdatum = nap, ev = 2024, devrovnev = "HUF", osszeg = osszeg, partnerid = 1, felad = 1, tetelek = new() { t } }));
            }
            using (var db = new kontir_elsoEntities())
            {
                db.penztarfej.Single(f => f.osszeg == 700).storno = 1;
                db.SaveChanges();
                return (p, pt, db.penztarfej.OrderBy(f => f.penztarfejid).ToList());
            }
        }

        static string Pdf(string fajl) => string.Concat(ReportTests.Lapok(fajl));

        // Listaparams as the two list screens fill them (Controlbol) for the desk and the day.
        static Listaparams Lista(hppenztar pt, int listakod, short output) => new Listaparams
        {
            listakod = listakod, output = output, datumtol = Nap, datumig = Nap, hppenztarid = pt.hppenztarid, krusernev = "Minden felhasználó",
            penztar = pt.penztarnev, devrovnev = pt.devrovnev, fokonyviszamtol = pt.szamlaszam, bevetel = true, cimletek = new List<cimletdisplay>(), idoszak_azonosito = 1
        };

        [DbFact]
        public void Teteleslista_lists_the_days_receipts_or_payments_in_pdf_and_csv()
        {
            var (p, pt, f) = Penztar();
            // Both list screens first find the (open) period of the first day.
            Assert.Equal("2024. év", p.GetIdoszak(Nap).idoszak_nev);
            var par = Lista(pt, 202, 0);
            Assert.True(p.Teteleslista(ref par));
            string pdf = Pdf(par.pdffilename);
            foreach (var i in new[] { 1, 3, 4 })
                Assert.Contains(f[i].bszamstr, pdf);
            Assert.Contains(string.Format(strok.SzamformatumFor(3), 5000m), pdf);
            Assert.DoesNotContain(f[0].bszamstr, pdf);
            Assert.DoesNotContain(f[2].bszamstr, pdf);

            par = Lista(pt, 202, 1);
            par.bevetel = false;
            Assert.True(p.Teteleslista(ref par));
            var sorok = File.ReadAllLines(par.pdffilename);
            Assert.Equal(2, sorok.Length);
            Assert.StartsWith("\"" + f[2].pbizszam + "\";", sorok[1]);
            Assert.Contains("\"Nagy Kft\"", sorok[1]);
            Assert.EndsWith(";" + 2000.ToString("0.00"), sorok[1]);
        }

        [DbFact]
        public void NapiJelentes_gives_the_opening_balance_the_days_vouchers_and_totals_in_pdf_and_csv()
        {
            var (p, pt, f) = Penztar();
            var par = Lista(pt, 201, 0);
            par.reszletes = par.cimletkell = true;
            // The counted denominations of the screen's grid.
            par.cimletek = p.GetAllCimletDarab(pt.devrovnev);
            par.cimletek[0].darab = 3;
            Assert.True(p.NapiJelentes(ref par));
            string pdf = Pdf(par.pdffilename);
            // Opening 10 000 + 3 000 of the day before; the reversed 700 counts in no total.
            foreach (var o in new[] { 13000m, 6500m, 2000m, 17500m, 15000m })
                Assert.Contains(string.Format(prgvar.numformat, o), pdf);
            foreach (var i in new[] { 1, 2, 3 })
                Assert.Contains(f[i].bszamstr, pdf);
            Assert.DoesNotContain(f[0].bszamstr, pdf);
            Assert.Contains("Ötezres", pdf);

            par = Lista(pt, 201, 1);
            Assert.True(p.NapiJelentes(ref par));
            var sorok = File.ReadAllLines(par.pdffilename).Skip(1).Select(s => s.Split(';')).ToList();
            Assert.Equal(13000m, decimal.Parse(sorok[0].Last()));
            Assert.Equal(new[] { f[1].bszamstr, f[2].bszamstr, f[3].bszamstr }, sorok.Skip(1).Select(s => s[1].Trim('"')));
            Assert.Equal(17500m, decimal.Parse(sorok.Last().Last()));
        }

        [DbFact]
        public void Nyomtat_prints_the_range_of_vouchers_picked_in_the_list()
        {
            var (p, pt, f) = Penztar();
            // The receipts of the period; the range boxes take the numbers of the rows picked.
            var sorok = p.GetAllPenztarfej(pt.hppenztarid, 1, 1);
            Assert.Equal(new[] { f[0].penztarfejid, f[1].penztarfejid, f[3].penztarfejid, f[4].penztarfejid }, sorok.Select(x => x.penztarfejid));
            string fajl = null;
            Assert.True(new hpbiz2pdf().Allnyomtat(p.GetAllPenztarBizonylatNyomtatashoz(sorok[1].bszamstr, sorok[2].bszamstr, 1), ref fajl));
            string pdf = Pdf(fajl);
            Assert.Contains("Sorszám: " + f[1].bszamstr, pdf);
            Assert.Contains("Sorszám: " + f[3].bszamstr, pdf);
            Assert.Contains("E1500", pdf);
            Assert.DoesNotContain(f[0].bszamstr, pdf);
            Assert.DoesNotContain(f[4].bszamstr, pdf);
        }

        // Feladas with the screen's parameters: the desk and the day, into a new file.
        static (bool ok, string hibas, string szoveg) Felad(penztardataprovider p, hppenztar pt)
        {
            string fnev = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls"), hibas = string.Empty, res = string.Empty;
            bool ok = p.Feladom(new Listaparams { datumtol = Nap, datumig = Nap, hppenztarid = pt.hppenztarid }, ref hibas, fnev, ref res);
            return (ok, hibas, File.Exists(fnev) ? File.ReadAllText(fnev) : "");
        }

        [DbFact]
        public void Feladas_exports_the_days_postings_once_and_again_after_taking_one_back()
        {
            var (p, pt, f) = Penztar();
            var (ok, hibas, ki) = Felad(p, pt);
            Assert.True(ok && hibas == "", hibas);
            foreach (var i in new[] { 1, 2, 3 })
                Assert.Contains(f[i].bszamstr, ki);
            Assert.DoesNotContain(f[0].bszamstr, ki);

            // feladaskarbantartas: the posted receipts carry their export date; one is taken back.
            var feladott = p.GetAllPenztarfej(pt.hppenztarid, 1, 1).Single(x => x.penztarfejid == f[1].penztarfejid);
            Assert.NotNull(feladott.fdate);
            Assert.True(p.penztarfejfeladvisszatesz(feladott.penztarfejid));
            (ok, hibas, ki) = Felad(p, pt);
            Assert.True(ok, hibas);
            Assert.Contains(f[1].bszamstr, ki);
            Assert.DoesNotContain(f[3].bszamstr, ki);
        }

        [DbFact]
        public void Sztorno_reverses_an_exported_voucher_and_refuses_it_a_second_time()
        {
            var (p, pt, f) = Penztar();
            Assert.True(Felad(p, pt).ok);
            // The screen's checks in its order: exported, no live voucher refers to it, the desk allows it.
            var sor = p.GetAllPenztarfej(pt.hppenztarid, 1, 1).Single(x => x.penztarfejid == f[1].penztarfejid);
            Assert.True(sor.storno == 0 && sor.fdate != null);
            Assert.False(p.Penztarbizonylatsztrahivatkozikesnemsztornozott(sor.penztarfejid));
            Assert.True(strproc.Penztarvagybank_e(pt.szamlaszam, "Pénztár állapotellenőrzés", sor.idoszak_azonosito, ""));
            string uzenet = string.Empty;
            Assert.True(p.Sztornozhato(sor, ref uzenet), uzenet);
            Assert.True(p.Penztarbizonylatsztorno(sor.penztarfejid));

            // Reloaded, the voucher shows as reversed, which the screen passes over; the provider refuses it too.
            Assert.NotEqual(0, p.GetAllPenztarfej(pt.hppenztarid, 1, 1).Single(x => x.penztarfejid == sor.penztarfejid).storno);
            Assert.False(p.Penztarbizonylatsztorno(sor.penztarfejid));
        }
    }
}
