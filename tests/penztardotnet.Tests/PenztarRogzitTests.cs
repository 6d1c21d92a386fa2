using Xunit;

namespace penztardotnet.Tests
{
    // penztarrogzit (items and postings in the user's drawer, check, save as a voucher,
    // take back) and hptools (postings of a saved voucher), through the provider calls the
    // windows make, in their order.
    public class PenztarRogzitTests
    {
        static readonly DateTime Ma = DateTime.Today;

        // What the start leaves: a period opening this month with cash account prefix 381, its
        // ledger accounts, a partner, a EUR rate, the signed-in user and the default desk (dev).
        static penztardataprovider Indit(string dev)
        {
            SqliteDb.Uj();
            using (var db = new kontir_elsoEntities())
            {
                string ho = $"EUBELEPES_{Ma.Year}_{Ma.Month}";
                db.idoszak.Add(new idoszak { idoszak_nev = "Év", idoszak_kezdete = new DateTime(Ma.Year, 1, 1), hpparam = $"<p><APENZTARFOKSZAM>381</APENZTARFOKSZAM><{ho}>true</{ho}></p>" });
                // "index": the non-aggregate accounts, which the posting box offers.
                db.szamlatukor.Add(new szamlatukor { idoszak_azonosito = 1, f01 = "3811", f00 = "index" });
                db.szamlatukor.Add(new szamlatukor { idoszak_azonosito = 1, f01 = "911", f00 = "index" });
                db.devizatip.Add(new devizatip { devrovnev = "HUF" });
                db.devizatip.Add(new devizatip { devrovnev = "EUR" });
                db.arfolyam.Add(new arfolyam { devrovnev = "EUR", bankid = 1, devdat = Ma.AddDays(-1), devertk = 400 });
                db.partner.Add(new partner { nev1 = "Vevő Kft" });
                db.hppenztar.Add(new hppenztar { penztarnev = "Fő", betujel = "A", devrovnev = dev, szamlaszam = "3811" });
                var g = db.krusergroup.Add(new krusergroup { ugnev = "p" });
                db.SaveChanges();
                db.kruser.Add(new kruser { accnev = "anna", jelszo = "t", krusergroupid = g.krusergroupid, userprofile = "<m><ido_azonosito>1</ido_azonosito><defpenztarid>1</defpenztarid></m>" });
                db.SaveChanges();
            }
            var p = new penztardataprovider();
            Assert.True(p.UserAdatKiolvasUj("anna", "t"));
            p.GetAllIdoszakWidthParams();
            return p;
        }

        static bool Dev => prgvar.defpenztar.devrovnev != "HUF";

        // btOk_Click: the item from the form (TeteladatControlbol), KisTetelcheck, into the drawer;
        // then its posting unless kontiroz is false.
        static penztarteteldisplay Tetel(penztardataprovider p, bool bevetel, decimal osszeg, decimal arf = 0, bool kontiroz = true)
        {
            var t = new penztarteteldisplay { penztarfejid = prgvar.Aktuseradat.kruserid, ebszam = "E" + osszeg, edatum = Ma, partnerid = 1, brutto_osszesen = osszeg, arfolyam = arf, bevetel = bevetel, brutto_osszesen_ft = !Dev ? osszeg : bevetel ? osszeg * arf : 0 };
            string msg = "";
            Assert.True(p.KisTetelcheck(new penztarfejdisplay { bdatum = Ma }, t, ref msg, Dev, bevetel), msg);
            Assert.True(p.Penztartetelrujmodi(null, t));
            if (kontiroz) Kontir(p, t);
            return t;
        }

