/*
 * Reads and updates rows of the kontirsav and kontirsavr sets through an Entity Framework context
 * of type kontir_elsoEntities. The methods that take a wkdcx argument work in the caller's context
 * and call SaveChanges on it, so any other changes pending in that context are written at the same
 * moment. The other methods open their own context from ConnString and dispose it before
 * returning, so the entities they return are no longer tracked. A record copied out by
 * Egykontirsavkiolvas can be edited and handed back to KontirsavUjmodi with the update code, which
 * finds the stored row again by kulcs and overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// Moves every kontirsav row that shares a.bizonylatid over to bizonylatid_new; only
        /// a.bizonylatid is read from a. If no row matches, nothing changes and the method still
        /// returns true; errors from SaveChanges are not caught and reach the caller.
        /// </summary>
        public bool Kontirsavmodibizonylatid(kontir_elsoEntities wkdcx, kontirsav a, int bizonylatid_new)
        {
            // The query runs when the foreach starts, so the filter uses the old bizonylatid
            // before any row is changed.
            var lista = wkdcx.kontirsav.Where(p => p.bizonylatid == a.bizonylatid);
            foreach (var elemek in lista)
            {
                elemek.bizonylatid = bizonylatid_new;
            }
            // Saves through the caller's context, so anything else pending in wkdcx is committed
            // as well.
            wkdcx.SaveChanges();
            return true;
        }
        /// <summary>
        /// Sets s40, trimmed, on the kontirsavr rows of one bizonylatid and konyvtip that belong to
        /// the current user. Any exception, including the NullReferenceException raised when s40 is
        /// null, is swallowed and turned into false. When no row matches, it still returns true.
        /// </summary>
        public bool Kontirsavrmodis40(int bizonylatid, short konyvtip, string s40)
        {
            try
            {
                using (var dcx = new kontir_elsoEntities(ConnString))
                {
                    // The kruserid test limits the change to rows of the user held in
                    // prgvar.Aktuseradat; rows of other users with the same bizonylatid and
                    // konyvtip are left alone.
                    var lista = dcx.kontirsavr.Where(p => p.bizonylatid == bizonylatid
                                                          && p.konyvtip == konyvtip
                                                          && p.kruserid == prgvar.Aktuseradat.kruserid);
                    foreach (var elemek in lista)
                    {
                        elemek.s40 = s40.Trim();
                    }
                    dcx.SaveChanges();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Returns a new kontirsav holding a field-by-field copy of the row whose key is kulcs. The
        /// copy is not added to wkdcx, so editing it changes nothing in the database unless it is
        /// passed to KontirsavUjmodi. If no row matches, the result is a blank object with default
        /// values, kulcs 0 included; callers can test kulcs to tell that case apart. If several
        /// rows matched, the last one read would win.
        /// </summary>
        public kontirsav Egykontirsavkiolvas(kontir_elsoEntities wkdcx, int kulcs)
        {

            kontirsav egyRekord = new kontirsav();

            var lista = wkdcx.kontirsav.Where(p => p.kulcs == kulcs);
            foreach (var elemek in lista)
            {
                egyRekord.kulcs            = elemek.kulcs;
                egyRekord.idoszak_azonosito = elemek.idoszak_azonosito;
                egyRekord.konyvtip         = elemek.konyvtip;
                egyRekord.fiokkod          = elemek.fiokkod;
                egyRekord.programkod       = elemek.programkod;
                egyRekord.sorazonosito     = elemek.sorazonosito;
                egyRekord.s05              = elemek.s05;
                egyRekord.s20              = elemek.s20;
                egyRekord.s25              = elemek.s25;
                egyRekord.s27              = elemek.s27;
                egyRekord.s30              = elemek.s30;
                egyRekord.s35              = elemek.s35;
                egyRekord.s40              = elemek.s40;
                egyRekord.s45              = elemek.s45;
                egyRekord.s50              = elemek.s50;
                egyRekord.s55              = elemek.s55;
                egyRekord.afatipid         = elemek.afatipid;
                egyRekord.s60              = elemek.s60;
                egyRekord.s65              = elemek.s65;
                egyRekord.s70              = elemek.s70;
                egyRekord.partnerid        = elemek.partnerid;
                egyRekord.s85              = elemek.s85;
                egyRekord.s90              = elemek.s90;
                egyRekord.s95              = elemek.s95;
                egyRekord.devertek         = elemek.devertek;
                egyRekord.devrovnev        = elemek.devrovnev;
                egyRekord.kerekit          = elemek.kerekit;
                egyRekord.afadat           = elemek.afadat;
                egyRekord.arfolyam         = elemek.arfolyam;
                egyRekord.devarf           = elemek.devarf;
                egyRekord.bankid           = elemek.bankid;
                egyRekord.fdat             = elemek.fdat;
                egyRekord.pbiz             = elemek.pbiz;
                egyRekord.afabais          = elemek.afabais;
                egyRekord.hivjell          = elemek.hivjell;
                egyRekord.valos            = elemek.valos;
                egyRekord.kruserid         = elemek.kruserid;
                egyRekord.sorszam          = elemek.sorszam;
                egyRekord.kipontoz         = elemek.kipontoz;
                egyRekord.bizonylatid      = elemek.bizonylatid;
                egyRekord.vegleges         = elemek.vegleges;
                egyRekord.rogzdat          = elemek.rogzdat;
                egyRekord.afagyujt         = elemek.afagyujt;
                egyRekord.devafa           = elemek.devafa;
                egyRekord.devnetto         = elemek.devnetto;
                egyRekord.kereszt          = elemek.kereszt;
            }
            return egyRekord;
        }



        /// <summary>
        /// Works like Egykontirsavkiolvas but reads from kontirsavr and still returns a kontirsav.
        /// The same field list is copied, and a missing key gives the same blank object with
        /// default values.
        /// </summary>
        public kontirsav Egykontirsavrkiolvas(kontir_elsoEntities wkdcx, int kulcs)
        {

            kontirsav egyRekord = new kontirsav();

            var lista = wkdcx.kontirsavr.Where(p => p.kulcs == kulcs);
            foreach (var elemek in lista)
            {
                egyRekord.kulcs           = elemek.kulcs;
                egyRekord.idoszak_azonosito= elemek.idoszak_azonosito;
                egyRekord.konyvtip        = elemek.konyvtip;
                egyRekord.fiokkod         = elemek.fiokkod;
                egyRekord.programkod      = elemek.programkod;
                egyRekord.sorazonosito    = elemek.sorazonosito;
                egyRekord.s05             = elemek.s05;
                egyRekord.s20             = elemek.s20;
                egyRekord.s25             = elemek.s25;
                egyRekord.s27             = elemek.s27;
                egyRekord.s30             = elemek.s30;
                egyRekord.s35             = elemek.s35;
                egyRekord.s40             = elemek.s40;
                egyRekord.s45             = elemek.s45;
                egyRekord.s50             = elemek.s50;
                egyRekord.s55             = elemek.s55;
                egyRekord.afatipid        = elemek.afatipid;
                egyRekord.s60             = elemek.s60;
                egyRekord.s65             = elemek.s65;
                egyRekord.s70             = elemek.s70;
                egyRekord.partnerid       = elemek.partnerid;
                egyRekord.s85             = elemek.s85;
                egyRekord.s90             = elemek.s90;
                egyRekord.s95             = elemek.s95;
                egyRekord.devertek        = elemek.devertek;
                egyRekord.devrovnev       = elemek.devrovnev;
                egyRekord.kerekit         = elemek.kerekit;
                egyRekord.afadat          = elemek.afadat;
                egyRekord.arfolyam        = elemek.arfolyam;
                egyRekord.devarf          = elemek.devarf;
                egyRekord.bankid          = elemek.bankid;
                egyRekord.fdat            = elemek.fdat;
                egyRekord.pbiz            = elemek.pbiz;
                egyRekord.afabais         = elemek.afabais;
                egyRekord.hivjell         = elemek.hivjell;
                egyRekord.valos           = elemek.valos;
                egyRekord.kruserid        = elemek.kruserid;
                egyRekord.sorszam         = elemek.sorszam;
                egyRekord.kipontoz        = elemek.kipontoz;
                egyRekord.bizonylatid     = elemek.bizonylatid;
                egyRekord.vegleges        = elemek.vegleges;
                egyRekord.rogzdat         = elemek.rogzdat;
                egyRekord.afagyujt        = elemek.afagyujt;
                egyRekord.devafa          = elemek.devafa;
                egyRekord.devnetto        = elemek.devnetto;
                egyRekord.kereszt         = elemek.kereszt;
            }
            return egyRekord;
        }

        /// <summary>
        /// Inserts a new kontirsav row or updates an existing one, chosen by uj compared with
        /// MuvFajta.New and MuvFajta.Modi. Any other value adds nothing and changes nothing, yet
        /// SaveChanges still runs and true is returned. Exceptions are not caught.
        /// </summary>
        public bool KontirsavUjmodi(kontir_elsoEntities wkdcx, kontirsav a, short uj)
        {
            /*uj==0 new/insert uj==1 update */

            kontirsav consertr = new kontirsav();
            // The insert path normalises the input. Nullable numbers default to 0, for example a
            // null s55 is stored as 0. Empty strings in s30, s45, s50, s90, s95 and pbiz become
            // null. s35 and s40 are never null: a null becomes "", and " AB " becomes "AB".
            if (uj == (short)MuvFajta.New)
            {
                consertr.idoszak_azonosito = a.idoszak_azonosito;
                consertr.konyvtip          = a.konyvtip;
                consertr.fiokkod           = a.fiokkod;
                consertr.programkod        = a.programkod ?? 0;
                consertr.sorazonosito      = a.sorazonosito ?? 0;

                consertr.s05               = a.s05;
                consertr.s20               = a.s20;
                consertr.s25               = a.s25;
                consertr.s27               = a.s27;

                consertr.s30 = string.IsNullOrEmpty(a.s30)
                    ? null
                    : a.s30;
                consertr.s35 = (a.s35 ?? string.Empty).Trim();
                consertr.s40 = (a.s40 ?? string.Empty).Trim();
                consertr.s45 = string.IsNullOrEmpty(a.s45)
                    ? null
                    : a.s45;
                consertr.s50 = string.IsNullOrEmpty(a.s50)
                    ? null
                    : a.s50;
            
                consertr.s55               = a.s55               ?? 0;
                consertr.afatipid          = a.afatipid          ?? 0;
                consertr.s60               = a.s60               ?? 0;
                consertr.s65               = a.s65               ?? 0;
                consertr.s70               = a.s70               ?? 0;
                consertr.partnerid         = a.partnerid         ?? 0;
                consertr.s85               = a.s85;
            
                consertr.s90 = string.IsNullOrEmpty(a.s90)
                    ? null
                    : a.s90;
                consertr.s95 = string.IsNullOrEmpty(a.s95)
                    ? null
                    : a.s95;

                consertr.devertek          = a.devertek    ?? 0;
                consertr.devrovnev         = a.devrovnev   ?? "";
                consertr.kerekit           = a.kerekit     ?? 0;
                consertr.afadat            = a.afadat      ;
                consertr.arfolyam          = a.arfolyam    ?? 0;
                consertr.devarf            = a.devarf      ;
                consertr.bankid            = a.bankid      ?? 0;
                consertr.fdat              = a.fdat        ;

                consertr.pbiz = string.IsNullOrEmpty(a.pbiz)
                    ? null
                    : a.pbiz;

                consertr.afabais           = a.afabais      ;
                consertr.hivjell           = a.hivjell      ;
                consertr.valos             = a.valos        ;
                consertr.kruserid          = a.kruserid     ;
                consertr.sorszam           = a.sorszam      ;
                consertr.kipontoz          = a.kipontoz     ?? 0;
                consertr.bizonylatid       = a.bizonylatid  ;
                consertr.vegleges          = a.vegleges     ?? 0;
                // The recording time comes from the local clock at insert, not from a; the update
                // branch never touches rogzdat, so it keeps its first value.
                consertr.rogzdat           = DateTime.Now       ;
                consertr.afagyujt          = a.afagyujt     ;
                consertr.devafa            = a.devafa       ?? 0;
                consertr.devnetto          = a.devnetto     ?? 0;
                // kereszt is forced to 1 on insert and on update, whatever a holds.
                consertr.kereszt           = 1              ;

                // Add only marks the row for insert; it reaches the database at the SaveChanges
                // below.
                wkdcx.kontirsav.Add(consertr);
            }
            // The update looks up the stored row by a.kulcs. Only sorazonosito and partnerid
            // default to 0, and only s30, s35 and s40 get the string handling of the insert path.
            // All other fields are copied as they are, so an empty s45 stays empty and a null s55
            // stays null. If no row has that kulcs, nothing is updated.
            if (uj == (short)MuvFajta.Modi)
            {

                var lista = wkdcx.kontirsav.Where(p => p.kulcs == a.kulcs);
                foreach (var elemek in lista)
                {
                    elemek.idoszak_azonosito = a.idoszak_azonosito;
                    elemek.konyvtip          = a.konyvtip;
                    elemek.fiokkod           = a.fiokkod;
                    elemek.programkod        = a.programkod;
                    elemek.sorazonosito      = a.sorazonosito ?? 0;

                    elemek.s05               = a.s05;
                    elemek.s20               = a.s20;
                    elemek.s25               = a.s25;
                    elemek.s27               = a.s27;
                    elemek.s30 = string.IsNullOrEmpty(a.s30)
                        ? null
                        : a.s30;
                    elemek.s35 = (a.s35 ?? string.Empty).Trim();
                    elemek.s40 = (a.s40 ?? string.Empty).Trim();

                    elemek.s45               = a.s45         ;
                    elemek.s50               = a.s50         ;
                    elemek.s55               = a.s55         ;
                    elemek.afatipid          = a.afatipid    ;
                    elemek.s60               = a.s60         ;
                    elemek.s65               = a.s65         ;
                    elemek.s70               = a.s70         ;
                    elemek.partnerid         = a.partnerid   ?? 0;
                    elemek.s85               = a.s85         ;
                    elemek.s90               = a.s90         ;
                    elemek.s95               = a.s95         ;
                    elemek.devertek          = a.devertek    ;
                    elemek.devrovnev         = a.devrovnev   ;
                    elemek.kerekit           = a.kerekit     ;
                    elemek.afadat            = a.afadat      ;
                    elemek.arfolyam          = a.arfolyam    ;
                    elemek.devarf            = a.devarf      ;
                    elemek.bankid            = a.bankid      ;
                    elemek.fdat              = a.fdat        ;
                    elemek.pbiz              = a.pbiz        ;
                    elemek.afabais           = a.afabais     ;
                    elemek.hivjell           = a.hivjell     ;
                    elemek.valos             = a.valos       ;
                    elemek.sorszam           = a.sorszam     ;
                    elemek.kipontoz          = a.kipontoz    ;
                    // kruserid is not among the copied fields, so an update keeps the user that is
                    // already stored on the row.
                    elemek.bizonylatid       = a.bizonylatid ;
                    elemek.vegleges          = a.vegleges    ;
                    elemek.afagyujt          = a.afagyujt    ;
                    elemek.devafa            = a.devafa      ;
                    elemek.devnetto          = a.devnetto    ;
                    elemek.kereszt           = 1             ;
                }
            }

            // A single SaveChanges covers both branches and commits every change pending in wkdcx.
            wkdcx.SaveChanges();

            // consertr.kulcs is read only after SaveChanges, so a key filled in by the store
            // during the insert is copied back into the caller's object a.
            if (uj == (short)MuvFajta.New)
            {
                a.kulcs = consertr.kulcs;
            }

            return (true);
        }

        /// <summary>
        /// Returns all kontirsav rows of period iid in kulcs order, or an empty list if there are
        /// none.
        /// </summary>
        public List<kontirsav> GetAllKontirsav(int iid)
        {
            var lista = new List<kontirsav>();
            using (var context = new kontir_elsoEntities(ConnString))
            {
                // ToList runs the query while the context is still open; a deferred query would
                // fail once the using block disposes the context.
                lista = context.kontirsav
                    .Where(p => p.idoszak_azonosito == iid)
                    .OrderBy(r=>r.kulcs)
                    .ToList();
            }

            return lista;
        }

        /// <summary>
        /// Returns the kontirsavr rows with the given sorazonosito whose programkod is 503 or 504,
        /// in kulcs order. Rows of every user are included, unlike in Kontirsavrmodis40.
        /// </summary>
        public List<kontirsavr> GetAllKontirsavr503or504(int sorazonosito)
        {
            var lista = new List<kontirsavr>();
            using (var context = new kontir_elsoEntities(ConnString))
            {
                lista = context.kontirsavr.Where(p => p.sorazonosito == sorazonosito
                                                      && (p.programkod == 503 || p.programkod == 504))
                    .OrderBy(r=>r.kulcs)
                    .ToList();
            }
            return lista;
        }

        /// <summary>
        /// Returns true when at least one kontirsavr row has programkod 502, with no filter on
        /// user, period or document. Exceptions from opening the context or running the query reach
        /// the caller.
        /// </summary>
        public bool GetExistsKontirsavr502()
        {
            bool van = false;
            using (var context = new kontir_elsoEntities(ConnString))
            {
                // The result is known before the context is disposed, so only the bool leaves the
                // using block.
                van = context.kontirsavr.Where(p => p.programkod == 502)
                    .OrderBy(r => r.kulcs).Count() > 0;
            }
            return van;
        }

    }
}
