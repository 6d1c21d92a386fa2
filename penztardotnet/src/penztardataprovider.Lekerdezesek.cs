using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        static BackgroundWorker brWorker;

        /// <summary>
        /// stored: the items of voucher penztarfejid (penztartetel); otherwise the current user's
        /// open items (penztartetelr, which carry the user's id in penztarfejid).
        /// </summary>
        public List<penztarteteldisplay> GetallPenztartetel(int penztarfejid, bool stored)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                int uid = prgvar.Aktuseradat.kruserid;
                return stored ? GetallPenztartetel(_wkdc, penztarfejid).ToList()
                    : Teteldisplay(_wkdc, _wkdc.penztartetelr.Where(x => x.penztarfejid == uid).OrderBy(x => x.hptetelid).ToList());
            }
        }

        /// <summary>The stored items of a voucher in entry order, with their partner's name.</summary>
        public IEnumerable<penztarteteldisplay> GetallPenztartetel(kontir_elsoEntities _wkdc, int penztarfejid)
        {
            return Teteldisplay(_wkdc, _wkdc.penztartetel.Where(x => x.penztarfejid == penztarfejid).OrderBy(x => x.hptetelid).ToList());
        }

        List<penztarteteldisplay> Teteldisplay(kontir_elsoEntities _wkdc, IEnumerable<object> sorok)
        {
            List<penztarteteldisplay> lista = sorok.Select(Masolat<penztarteteldisplay>).ToList();
            List<int> idk = lista.Where(x => x.partnerid != null).Select(x => x.partnerid.Value).Distinct().ToList();
            // Partner names as the cash lists join them (nev1 + nev2); items without one get "".
            Dictionary<int, string> nevek = _wkdc.partner.Where(p => idk.Contains(p.partnerid)).ToList().ToDictionary(p => p.partnerid, p => p.nev1 + p.nev2);
            foreach (penztarteteldisplay t in lista)
                t.pnev = t.partnerid != null && nevek.TryGetValue(t.partnerid.Value, out string nev) ? nev : string.Empty;
            return lista;
        }

        static T Masolat<T>(object forras) where T : new()
        {
            T cel = new T();
            strproc.CloneObject(forras, cel);
            return cel;
        }

        /// <summary>
        /// The open postings (kontirsavr) of open item hptetelid with this konyvtip and fiokkod,
        /// in kulcs order. A null or empty jelleg and a kruserid of 0 turn off the s20 and the user
        /// filter.
        /// </summary>
        public List<kontirsavdisplay> GetAllKontirsavrbizonylathoz(int hptetelid, short konyvtip, short fiokkod, string jelleg, int kruserid)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                return _wkdc.kontirsavr.Where(x => x.bizonylatid == hptetelid && x.konyvtip == (int)konyvtip && x.fiokkod == fiokkod
                                                && (string.IsNullOrEmpty(jelleg) || x.s20 == jelleg) && (kruserid == 0 || x.kruserid == kruserid))
                    .OrderBy(x => x.kulcs).ToList().Select(Masolat<kontirsavdisplay>).ToList();
            }
        }

        /// <summary>The splits of posting kulcs: stored (felbontas_kont) or open (felbontasr).</summary>
        public List<felbontasdisplay> GetAllFelbontas(int kulcs, bool stored)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                IEnumerable<object> sorok = stored ? _wkdc.felbontas_kont.Where(x => x.kulcs == kulcs).OrderBy(x => x.f_id).ToList()
                    : (IEnumerable<object>)_wkdc.felbontasr.Where(x => x.kulcs == kulcs).OrderBy(x => x.f_id).ToList();
                List<felbontasdisplay> lista = sorok.Select(Masolat<felbontasdisplay>).ToList();
                List<int> idk = lista.SelectMany(f => new[] { f.m01, f.kh_kod, f.kv_kod }).Where(x => x != null).Select(x => x.Value).Distinct().ToList();
                List<felbonttipkhp> tipusok = _wkdc.felbonttipkhp.Where(t => idk.Contains(t.felbonttipid)).ToList();
                // The categories' names go with the splits (TWin32Felad exports them).
                foreach (felbontasdisplay f in lista)
                {
                    f.mname = tipusok.Find(t => t.felbonttipid == f.m01)?.fbontnev;
                    f.khname = tipusok.Find(t => t.felbonttipid == f.kh_kod)?.fbontnev;
                    f.kvname = tipusok.Find(t => t.felbonttipid == f.kv_kod)?.fbontnev;
                }
                return lista;
            }
        }

        /// <summary>
        /// Fills adat from the voucher header adat.penztarfejid and its partner's name; false,
        /// with adat untouched, when there is no such voucher.
        /// </summary>
        public bool Penztarfejkiolvas(kontir_elsoEntities _wkdc, penztarfejdisplay adat)
        {
            penztarfej fej = _wkdc.penztarfej.FirstOrDefault(x => x.penztarfejid == adat.penztarfejid);
            if (fej == null)
                return false;
            strproc.CloneObject(fej, adat);
            adat.bszam = fej.bszam ?? 0;
            adat.biztipus = fej.biztipus ?? 0;
            adat.osszegdeviza = fej.osszegdeviza ?? 0;
            partner p = _wkdc.partner.FirstOrDefault(x => x.partnerid == fej.partnerid);
            adat.pnev = p == null ? string.Empty : p.nev1 + p.nev2;
            return true;
        }

        /// <summary>
        /// Caption of a list's date logic for its header: 0 by voucher date (bdatum), 1 by posting
        /// date (fdate); any other id has none.
        /// </summary>
        public string GetLogika(int logikaid)
        {
            return logikaid == 0 ? mlang.mlg("Bizonylat dátuma szerint", "By voucher date", null)
                : logikaid == 1 ? mlang.mlg("Feladás dátuma szerint", "By posting date", null) : string.Empty;
        }

        /// <summary>
        /// End of a background list: the finished worker is dropped and the CSV it wrote
        /// (a csvcreate with no list code) is opened; its PDF report is never saved.
        /// </summary>
        static void vege(int output)
        {
            brWorker = null;
            if (output == Printout.CSV)
                prgvar.CsvView(new csvcreate().filename);
        }

        /// <summary>The documents of a subcategory that belong to no year (year 0).</summary>
        public void GetTreeAdatDokumentumokCsakalkategoria(dokTreeAdat adat)
        {
            Doknodeok(adat, (from d in wkdc.dokumentumok from dk in wkdc.dockat where d.dokid == dk.dokid && dk.kategoriaid == adat.id && d.ev == 0 select d).OrderBy(x => x.doknev).ToList());
        }

        /// <summary>The documents of a subcategory that belong to no partner.</summary>
        public void GetTreeAdatDokumentumokCsakalkategoriaNoPartner(dokTreeAdat adat)
        {
            Doknodeok(adat, (from d in wkdc.dokumentumok from dk in wkdc.dockat where d.dokid == dk.dokid && dk.kategoriaid == adat.id && d.partnerid == 0 select d).OrderBy(x => x.doknev).ToList());
        }

        void Doknodeok(dokTreeAdat adat, List<dokumentumok> lista)
        {
            if (adat.Children == null)
                adat.Children = new List<dokTreeAdat>();
            foreach (dokumentumok d in lista)
            {
                Guid guid = d.dokguid ?? Guid.Empty;
                // The icon follows the extension of the stored file named after the guid, as in
                // GetTreeAdatDokumentumokEvBiztipidBszam.
                string imgext = System.IO.Directory.GetFiles(prgvar.DokDirCeg, guid.ToString() + @".???").Select(f => System.IO.Path.GetExtension(f).ToLower()).LastOrDefault() ?? string.Empty;
                adat.Children.Add(new dokTreeAdat { foid = adat.foid, id = adat.id, ev = d.ev, biztipid = d.biztipid, bszam = d.bszam, partnerid = d.partnerid, dokguid = guid, dokid = d.dokid, Name = d.doknev, imgsource = GetMainIcon(100, imgext), tipus = 5 });
            }
        }

        /// <summary>The partners that have documents in the subcategory, by name, appended to its children.</summary>
        public void GetTreeAdatPartner(dokTreeAdat adat, bool kell = false)
        {
            var ujlist = (from d in wkdc.dokumentumok
                          from dk in wkdc.dockat
                          from p in wkdc.partner
                          where d.dokid == dk.dokid && dk.kategoriaid == adat.id && d.partnerid != 0 && p.partnerid == d.partnerid
                          select new { p.partnerid, p.nev1, p.nev2 }).Distinct().ToList().OrderBy(x => x.nev1 + x.nev2);
            if (adat.Children == null)
                adat.Children = new List<dokTreeAdat>();
            foreach (var item in ujlist)
                adat.Children.Add(new dokTreeAdat { foid = adat.foid, id = adat.id, partnerid = item.partnerid, Name = item.nev1 + item.nev2, imgsource = GetMainIcon(4, ""), tipus = 4 });
        }

        /// <summary>
        /// The bank's latest rate of the currency dated on or before the day of date, into arf;
        /// false, with arf untouched, when there is none.
        /// </summary>
        public bool GetAktualisArfolyam(kontir_elsoEntities _wkdc, int bankid, string devrovnev, DateTime date, ref arfolyam arf)
        {
            DateTime kovnap = date.Date.AddDays(1);
            arfolyam akt = (_wkdc ?? wkdc).arfolyam.Where(x => x.bankid == bankid && x.devrovnev == devrovnev && x.devdat < kovnap)
                .OrderByDescending(x => x.devdat).FirstOrDefault();
            if (akt == null)
                return false;
            arf = akt;
            return true;
        }
    }
}