        // KontirsaveControlbol: the whole item on account 911.
        static kontirsavdisplay Sor(penztarteteldisplay t) => new kontirsavdisplay { bizonylatid = t.hptetelid, s25 = "911", s27 = prgvar.defpenztar.szamlaszam, s35 = t.ebszam, bankid = 0, fiokkod = 11, idoszak_azonosito = 1, s20 = t.bevetel ? "K" : "T", konyvtip = 1, kruserid = prgvar.Aktuseradat.kruserid, devrovnev = prgvar.defpenztar.devrovnev, partnerid = 1, s05 = Ma, devarf = "K", arfolyam = Dev ? t.arfolyam : 0, devertek = Dev ? t.brutto_osszesen : null, s60 = Dev ? t.brutto_osszesen * t.arfolyam : t.brutto_osszesen, afatipid = 0, afabais = "2", valos = 1, vegleges = 0 };

        // btsOk_Click: EgySorCheck, then into the drawer.
        static void Kontir(penztardataprovider p, penztarteteldisplay t)
        {
            var k = Sor(t);
            string msg = "";
            Assert.True(p.EgySorCheck(k, ref msg), msg);
            Assert.True(p.KontirsavrUjmodi(p.wkdc, k, 0));
        }

        // btcheck_Click / btsave_Click: the header from the form with its totals (Szamolgatok), the
        // drawer read into it (Penztaradatokkiolvas), PenztaradatokCheck.
        static (penztarfejdisplay fej, bool jo, string err) Fej(penztardataprovider p, bool bevetel, penztarfejdisplay fej = null)
        {
            fej ??= new penztarfejdisplay { bdatum = Ma, partnerid = 1, felad = 1 };
            fej.devrovnev = prgvar.defpenztar.devrovnev;
            fej.hppenztarid = prgvar.defpenztar.hppenztarid;
            fej.idoszak_azonosito = prgvar.Aktidoszak.idoszak_azonosito;
            fej.kiorbe = (short)(bevetel ? 1 : 0);
            fej.tetelek = p.GetallPenztartetel(0, false);
            fej.osszegdeviza = Dev ? fej.tetelek.Sum(x => x.brutto_osszesen) : 0;
            fej.osszeg = fej.tetelek.Sum(x => x.brutto_osszesen_ft ?? 0);
            Assert.True(p.Penztaradatokkiolvas(ref fej));
            string err = "";
            return (fej, p.PenztaradatokCheck(ref err, fej), err);
        }

        static int Okok(string err) => err.Split(Environment.NewLine).Length - 1;

        // Torzsekfeltolt: the VAT account box lists the period's accounts under its four VAT settings.
        [DbFact]
        public void AFAszamlaszamok_lists_the_periods_accounts_under_its_VAT_prefixes()
        {
            var p = Indit("HUF");
            using (var db = new kontir_elsoEntities())
            {
                db.idoszak.Find((short)1).hpparam = "<p><GAFAELA>466</GAFAELA><HAFAELA></HAFAELA><IAFAEVI>4671,4672</IAFAEVI><JAFAEVI>467</JAFAEVI></p>";
                db.idoszak.Add(new idoszak { idoszak_nev = "Másik", hpparam = "" });
                foreach (var (iid, f01) in new[] { (1, "4661"), (1, "4671"), (1, "4679"), (1, "468"), (2, "4662") })
                    db.szamlatukor.Add(new szamlatukor { idoszak_azonosito = iid, f01 = f01, f00 = "index" });
                db.SaveChanges();
            }
            new penztardataprovider().GetAllIdoszakWidthParams();
            Assert.Equal(new[] { "4661", "4671", "4679" }, p.AFAszamlaszamok(1).Select(x => x.f01));
        }

