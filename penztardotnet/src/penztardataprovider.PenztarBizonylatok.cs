using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// The desk's vouchers of the period on one side (kiorbe 1 receipts, 0 payments), in
        /// voucher order, with the partner's name.
        /// </summary>
        public List<penztarfejdisplay_gridhez> GetAllPenztarfej(int hppenztarid, short idoszak_azonosito, short kiorbe)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                return (from f in _wkdc.penztarfej
                        join p in _wkdc.partner on f.partnerid equals p.partnerid into pj
                        from p in pj.DefaultIfEmpty()
                        where f.hppenztarid == hppenztarid && f.idoszak_azonosito == idoszak_azonosito && f.kiorbe == kiorbe
                        orderby f.pbizszam
                        select new penztarfejdisplay_gridhez
                        {
                            penztarfejid = f.penztarfejid, bdatum = f.bdatum, biztipus = f.biztipus ?? (short)0, ev = f.ev, biztipid = f.biztipid,
                            bszam = f.bszam ?? 0, bszamstr = f.bszamstr, pbizszam = f.pbizszam, devrovnev = f.devrovnev, felad = f.felad,
                            hppenztarid = f.hppenztarid, idoszak_azonosito = f.idoszak_azonosito, kiorbe = f.kiorbe, kruserid = f.kruserid,
                            partnerid = f.partnerid, pnev = p == null ? "" : p.nev2 == null ? p.nev1 : p.nev1 + p.nev2, mgj = f.mgj,
                            fdate = f.fdate, pr = f.pr, storno = f.storno
                        }).ToList();
            }
        }

        /// <summary>
        /// Deletes a stored posting with its splits. Refused, with the reason in msg, when the
        /// posting is gone or belongs to a reversed voucher.
        /// </summary>
        public bool KontirsavTorol(kontirsavdisplay adat, ref string msg)
        {
            try
            {
                using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
                {
                    kontirsav k = _wkdc.kontirsav.FirstOrDefault(x => x.kulcs == adat.kulcs);
                    if (k == null)
                    {
                        msg = "A kontírozási sor már nem létezik!";
                        return false;
                    }
                    if ((from t in _wkdc.penztartetel join f in _wkdc.penztarfej on t.penztarfejid equals f.penztarfejid
                         where t.bizonylatid == k.bizonylatid && f.storno != 0 select f).Any())
                    {
                        msg = "Sztornózott pénztárbizonylat kontírozása nem törölhető!";
                        return false;
                    }
                    KontirsavTorolFelbontas(_wkdc, k.kulcs);
                    _wkdc.kontirsav.Remove(k);
                    _wkdc.SaveChanges();
                    return true;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Daily cash report (list 201) of the desk's vouchers in the date range, of one user or
        /// (kruserid 0) of all: with tipus 1 the vouchers with their items, otherwise the running
        /// balance from the opening balance before the first day. False when no voucher matches.
        /// </summary>
        public bool NapiJelentes(ref Listaparams par)
        {
            Listaparams p = par;
            try
            {
                using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
                {
                    var fejek = (from f in _wkdc.penztarfej
                                 join pa in _wkdc.partner on f.partnerid equals pa.partnerid into pj
                                 from pa in pj.DefaultIfEmpty()
                                 where f.hppenztarid == p.hppenztarid && f.bdatum >= p.datumtol && f.bdatum <= p.datumig && (p.kruserid == 0 || f.kruserid == p.kruserid)
                                 orderby f.bdatum, f.bido
                                 select new { f, osszeg = f.devrovnev == "HUF" ? f.osszeg : f.osszegdeviza ?? 0, nev = pa == null ? "" : pa.nev2 == null ? pa.nev1 : pa.nev1 + pa.nev2 }).ToList();
                    if (fejek.Count == 0)
                        return false;
                    if (p.tipus == 1)
                    {
                        NapiJelentesTetelLista(_wkdc, p, new ObservableCollection<Teteleslistaadat>(fejek.Select(x => new Teteleslistaadat
                        {
                            penztarfejid = x.f.penztarfejid, pbizszam = x.f.pbizszam, bszamstr = x.f.bszamstr, bdatum = x.f.bdatum, bido = x.f.bido,
                            kiorbe = x.f.kiorbe, storno = x.f.storno, biztipus = x.f.biztipus ?? 0, partnerid = x.f.partnerid, partnernev = x.nev, brutto = x.osszeg
                        })));
                        return true;
                    }
                    // Opening amount of the period plus the desk's live vouchers before the first day.
                    p.nyitoegyenleg = penztaregyenleg(_wkdc, p.hppenztarid, p.idoszak_azonosito, p.datumtol, p.datumig, null, p.devrovnev, 0).E;
                    p.egy = p.nyitoegyenleg;
                    p.datumszallitoanaltol = fejek[0].f.bdatum;
                    NapiJelentesListaminta(_wkdc, p, new ObservableCollection<Napilistaadat>(fejek.Select(x => new Napilistaadat
                    {
                        bdatum = x.f.bdatum, bszamstr = x.f.bszamstr, partnernev = x.nev, kiorbe = x.f.kiorbe, storno = x.f.storno, biztipus = x.f.biztipus ?? 0,
                        bevetel = x.f.kiorbe == 1 ? x.osszeg : 0, kiadas = x.f.kiorbe == 0 ? x.osszeg : 0
                    })));
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Column layout of NapiJelentesTetelLista: vouchers (row 1) and their items (row 2).</summary>
        void NapiJelentesTetelOszlopok(TPDFReport PDFReport)
        {
            string[][] fejlec = { new[] { "Dátum", "Bizonylat", "Partner", "", "Összeg" }, new[] { "Dátum", "Bizonylatszám", "Sorszám", "Partner", "Megjegyzés", "Összeg", "Árfolyam" } };
            double[][] szelesseg = { new double[] { 15, 20, 45, 8, 12 }, new double[] { 12, 15, 10, 23, 20, 12, 8 } };
            for (int s = 1; s <= 2; s++)
            {
                TPDFSor r = PDFReport.r[s];
                r.oszlopokszama = fejlec[s - 1].Length;
                r.fontsize = 8;
                r.fejfontstyle = 2;
                fejlec[s - 1].CopyTo(r.fejlecadat, 0);
                szelesseg[s - 1].CopyTo(r.szelesseg, 0);
            }
            PDFReport.r[1].igazitas[4] = PDFReport.r[2].igazitas[5] = PDFReport.r[2].igazitas[6] = 2;
        }

        /// <summary>Closes and saves a daily report's PDF, naming it in par.pdffilename.</summary>
        void NapiJelentesMent(Listaparams par, TPDFReport PDFReport)
        {
            PDFReport.Veglegesit();
            byte[] bajtok = null;
            PDFReport.pdfSave(ref bajtok);
            par.pdffilename = PDFReport.fname;
        }

        /// <summary>
        /// Writes the postings of the desk's vouchers in the date range not yet posted (no fdate)
        /// to fnev as a TWin32Felad posting file and marks them posted today. Vouchers with an
        /// item without posting are left out and named in hibas. False when none was written.
        /// </summary>
        public bool Feladom(Listaparams par, ref string hibas, string fnev, ref string res)
        {
            try
            {
                using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
                {
                    List<penztarfej> fejek = _wkdc.penztarfej.Where(x => x.hppenztarid == par.hppenztarid && x.bdatum >= par.datumtol && x.bdatum <= par.datumig && x.fdate == null)
                        .OrderBy(x => x.bdatum).ThenBy(x => x.bido).ToList();
                    TWin32Felad felad = new TWin32Felad(fnev, prgvar.Listarakerulocegnev, true);
                    int db = 0;
                    foreach (penztarfej f in fejek)
                    {
                        penztarfejdisplay adat = new penztarfejdisplay { penztarfejid = f.penztarfejid };
                        if (!Penztaradatokkiolvas(ref adat) || adat.tetelek.Count == 0 || adat.tetelek.Any(t => t.kontirozasok == null || t.kontirozasok.Count == 0))
                        {
                            hibas += f.bszamstr + ": a bizonylatnak nincs kontírozása, nem adható fel." + Environment.NewLine;
                            continue;
                        }
                        foreach (penztarteteldisplay t in adat.tetelek)
                            foreach (kontirsavdisplay k in t.kontirozasok)
                            {
                                tbizadat b = Feladadat(_wkdc, k, t);
                                // One voucher element per item, its postings under it.
                                if (k == t.kontirozasok[0])
                                    felad.xmlbizonylat(b, 0);
                                felad.a.tip = 1;
                                felad.xmladd(b);
                            }
                        f.fdate = DateTime.Today;
                        db++;
                    }
                    if (db == 0)
                    {
                        if (fejek.Count == 0)
                            hibas += "A megadott időszakban nincs feladható bizonylat!";
                        return false;
                    }
                    felad.Save();
                    _wkdc.SaveChanges();
                    res = db.ToString() + " bizonylat feladva: " + fnev;
                    return true;
                }
            }
            catch (Exception ex)
            {
                hibas += ex.Message;
                return false;
            }
        }

        /// <summary>One posting of item t as TWin32Felad takes it, with its partner, bank and VAT name.</summary>
        tbizadat Feladadat(kontir_elsoEntities _wkdc, kontirsavdisplay k, penztarteteldisplay t)
        {
            tbizadat b = new tbizadat();
            strproc.CloneObject(k, b);
            int partnerid = k.partnerid ?? 0, afatipid = k.afatipid ?? 0, bankid = k.bankid ?? 0;
            b.idoszak_azonosito = k.idoszak_azonosito;
            b.s05 = k.s05 ?? t.edatum;
            b.s50 = k.s50 ?? string.Empty;
            b.s55 = k.s55 ?? 0;
            b.s60 = k.s60 ?? 0;
            b.s65 = k.s65 ?? 0;
            b.s70 = k.s70 ?? 0;
            b.partnerid = partnerid;
            b.partner = _wkdc.partner.FirstOrDefault(x => x.partnerid == partnerid) ?? new partner();
            b.afatipid = afatipid;
            b.afanev = _wkdc.afatip.Where(x => x.afatipid == afatipid).Select(x => x.afatetnev).FirstOrDefault();
            b.bank = _wkdc.bank.FirstOrDefault(x => x.bankid == bankid) ?? new bank();
            b.arfolyam = k.arfolyam ?? 0;
            b.devertek = k.devertek ?? 0;
            b.devnetto = k.devnetto ?? 0;
            b.devafa = k.devafa ?? 0;
            b.brutto_osszesen = t.brutto_osszesen;
            b.brutto_osszesen_ft = t.brutto_osszesen_ft ?? 0;
            b.felbontasok = k.felbontasok ?? new List<felbontasdisplay>();
            return b;
        }

        /// <summary>
        /// The vouchers of the period from voucher number tol to ig (the desk and side of tol, in
        /// voucher order), each with its items and the period's print settings; empty when either
        /// number is not found.
        /// </summary>
        public List<penztarfejdisplay> GetAllPenztarBizonylatNyomtatashoz(string tol, string ig, short idoszak_azonosito)
        {
            List<penztarfejdisplay> lista = new List<penztarfejdisplay>();
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                penztarfej elso = _wkdc.penztarfej.FirstOrDefault(x => x.idoszak_azonosito == idoszak_azonosito && x.bszamstr == tol);
                penztarfej utolso = _wkdc.penztarfej.FirstOrDefault(x => x.idoszak_azonosito == idoszak_azonosito && x.bszamstr == ig);
                if (elso == null || utolso == null)
                    return lista;
                string telephelycim = _wkdc.hppenztar.Where(x => x.hppenztarid == elso.hppenztarid).Select(x => x.telephelycim).FirstOrDefault();
                string hpparam = prgvar.idoszakok.Find(x => x.idoszak_azonosito == idoszak_azonosito)?.hpparam;
                // The print settings under penztarrogzit's keys.
                bool sorszammegjelenik = strproc.FindBooleanParam(hpparam, "HP_PENZTAR_SORSZAM_MEGJELENIK", false);
                bool biznewpage = strproc.FindBooleanParam(hpparam, "hp_biznewpage", false);
                bool peldnewpage = strproc.FindBooleanParam(hpparam, "hp_peldnewpage", false);
                short kiadpeldany = (short)strproc.FindIntegerParam(hpparam, "hp_peldki", 1);
                short bevetpeldany = (short)strproc.FindIntegerParam(hpparam, "hp_peldbe", 1);
                foreach (int id in _wkdc.penztarfej.Where(x => x.idoszak_azonosito == idoszak_azonosito && x.hppenztarid == elso.hppenztarid && x.kiorbe == elso.kiorbe
                             && x.pbizszam >= elso.pbizszam && x.pbizszam <= utolso.pbizszam).OrderBy(x => x.pbizszam).Select(x => x.penztarfejid).ToList())
                {
                    penztarfejdisplay adat = new penztarfejdisplay { penztarfejid = id };
                    Penztaradatokkiolvas(ref adat);
                    adat.sorszammegjelenik = sorszammegjelenik;
                    adat.biznewpage = biznewpage;
                    adat.peldnewpage = peldnewpage;
                    adat.kiadpeldany = kiadpeldany;
                    adat.bevetpeldany = bevetpeldany;
                    adat.telephelycim = telephelycim;
                    adat.cegnev = prgvar.Listarakerulocegnev;
                    adat.adoszam = prgvar.Listarakeruloadoszam;
                    lista.Add(adat);
                }
            }
            return lista;
        }

        /// <summary>
        /// Whether a live voucher refers to this one: a return voucher (ev 1, bszam = its id) that
        /// is not reversed.
        /// </summary>
        public bool Penztarbizonylatsztrahivatkozikesnemsztornozott(int penztarfejid)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                return _wkdc.penztarfej.Any(x => x.bszam == penztarfejid && x.ev == 1 && x.storno == 0);
            }
        }

        /// <summary>
        /// Reversing a receipt takes its amount out of the desk; refused, with the reason in msg,
        /// when the desk's balance of the period would go below zero.
        /// </summary>
        public bool Sztornozhato(penztarfejdisplay_gridhez adat, ref string msg)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                penztarfej f = _wkdc.penztarfej.First(x => x.penztarfejid == adat.penztarfejid);
                if (f.kiorbe != 1)
                    return true;
                decimal marad = penztaregyenleg(f.hppenztarid, f.idoszak_azonosito).E - (f.devrovnev == "HUF" ? f.osszeg : f.osszegdeviza ?? 0);
                if (marad >= 0)
                    return true;
                msg = "A sztornó után a pénztár egyenlege negatív lenne (" + string.Format(prgvar.numformat, marad) + " " + f.devrovnev + ")! Sztornó nem lehetséges!";
                return false;
            }
        }

        /// <summary>
        /// Reverses a voucher: a counter-voucher of today on the same desk and side with the
        /// amounts of the voucher, its items, their documents, postings and splits negated,
        /// pointing to it by bszam and ev 1; both are marked reversed (storno 1). False when
        /// the voucher is missing or already reversed.
        /// </summary>
        public bool Penztarbizonylatsztorno(int penztarfejid)
        {
            try
            {
                using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
                using (System.Data.Entity.DbContextTransaction tran = _wkdc.Database.BeginTransaction())
                {
                    penztarfej o = _wkdc.penztarfej.FirstOrDefault(x => x.penztarfejid == penztarfejid);
                    if (o == null || o.storno != 0)
                        return false;
                    penztarfej s = Ellentetel(o, "osszeg", "osszegdeviza");
                    s.pbizszam = _wkdc.penztarfej.Where(x => x.idoszak_azonosito == o.idoszak_azonosito && x.hppenztarid == o.hppenztarid && x.kiorbe == o.kiorbe).Max(x => x.pbizszam) + 1;
                    s.bdatum = DateTime.Today;
                    s.bido = DateTime.Now;
                    // Numbered as Penztaradatoktarol numbers vouchers.
                    s.bszamstr = (o.kiorbe == 0 ? "B" : "K") + _wkdc.hppenztar.Where(x => x.hppenztarid == o.hppenztarid).Select(x => x.betujel).FirstOrDefault() + s.pbizszam.ToString() + "/" + s.bdatum.Year.ToString();
                    s.bszam = o.penztarfejid;
                    s.ev = 1;
                    s.biztipid = 0;
                    s.fdate = null;
                    s.pr = 0;
                    s.kruserid = prgvar.Aktuseradat.kruserid;
                    s.storno = o.storno = 1;
                    _wkdc.penztarfej.Add(s);
                    _wkdc.SaveChanges();
                    foreach (penztartetel t in _wkdc.penztartetel.Where(x => x.penztarfejid == o.penztarfejid).ToList())
                    {
                        penztartetel u = Ellentetel(t, "brutto_osszesen", "brutto_osszesen_ft");
                        u.penztarfejid = s.penztarfejid;
                        u.bizonylatid = Ellenbizonylat(_wkdc, t.bizonylatid, s);
                        _wkdc.penztartetel.Add(u);
                    }
                    _wkdc.SaveChanges();
                    tran.Commit();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>A new copy of an entity with the named amounts negated.</summary>
        static T Ellentetel<T>(T forras, params string[] osszegek) where T : new()
        {
            T cel = Masolat<T>(forras);
            foreach (string nev in osszegek)
            {
                System.Reflection.PropertyInfo p = typeof(T).GetProperty(nev);
                if (p.GetValue(cel) is decimal d)
                    p.SetValue(cel, -d);
            }
            return cel;
        }

        /// <summary>
        /// The negated copy of an item's document with its postings (dated and numbered as the
        /// counter-voucher s) and their splits; 0 when the item has no document.
        /// </summary>
        int Ellenbizonylat(kontir_elsoEntities _wkdc, int bizonylatid, penztarfej s)
        {
            bizonylat b = _wkdc.bizonylat.FirstOrDefault(x => x.bizonylatid == bizonylatid);
            if (b == null)
                return 0;
            bizonylat ub = Ellentetel(b, "bizonylat_netto", "bizonylat_brutto", "deviza_netto", "deviza_brutto");
            ub.rogzdat = DateTime.Now;
            _wkdc.bizonylat.Add(ub);
            _wkdc.SaveChanges();
            foreach (kontirsav k in _wkdc.kontirsav.Where(x => x.bizonylatid == bizonylatid).ToList())
            {
                kontirsav uk = Ellentetel(k, "s55", "s60", "s65", "s70", "devertek", "devnetto", "devafa");
                uk.bizonylatid = ub.bizonylatid;
                uk.pbiz = s.bszamstr;
                uk.s05 = s.bdatum;
                uk.rogzdat = DateTime.Now;
                _wkdc.kontirsav.Add(uk);
                _wkdc.SaveChanges();
                foreach (felbontas_kont f in _wkdc.felbontas_kont.Where(x => x.kulcs == k.kulcs).ToList())
                {
                    felbontas_kont uf = Ellentetel(f, "f_ertek", "f_ertekvaluta");
                    uf.kulcs = uk.kulcs;
                    uf.bizonylatid = ub.bizonylatid;
                    _wkdc.felbontas_kont.Add(uf);
                }
            }
            return ub.bizonylatid;
        }
    }
}
