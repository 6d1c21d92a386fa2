/*
 * Keeps split rows for a key and fetches files and update info from the BelreVan web service. The
 * tools flag picks the table: felbontas_kont when true, felbontasr otherwise. Both tables are read
 * and written the same way, through the caller's context or the shared wkdc field when none is
 * passed. Split rows are added, changed or deleted by f_id and saved at once, and the amounts
 * already split for a key can be summed while skipping the row being edited. Downloads are checked
 * with CelMappabanMarad before anything is written to disk.
 */
using dotnetcommon.BelreVan;
using BelreVan = dotnetcommon.BelreVan;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// Returns false instead of throwing on any failure, including a failing SaveChanges;
        /// newormodi picks add, change or delete by the MuvFajta values.
        /// </summary>
        public bool felbontasUjModi(kontir_elsoEntities _wkdc, felbontasdisplay adat, short newormodi, bool tools)
        {
            // Passing a context lets these changes be saved in the caller's unit of work; null
            // falls back to the shared wkdc.
            kontir_elsoEntities wkdclocal = _wkdc ?? wkdc;

            bool ret = true;
            try
            {
                if (tools == true)
                {
                    // The new entity is built on every call but attached only for New; for Modi
                    // and Torol only adat.f_id and the copied values are used.
                    felbontas_kont uj = new felbontas_kont();
                    uj.f_ertek = adat.f_ertek;
                    uj.f_ertekvaluta = adat.f_ertekvaluta;
                    uj.f_id = adat.f_id;
                    uj.f_szazalek = adat.f_szazalek;
                    uj.kh_kod = adat.kh_kod;
                    uj.kulcs = adat.kulcs;
                    uj.kv_kod = adat.kv_kod;
                    uj.m01 = adat.m01;
                    uj.bizonylatid = adat.bizonylatid;
                    if (newormodi == (short)MuvFajta.New)
                    {
                        wkdclocal.felbontas_kont.Add(uj);
                    }

                    // The three checks are separate ifs, so a newormodi that matches none still
                    // reaches SaveChanges, saves nothing and returns true.
                    if (newormodi == (short)MuvFajta.Modi)
                    {
                        // Every row with this f_id is updated, and none matching is not an error;
                        // f_id and bizonylatid are left as they are.
                        var q = from c in wkdclocal.felbontas_kont where c.f_id == adat.f_id select c;
                        foreach (felbontas_kont mod in q)
                        {
                            mod.f_ertek = adat.f_ertek;
                            mod.f_ertekvaluta = adat.f_ertekvaluta;
                            mod.f_szazalek = adat.f_szazalek;
                            mod.kh_kod = adat.kh_kod;
                            mod.kulcs = adat.kulcs;
                            mod.kv_kod = adat.kv_kod;
                            mod.m01 = adat.m01;
                        }
                    }

                    if (newormodi == (short)MuvFajta.Torol)
                    {
                        var q = from c in wkdclocal.felbontas_kont where c.f_id == adat.f_id select c;
                        foreach (felbontas_kont törlő in q)
                        {
                            wkdclocal.felbontas_kont.Remove(törlő);
                        }
                    }

                    wkdclocal.SaveChanges();
                    // Copies uj.f_id, as it stands after SaveChanges, back into adat so the caller
                    // holds the saved row's id.
                    if (newormodi == (short)MuvFajta.New) adat.f_id = uj.f_id;
                }
                else
                {
                    // This table gets no bizonylatid, unlike felbontas_kont.
                    felbontasr uj = new felbontasr();
                    uj.f_ertek = adat.f_ertek;
                    uj.f_ertekvaluta = adat.f_ertekvaluta;
                    uj.f_id = adat.f_id;
                    uj.f_szazalek = adat.f_szazalek;
                    uj.kh_kod = adat.kh_kod;
                    uj.kulcs = adat.kulcs;
                    uj.kv_kod = adat.kv_kod;
                    uj.m01 = adat.m01;
                    if (newormodi == (short)MuvFajta.New)
                    {
                        wkdclocal.felbontasr.Add(uj);
                    }

                    if (newormodi == (short)MuvFajta.Modi)
                    {
                        var q = from c in wkdclocal.felbontasr where c.f_id == adat.f_id select c;
                        foreach (felbontasr mod in q)
                        {
                            mod.f_ertek = adat.f_ertek;
                            mod.f_ertekvaluta = adat.f_ertekvaluta;
                            mod.f_szazalek = adat.f_szazalek;
                            mod.kh_kod = adat.kh_kod;
                            mod.kulcs = adat.kulcs;
                            mod.kv_kod = adat.kv_kod;
                            mod.m01 = adat.m01;
                        }
                    }

                    if (newormodi == (short)MuvFajta.Torol)
                    {
                        var q = from c in wkdclocal.felbontasr where c.f_id == adat.f_id select c;
                        foreach (felbontasr törlő in q)
                        {
                            wkdclocal.felbontasr.Remove(törlő);
                        }
                    }

                    wkdclocal.SaveChanges();
                    if (newormodi == (short)MuvFajta.New) adat.f_id = uj.f_id;
                }

            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns the sum of the split amounts for kulcs, leaving out the row whose id is f_id, so
        /// an edited row is not counted twice; pass an id that no row has to count them all.
        /// </summary>
        public double EddigFelbontott(kontir_elsoEntities _wkdc, int kulcs, short tip, int f_id, string devrovnev, bool tools)
        {
            kontir_elsoEntities wkdclocal = _wkdc ?? wkdc;

            double ret = 0;


            if (tools == true)
            {
                // tip 0 counts only rows with m01, tip 1 only rows with kh_kod, tip 2 only rows
                // with kv_kod. Any other tip counts all rows of the key. No rows gives 0.
                var q = from c in wkdclocal.felbontas_kont
                        where c.kulcs == kulcs &&
                        (tip == 0 ? c.m01 != 0 : true)
                        &&
                        (tip == 1 ? c.kh_kod != 0 : true)
                        &&
                        (tip == 2 ? c.kv_kod != 0 : true)
                         && c.f_id != f_id
                        select c;
                foreach (var r in q)
                {
                    // HUF sums f_ertek and any other currency name sums f_ertekvaluta. Example:
                    // two rows of 100 and 50 with the second one's f_id passed gives 100.
                    ret = ret + Convert.ToDouble(devrovnev == "HUF" ? r.f_ertek : r.f_ertekvaluta);
                }
            }
            else
            {
                // Same filter as the felbontas_kont query above, on the other table.
                var q = from c in wkdclocal.felbontasr
                        where c.kulcs == kulcs &&
                        (tip == 0 ? c.m01 != 0 : true)
                        &&
                        (tip == 1 ? c.kh_kod != 0 : true)
                        &&
                        (tip == 2 ? c.kv_kod != 0 : true)
                        && c.f_id != f_id
                        select c;
                foreach (var r in q)
                {
                    ret = ret + Convert.ToDouble((devrovnev == "HUF" ? r.f_ertek : r.f_ertekvaluta));
                }
            }

            return (ret);
        }

        /// <summary>
        /// Returns the service's Status, or -2 when the call throws or the file name would leave
        /// the target folder; on return tpath also holds the file path.
        /// </summary>
        public int FileDownLoadService(short tipus, int ev, ref string tpath, DateTime? d2)
        {
            try
            {
                using BelreVan.BelreVanClient cli = new BelreVan.BelreVanClient();
                BelreVan.DownloadRequest dr = new BelreVan.DownloadRequest();
                // The request carries a hash from strproc.Md5AddSecret over a fixed prefix plus
                // the company's Reg value.
                dr.RegkodMd5 = strproc.Md5AddSecret("Szigor" + prgvar.Cegnyitasbolcegadat.Reg);
                dr.PrgKod = prgvar.Regkod;
                dr.DateD2 = d2;
                dr.Tipus = tipus;
                dr.Ev = ev;
                dr.Licenszkod = prgvar.Cegnyitasbolcegadat.Licenszkod;
                RemoteFileInfo ref1 = new RemoteFileInfo();
                // An empty tpath is replaced by the folder from the ABKDATAPATH environment
                // variable; tpath is joined to the name by plain concatenation, so it must end in
                // a separator.
                if (string.IsNullOrEmpty(tpath)) tpath = strproc.Teljesutvonal(Environment.GetEnvironmentVariable("ABKDATAPATH"));
                ref1 = cli.DownloadFile(dr);
                // The downloaded stream is closed on every path below, whether a file is written
                // or not.
                using Stream letoltott = ref1.FileByteStream;
                string filenev = ref1.FileName;
                // A name with no extension is saved as a .zip file.
                if (string.IsNullOrEmpty(Path.GetExtension(filenev))) filenev += ".zip";
                // The folder check runs before any file is created, so a name such as ..\x.zip is
                // refused with -2.
                if (!CelMappabanMarad(tpath, filenev)) return (-2);
                // The file is written only when Status is 0, but tpath is still extended with the
                // name for other statuses.
                if (ref1.Status == 0)
                {
                    using (FileStream fs = File.Create(tpath + filenev))
                    {
                        letoltott.CopyTo(fs);
                    }
                }
                tpath = tpath + filenev;
                return (ref1.Status);
            }
            catch
            {
                return (-2);
            }
        }

        /// <summary>
        /// Appending "_" and taking the directory gives the folder alap points at, with or without
        /// a trailing separator. Example: alap C:\data\ resolves to C:\data, and filenev ..\x.zip
        /// resolves to C:\x.zip, which lacks the C:\data\ prefix and is refused.
        /// </summary>
        private static bool CelMappabanMarad(string alap, string filenev)
        {
            string mappa = Path.GetDirectoryName(Path.GetFullPath((alap ?? "") + "_"));
            string teljes = Path.GetFullPath((alap ?? "") + filenev);
            string elotag = mappa.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The length test refuses a name that resolves to the folder itself; the comparison
            // ignores letter case.
            return teljes.StartsWith(elotag, StringComparison.OrdinalIgnoreCase) && teljes.Length > elotag.Length;
        }

        /// <summary>
        /// Returns the service's last update date, or DateTime.MinValue when the call throws or
        /// Status is nonzero.
        /// </summary>
        public DateTime FrissitInfoService(short tipus, int ev, ref string leiras, int lkod = 0)
        {
            DateTime ret = DateTime.MinValue;
            try
            {
                using BelreVan.BelreVanClient cli = new BelreVan.BelreVanClient();
                BelreVan.DownloadRequest dr = new BelreVan.DownloadRequest();
                dr.RegkodMd5 = strproc.Md5AddSecret("Szigor" + prgvar.Cegnyitasbolcegadat.Reg);
                dr.PrgKod = prgvar.Regkod;
                dr.DateD2 = null;
                dr.Tipus = tipus;
                dr.Ev = ev;
                // The licence code comes from lkod, not from the company data as in the download
                // request.
                dr.Licenszkod = lkod;


                BelreVan.FrissitInfoResponse fr = new BelreVan.FrissitInfoResponse();
                fr = cli.FrissitInfo(dr);
                // The description is passed back whenever a reply arrives, even with a nonzero
                // Status.
                leiras = fr.FrissitesSzoveg;
                if (fr.Status == 0)
                {
                    ret = fr.UtolsoFrissitDat;
                }

                return (ret);
            }
            catch
            {
                return (ret);
            }

        }

        /// <summary>
        /// Opens its own short-lived context from ConnString instead of wkdc and returns the
        /// denominations of one currency in ascending order of certek.
        /// </summary>
        public List<cimlet> GetAllCimlet(string devrovnev)
        {
            using (kontir_elsoEntities wkdcx = new kontir_elsoEntities(ConnString))
            {
                var q = from c in wkdcx.cimlet where c.devrovnev == devrovnev select c;

                // ToList runs the query before the context is disposed, so the returned list stays
                // usable.
                return (q.OrderBy(m => m.certek).ToList());
            }

        }
    }
}