        [DbFact]
        public void A_HUF_receipt_of_two_posted_items_becomes_a_numbered_voucher()
        {
            var p = Indit("HUF");
            Tetel(p, true, 1000);
            Tetel(p, true, 500);
            var (fej, jo, err) = Fej(p, true);
            // PenztaradatokCheck tells the home currency by a hidden string (here ""), so it
            // takes HUF for foreign and wants a rate on each item. It refuses, so the window stops here;
            // below is the save it would go on to.
            Assert.False(jo);
            Assert.Contains("0-nál nagyobb árfolyamot", err);

            Assert.True(p.Penztaradatoktarol(fej));
            Assert.Equal($"KA1/{Ma.Year}", fej.bszamstr);
            Assert.Empty(p.GetallPenztartetel(0, false));
            var tetelek = p.GetallPenztartetel(fej.penztarfejid, true);
            Assert.Equal(2, tetelek.Count);
            Assert.All(tetelek, t => Assert.Single(p.GetAllKontirsavbizonylathoz(t.bizonylatid, 1, "", fej.bszamstr)));
            Assert.Equal(1500, p.penztaregyenleg(1, 1).E);
        }

        [DbFact]
        public void A_foreign_voucher_is_checked_for_unposted_items_and_saved_with_its_rate()
        {
            var p = Indit("EUR");
            var arf = new arfolyam();
            p.GetAktualisArfolyam(p.wkdc, 1, "EUR", Ma, ref arf);
            Tetel(p, true, 100, arf.devertk);
            var t = Tetel(p, true, 50, arf.devertk, kontiroz: false);
            // Its month-open key is a hidden string, so every check has that one reason now; the
            // unposted item adds another, and nothing is saved.
            var (fej, jo, err) = Fej(p, true);
            Assert.False(jo);
            Assert.Equal(2, Okok(err));
            Assert.Empty(p.GetAllPenztarfej(1, 1, 1));

            Kontir(p, t);
            (fej, jo, err) = Fej(p, true);
            Assert.Equal(1, Okok(err));
            Assert.True(p.Penztaradatoktarol(fej));
            Assert.Equal(60000, fej.osszeg);
            Assert.Equal(400, Assert.Single(p.GetAllKontirsavbizonylathoz(p.GetallPenztartetel(fej.penztarfejid, true)[0].bizonylatid, 1, "", fej.bszamstr)).arfolyam);

            Tetel(p, false, 30);
            fej = Fej(p, false).fej;
            Assert.True(p.Penztaradatoktarol(fej));
            Assert.Equal($"BA1/{Ma.Year}", fej.bszamstr);
            var e = p.penztaregyenleg(1, 1);
            Assert.Equal((150m, 30m), (e.T, e.K));
        }

        [DbFact]
        public void A_settled_foreign_payment_is_taken_back_into_the_drawer_and_saved_as_its_reversal()
        {
            var p = Indit("EUR");
            Tetel(p, false, 30);
            var fej = Fej(p, false, new penztarfejdisplay { bdatum = Ma, partnerid = 1, felad = 1, biztipus = 2 }).fej;
            Assert.True(p.Penztaradatoktarol(fej));

            // btback_Click loads the voucher chosen in visszavesz (whose list, GetAllpenztarbetolt,
            // needs an APPLY join that SQLite lacks).
            var adat = new penztarfejdisplay();
            Assert.True(p.FiokuritAndBetoltVisszavesz(fej.penztarfejid, adat));
            Assert.Equal((1, 3, 1, fej.penztarfejid), (adat.kiorbe, adat.biztipus, adat.ev, adat.bszam));
            var t = Assert.Single(p.GetallPenztartetel(0, false));
            Assert.StartsWith("Visszav.Nyt.P.lap:" + fej.penztarfejid, t.ebszam);
            Assert.Equal(501, Assert.Single(p.GetAllKontirsavrbizonylathoz(t.hptetelid, 1, 11, "", 0)).programkod);

            Assert.True(p.Penztaradatoktarol(Fej(p, true, adat).fej));
            var r = Assert.Single(p.GetAllPenztarfej(1, 1, 1));
            Assert.Equal((3, 1, fej.penztarfejid), (r.biztipus, r.ev, r.bszam));
            Assert.Equal(0, p.penztaregyenleg(1, 1).E);
        }

