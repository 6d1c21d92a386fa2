/*
 * Builds a display tree of dokTreeAdat nodes from the category, document-link and document tables
 * in the wkdc context, and adds, changes or removes dockat and kategoria rows. GetTreeAdat builds
 * root categories (tipus 0) and their subcategories (tipus 1), then fills each subcategory through
 * helper methods chosen by tip. GetTreeAdatEv attaches year nodes (tipus 2).
 * GetTreeAdatDokumentumokEvBiztipidBszam attaches document leaves (tipus 5), choosing each icon
 * from a matching file in prgvar.DokDirCeg. DokKatMuv and KatMuv save through the context passed
 * to them and turn any exception into -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        public void GetTreeAdatDokumentumokEvBiztipidBszam(dokTreeAdat adat)
        {
            // Keeps documents whose ev, biztipid and bszam all equal the node's own, sorted by
            // doknev, and runs the query once through ToList before any nodes are built.
            var ujlist = wkdc.dokumentumok.Where(x => x.ev == adat.ev && x.biztipid == adat.biztipid && x.bszam == adat.bszam).OrderBy(x => x.doknev).Select(x => new { x.ev, x.biztipid, x.bszam, x.dokid, x.dokguid, x.doknev }).ToList();
            // Existing children are cleared, so a second call rebuilds the leaf list instead of
            // appending duplicates.
            if (adat.Children == null)
                adat.Children = new List<dokTreeAdat>();
            else
                adat.Children.Clear();
            foreach (var item in ujlist)
            {
                dokTreeAdat ujelem = new dokTreeAdat();
                ujelem.foid = adat.foid;
                ujelem.id = adat.id;
                ujelem.ev = adat.ev;
                ujelem.biztipid = Convert.ToInt32(item.biztipid);
                ujelem.bszam = Convert.ToInt32(adat.bszam);
                ujelem.partnerid = 0;
                ujelem.dokguid = item.dokguid == null ? Guid.Empty : (Guid)item.dokguid;
                ujelem.dokid = Convert.ToInt32(item.dokid);
                ujelem.Name = item.doknev;
                // Looks for files in the company document folder whose name is the document guid
                // with a short extension.
                string[] files = System.IO.Directory.GetFiles(prgvar.DokDirCeg, ujelem.dokguid.ToString() + @".???");
                string imgext = string.Empty;
                // When several files match, the last one returned sets the extension; when none
                // match, imgext stays empty and that is passed to GetMainIcon.
                foreach (string path in files)
                {
                    imgext = System.IO.Path.GetExtension(path).ToLower();
                }
                ujelem.imgsource = penztardataprovider.GetMainIcon(100, imgext);
                ujelem.tipus = 5;
                adat.Children.Add(ujelem);
            }
        }


        public void GetTreeAdatEv(dokTreeAdat adat, bool kell = false)
        {
            // Links documents to dockat by dokid, keeps only those in category adat.id with a
            // nonzero year, and yields each year once in ascending order; the query runs when the
            // loop enumerates it.
            var ujlist = (from d in wkdc.dokumentumok
                          from dk in wkdc.dockat
                          where (d.dokid == dk.dokid) && dk.kategoriaid == adat.id && d.ev != 0
                          select new { d.ev }).Distinct().OrderBy(x => x.ev);
            // Existing children are kept, so year nodes are appended after whatever the node
            // already holds.
            if (adat.Children == null)
                adat.Children = new List<dokTreeAdat>();
            foreach (var item in ujlist)
            {
                dokTreeAdat ujelem = new dokTreeAdat();
                ujelem.foid = adat.foid;
                ujelem.id = adat.id;
                // Convert.ToInt16 throws OverflowException if a stored year is above 32767.
                ujelem.ev = Convert.ToInt16(item.ev);
                ujelem.biztipid = 0;
                ujelem.bszam = 0;
                ujelem.partnerid = 0;
                ujelem.Name = item.ev.ToString();
                ujelem.imgsource = penztardataprovider.GetMainIcon(2, "");
                ujelem.tipus = 2;
                adat.Children.Add(ujelem);
            }
        }

        public List<dokTreeAdat> GetTreeAdat(Int16 tip)
        {
            List<dokTreeAdat> ujadat = new List<dokTreeAdat>();
            var ujlist = KategoriakRead(0);
            foreach (var item in ujlist)
            {
                dokTreeAdat ujelem = new dokTreeAdat();
                ujelem.id = item.kategoriaid;
                // foid is copied from the root into every node below it, so each descendant
                // carries its top-level category id.
                ujelem.foid = item.kategoriaid;
                ujelem.ev = 0;
                ujelem.biztipid = 0;
                ujelem.bszam = 0;
                ujelem.partnerid = 0;
                ujelem.Name = item.kategorianev;
                ujelem.imgsource = penztardataprovider.GetMainIcon(0, "");
                ujelem.tipus = 0;
                // Reads the subcategories whose parent is this root, which costs one extra read
                // per root category.
                List<kategoria> aklist = KategoriakRead(item.kategoriaid);
                ujelem.Children = new List<dokTreeAdat>();
                foreach (var item2 in aklist)
                {
                    dokTreeAdat uelema = new dokTreeAdat();
                    uelema.id = item2.kategoriaid;
                    uelema.foid = ujelem.foid;
                    uelema.ev = 0;
                    uelema.Name = item2.kategorianev;
                    uelema.imgsource = penztardataprovider.GetMainIcon(1, "");
                    uelema.tipus = 1;
                    // Any tip other than 0 or 1 adds subcategory nodes without filling their
                    // children.
                    if (tip == 0)
                    {
                        GetTreeAdatDokumentumokCsakalkategoria(uelema);
                        GetTreeAdatEv(uelema);
                    }
                    if (tip == 1)
                    {
                        GetTreeAdatDokumentumokCsakalkategoriaNoPartner(uelema);
                        GetTreeAdatPartner(uelema, false);
                    }
                    ujelem.Children.Add(uelema);
                }
                ujadat.Add(ujelem);
            }
            return ujadat;
        }

        /// <summary>
        /// Copies the fields of the document with dokid equal to id into adat; if none match, adat
        /// is left unchanged, and if several match, the last one wins.
        /// </summary>
        public void EgyDokKiolvas(ref dokumentumok adat, Int32 id)
        {
            var list = wkdc.dokumentumok.Where(x => x.dokid == id);
            foreach (var item in list)
            {
                adat.biztipid = item.biztipid;
                adat.bszam = item.bszam;
                adat.dokguid = item.dokguid;
                adat.dokid = item.dokid;
                adat.dokmegjegyzes = item.dokmegjegyzes;
                adat.doknev = item.doknev;
                adat.ev = item.ev;
                adat.partnerid = item.partnerid;
            }
        }

        /// <summary>
        /// New adds the link row, Torol removes every row with the same kategoriaid and dokid, and
        /// any other value only calls SaveChanges. Returns 0 on success and -1 if anything throws.
        /// </summary>
        public Int32 DokKatMuv(kontir_elsoEntities _wkdc, dockat adat, Int16 newormodi)
        {
            try
            {
                Int16 ret = 0;
                if (newormodi == (short)MuvFajta.New)
                {
                    _wkdc.dockat.Add(adat);
                }
                if (newormodi == (short)MuvFajta.Torol)
                {
                    var list = _wkdc.dockat.Where(x => x.kategoriaid == adat.kategoriaid && x.dokid == adat.dokid);
                    foreach (var item in list)
                    {
                        _wkdc.dockat.Remove(item);
                    }
                }
                _wkdc.SaveChanges();
                return ret;
            }
            catch
            {
                return -1;
            }
        }


        public Int32 KatMuv(kontir_elsoEntities _wkdc, kategoria adat, Int16 newormodi)
        {
            try
            {
                Int32 ret = 0;
                if (newormodi == (short)MuvFajta.New)
                {
                    _wkdc.kategoria.Add(adat);
                }
                if (newormodi == (short)MuvFajta.Modi)
                {
                    var list = _wkdc.kategoria.Where(x => x.kategoriaid == adat.kategoriaid);
                    foreach (var item in list)
                    {
                        item.kategorianev = adat.kategorianev;
                    }
                }
                if (newormodi == (short)MuvFajta.Torol)
                {
                    // Take(1) limits both counts to an existence check; the category is removed
                    // only when no document link and no child category refers to it.
                    var list = _wkdc.dockat.Where(x => x.kategoriaid == adat.kategoriaid).Take(1);
                    var list2 = _wkdc.kategoria.Where(x => x.kategoria_szulo == adat.kategoriaid).Take(1);
                    if (list.Count() == 0 && list2.Count() == 0)
                    {
                        var ll = _wkdc.kategoria.Where(x => x.kategoriaid == adat.kategoriaid);
                        foreach (var item in ll)
                        {
                            _wkdc.kategoria.Remove(item);
                        }
                    }
                    else
                        ret = -2;
                }
                _wkdc.SaveChanges();
                // For operation values below 2, the return is adat.kategoriaid, read after
                // SaveChanges, instead of 0.
                if (newormodi < 2)
                    ret = adat.kategoriaid;
                return ret;
            }
            catch
            {
                return -1;
            }
        }
    }
}