        [DbFact]
        public void Hptools_adds_splits_changes_and_deletes_a_posting_of_a_saved_voucher()
        {
            var p = Indit("HUF");
            Tetel(p, true, 1000);
            Assert.True(p.Penztaradatoktarol(Fej(p, true).fej));
            var v = Assert.Single(p.GetAllPenztarfej(1, 1, 1));
            var t = Assert.Single(p.GetallPenztartetel(v.penztarfejid, true));
            List<kontirsavdisplay> Sorok() => p.GetAllKontirsavbizonylathoz(t.bizonylatid, 1, "", v.bszamstr);

            // btsOk_Click in insert mode (its KontirsaveControlbol: fiokkod 1, "H", "TK", pbiz).
            var k = Sor(t);
            (k.bizonylatid, k.fiokkod, k.s20, k.devarf, k.afabais, k.pbiz, k.s60) = (t.bizonylatid, 1, "H", "H", "TK", v.bszamstr, 200);
            string msg = "";
            Assert.True(p.EgySorCheck(k, ref msg), msg);
            Assert.True(p.KontirsaveUjmodipenztar(k, t));
            Assert.Equal(2, Sorok().Count);
            // felbontas (tools, rogzit) splits it.
            Assert.True(p.felbontasUjModi(null, new felbontasdisplay { kulcs = k.kulcs, bizonylatid = t.bizonylatid, m01 = 1, f_ertek = 200 }, 0, true));
            Assert.Single(p.GetAllFelbontas(k.kulcs, true));

            var s = Sorok().Single(x => x.kulcs == k.kulcs);
            Assert.True(p.Modosithato(s, ref msg));
            (s.s60, s.s27) = (300, "3812");
            Assert.True(p.KontirsaveUjmodipenztar(s, t));
            Assert.Equal((300m, "3812"), Sorok().Where(x => x.kulcs == k.kulcs).Select(x => (x.s60 ?? 0, x.s27)).Single());

            Assert.True(p.Modosithato(s, ref msg));
            Assert.True(p.KontirsavTorol(s, ref msg), msg);
            Assert.Single(Sorok());
            Assert.Empty(p.GetAllFelbontas(k.kulcs, true));

            // A code-500 row of the desk account dated that day rejects the posting, also one with
            // no period id (the active period's rows count).
            using (var db = new kontir_elsoEntities())
            {
                db.kontirsav.Add(new kontirsav { idoszak_azonosito = 1, s27 = "3811", programkod = 500, s05 = Ma });
                db.SaveChanges();
            }
            k.idoszak_azonosito = 0;
            Assert.False(p.EgySorCheck(k, ref msg));
            Assert.Contains("már rögzítettek bizonylatot", msg);

            // A fulfilment account needs the VAT collector only where the period allows its summary.
            k.s30 = "911";
            foreach (bool tiltas in new[] { true, false })
            {
                using (var db = new kontir_elsoEntities())
                {
                    var ido = db.idoszak.Find((short)1);
                    string x = ido.hpparam;
                    strproc.SetBooleanParam(ref x, "bizonylatnaplokon_afagyujto_osszesito_tiltasa", tiltas);
                    ido.hpparam = x;
                    db.SaveChanges();
                }
                new penztardataprovider().GetAllIdoszakWidthParams();
                p.EgySorCheck(k, ref msg);
                Assert.Equal(!tiltas, msg.Contains("áfagyűjtő kódjának"));
            }
        }

        // A posting that a code-502 row refers to is not modifiable, as with the other codes.
        [DbFact]
        public void A_posting_referred_to_by_a_502_row_is_not_modifiable()
        {
            var p = Indit("HUF");
            using (var db = new kontir_elsoEntities())
            {
                db.kontirsav.Add(new kontirsav { idoszak_azonosito = 1, sorazonosito = 7, programkod = 502 });
                db.SaveChanges();
            }
            string err = "";
            Assert.False(p.KontirsavModosithato(new kontirsavdisplay { kulcs = 7, idoszak_azonosito = 1, s05 = Ma }, true, ref err));
            Assert.Equal("Nem módosítható!", err);
        }
    }
}
