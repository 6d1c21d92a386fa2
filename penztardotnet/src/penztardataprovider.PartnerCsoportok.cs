/*
 * Reads and writes partner-related rows through the shared context `wkdc`: partner groups
 * (pcsoptip), a partner's contact row of tipus 0, external customer card ids (partnerkulsoid), and
 * single partner, site and card records. The write methods take an operation code that is compared
 * with MuvFajta New, Modi and Torol. They stage their changes on the context, call SaveChanges
 * once, and report failure through a sentinel value (-1 or an empty string) instead of throwing.
 * The reader methods fill a caller-supplied object passed by ref. They first reset its key fields,
 * so a missing row leaves a zero id, and then copy from every matching row, so the last match
 * wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Data.Entity.Core.Objects;
using System.Data.Entity;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        #region "alaptablafeltolt"

        /// <summary>
        /// Returns every partner group sorted by pcsnev; an empty table gives an empty list, not
        /// null.
        /// </summary>
        public List<pcsoptip> GetAllPartnercsoport()
        {
            List<pcsoptip> pcsoptips = new List<pcsoptip>();

            // ToList runs the query at once, replacing the empty list created above.
            pcsoptips = wkdc.pcsoptip.OrderBy(q => q.pcsnev).ToList();

            return pcsoptips;
        }

        /// <summary>
        /// The three branches are separate ifs, so a code that matches none of them only saves
        /// whatever is already pending and returns adat.pcstipid. For Torol the result is the err
        /// value set by the delete procedure. Otherwise it is adat.pcstipid, read after SaveChanges
        /// so that for New it reflects the key filled in by saving.
        /// </summary>
        public int PartnerCsoportMuv(pcsoptip adat, Int16 newormodi)
        {
            try
            {
                Int16 reval = 0;


                if (newormodi == (short)MuvFajta.New)//új bevitel
                {
                    wkdc.pcsoptip.Add(adat);
                }

                if (newormodi == (short)MuvFajta.Modi)//módosítás
                {
                    // Only these five fields are copied onto the stored row; pcstipid itself is
                    // never changed. If no stored row has this id, nothing is updated, yet the id
                    // is still returned as if it succeeded.
                    var vis_pes = wkdc.pcsoptip.Where(s => s.pcstipid == adat.pcstipid);
                    foreach (pcsoptip a in vis_pes)
                    {
                        a.engforg = adat.engforg;
                        a.engi = adat.engi;
                        a.engpartner = adat.engpartner;
                        a.engtermek = adat.engtermek;
                        a.pcsnev = adat.pcsnev;
                    }
                }

                if (newormodi == (short)MuvFajta.Torol)//törlés
                {
                    // The output parameter starts at 0, so if the procedure leaves it unset, the
                    // method returns 0.
                    ObjectParameter in_err = new ObjectParameter("err", 0);
                    in_err.Value = 0;

                    // The deletion happens inside this database function; the err value is read
                    // back only after the call returns.
                    var pcsoptip_torol_r = wkdc.pcsoptip_torol(adat.pcstipid, in_err);
                    reval = Convert.ToInt16(in_err.Value);
                }


                // SaveChanges runs for every operation, including Torol, after the procedure has
                // already acted.
                wkdc.SaveChanges();

                if (newormodi == (short)MuvFajta.Torol) return Convert.ToInt32(reval);
                return adat.pcstipid;
            }
            catch
            {
                // Any exception from the query, the procedure or SaveChanges ends up here and
                // becomes -1.
                return -1;
            }
        }

        /// <summary>
        /// Looks up the first contact row with tipus 0 for the partner. When none exists, a new
        /// empty pkontakt is returned; it is not added to the context, so callers never receive
        /// null.
        /// </summary>
        public pkontakt GetLevCim(int partnerid)
        {
            pkontakt pkontakt = null;

            pkontakt = wkdc.pkontakt.Where(q => q.partnerid == partnerid && q.tipus == 0).FirstOrDefault();

            if (pkontakt == null)
                pkontakt = new pkontakt();

            return pkontakt;
        }

        public bool SetLevCim(pkontakt levcim)
        {
            ObjectParameter in_err = new ObjectParameter("err", 0);
            in_err.Value = 0;

            Int16 reval = Convert.ToInt16(in_err.Value);
            return reval == 1;
        }

        /// <summary>
        /// Returns the stored, space-stripped kulsoid on success. An empty string means either that
        /// New found the id already in use or that an exception occurred, for example a null
        /// kulsoid.
        /// </summary>
        public string VevokartyaMuv(partnerkulsoid adat, Int16 newormodi)
        {
            try
            {

                // Empty optional strings are turned into null so that blank and missing values are
                // stored the same way.
                adat.email = String.IsNullOrEmpty(adat.email) ? null : adat.email;
                adat.faxszam = String.IsNullOrEmpty(adat.faxszam) ? null : adat.faxszam;
                adat.szemely = String.IsNullOrEmpty(adat.szemely) ? null : adat.szemely;
                adat.telfonszam = String.IsNullOrEmpty(adat.telfonszam) ? null : adat.telfonszam;
                // All spaces are removed before any comparison, so " AB 12 " is checked, stored
                // and returned as "AB12".
                adat.kulsoid = adat.kulsoid.Replace(" ", string.Empty);

                if (newormodi == (short)MuvFajta.New)
                {
                    //új bevitel
                    //megvizsgáljuk, hogy a külső vevőkártya azonosítója egyedi-e
                    var vis_ell = wkdc.partnerkulsoid.Where(s => s.kulsoid == adat.kulsoid).ToList();

                    // Uniqueness is checked across all partners. If the id exists anywhere,
                    // nothing is added and kulsoid is cleared, so the caller gets an empty string,
                    // while SaveChanges below still runs.
                    if (vis_ell.Count() == 0)
                        wkdc.partnerkulsoid.Add(adat);
                    else
                        adat.kulsoid = string.Empty;
                }

                // Rows are matched on the partnerid and kulsoid pair. Only the four contact fields
                // change; the card id is never updated here.
                if (newormodi == (short)MuvFajta.Modi)
                {
                    //módosít
                    var vis_pes = wkdc.partnerkulsoid.Where(s => s.partnerid == adat.partnerid && s.kulsoid == adat.kulsoid);
                    foreach (partnerkulsoid a in vis_pes)
                    {
                        a.email = adat.email;
                        a.faxszam = adat.faxszam;
                        a.szemely = adat.szemely;
                        a.telfonszam = adat.telfonszam;
                    }
                }


                // Removes every row matching the partnerid and kulsoid pair; no match removes
                // nothing and still returns the id.
                if (newormodi == (short)MuvFajta.Torol)
                {
                    var vis_pes = wkdc.partnerkulsoid.Where(s => s.partnerid == adat.partnerid && s.kulsoid == adat.kulsoid);
                    foreach (partnerkulsoid a in vis_pes)
                    {
                        wkdc.partnerkulsoid.Remove(a);
                    }
                }


                wkdc.SaveChanges();


                return adat.kulsoid;
            }
            catch
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Uses the given context, or falls back to `wkdc` when it is null. The method returns true
        /// even when no partner matches, so callers must test adat.partnerid == 0 to detect a
        /// missing row. A null adat throws inside the try block and yields false.
        /// </summary>
        public bool Egypartnerkiolvas(kontir_elsoEntities _wkdcx, int partnerid, ref partner adat)
        {
            var wkdcx = (_wkdcx == null ? wkdc : _wkdcx);
            try
            {
                adat.partnerid = 0;
                // The query is deferred and runs only when the foreach below enumerates it.
                var vis_pes = wkdcx.partner.Where(s => s.partnerid == partnerid);
                adat.partnerid = 0;
                adat.pidregi = 0;
                adat.nev1 = String.Empty;
                adat.nev2 = String.Empty;
                adat.orszag = String.Empty;
                adat.irsz = String.Empty;
                adat.telepules = String.Empty;
                adat.utca = String.Empty;
                adat.megjegyzes = String.Empty;
                adat.vevofszam = String.Empty;
                adat.szallitofszam = String.Empty;
                adat.engtermek = 0;
                adat.engforg = 0;
                adat.engpartcsoport = 0;
                adat.megjelenik = 0;
                adat.fizmodtip = 0;
                adat.csodjelzo = 0;
                adat.csjelzoindok = String.Empty;
                adat.ugyintezo = String.Empty;
                adat.telefon = String.Empty;
                adat.fax = String.Empty;
                adat.email = String.Empty;
                adat.adoszam = String.Empty;
                adat.euadoszam = String.Empty;
                adat.bankszam = String.Empty;
                adat.artipid = 0;
                adat.atutalasnap = 0;
                adat.kruserid = 0;
                adat.hasznalt = 0;
                adat.kulsoid = String.Empty;
                adat.kozterjell = String.Empty;
                adat.hazszam = String.Empty;
                adat.epulet = String.Empty;
                adat.lepcsohaz = String.Empty;
                adat.emelet = String.Empty;
                adat.ajto = string.Empty;
                adat.engi = 0;
                adat.jovengszam = String.Empty;
                adat.mukengszam = String.Empty;
                adat.idegenid = String.Empty;
                // This default param string stays on adat only when no partner row is found.
                adat.param = @"|nev1#|nev2#|irsz#|telepules#|utca#|adoszam#|euadoszam#|bankszam#|kulsoid#|";

                foreach (partner a in vis_pes)
                {
                    adat.partnerid = a.partnerid;
                    adat.pidregi = a.pidregi;
                    // Text fields are normalised from null to empty; kulsoid, idegenid and param
                    // are copied as they are and may be null.
                    adat.nev1 = (a.nev1 == null) ? String.Empty : a.nev1;
                    adat.nev2 = (a.nev2 == null) ? String.Empty : a.nev2;
                    adat.orszag = (a.orszag == null) ? String.Empty : a.orszag;
                    adat.irsz = (a.irsz == null) ? String.Empty : a.irsz;
                    adat.telepules = (a.telepules == null) ? String.Empty : a.telepules;
                    adat.utca = (a.utca == null) ? String.Empty : a.utca;
                    adat.megjegyzes = (a.megjegyzes == null) ? String.Empty : a.megjegyzes;
                    adat.vevofszam = (a.vevofszam == null) ? String.Empty : a.vevofszam;
                    adat.szallitofszam = (a.szallitofszam == null) ? String.Empty : a.szallitofszam;
                    adat.engtermek = a.engtermek;
                    adat.engforg = a.engforg;
                    adat.engpartcsoport = a.engpartcsoport;
                    adat.megjelenik = a.megjelenik;
                    adat.fizmodtip = a.fizmodtip;
                    adat.csodjelzo = a.csodjelzo;
                    adat.csjelzoindok = (a.csjelzoindok == null) ? String.Empty : a.csjelzoindok;
                    adat.ugyintezo = (a.ugyintezo == null) ? String.Empty : a.ugyintezo;
                    adat.telefon = (a.telefon == null) ? String.Empty : a.telefon;
                    adat.fax = (a.fax == null) ? String.Empty : a.fax;
                    adat.email = (a.email == null) ? String.Empty : a.email;
                    adat.adoszam = (a.adoszam == null) ? String.Empty : a.adoszam;
                    adat.euadoszam = (a.euadoszam == null) ? String.Empty : a.euadoszam;
                    adat.bankszam = (a.bankszam == null) ? String.Empty : a.bankszam;
                    adat.artipid = a.artipid;
                    adat.atutalasnap = a.atutalasnap;
                    adat.kruserid = a.kruserid;
                    adat.hasznalt = a.hasznalt;
                    adat.kulsoid = a.kulsoid;
                    adat.kozterjell = (a.kozterjell == null) ? String.Empty : a.kozterjell;
                    adat.hazszam = (a.hazszam == null) ? String.Empty : a.hazszam;
                    adat.epulet = (a.epulet == null) ? String.Empty : a.epulet;
                    adat.lepcsohaz = (a.lepcsohaz == null) ? String.Empty : a.lepcsohaz;
                    adat.emelet = (a.emelet == null) ? String.Empty : a.emelet;
                    adat.ajto = (a.ajto == null) ? string.Empty : a.ajto;
                    adat.engi = a.engi;
                    adat.jovengszam = (a.jovengszam == null) ? String.Empty : a.jovengszam;
                    adat.mukengszam = (a.mukengszam == null) ? String.Empty : a.mukengszam;
                    adat.idegenid = a.idegenid;
                    adat.param = a.param;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the partner reader, the context has no fallback, and only partnerid and
        /// telephelyid are reset. When no site matches, the other fields keep whatever adat held
        /// before, and copied fields are not null-normalised.
        /// </summary>
        private bool EgyTelephelykiolvas(kontir_elsoEntities wkdcx, int telephelyid, ref telephely adat)
        {

            try
            {
                adat.partnerid = 0;
                adat.telephelyid = 0;
                var vis_pes = wkdcx.telephely.Where(s => s.telephelyid == telephelyid);
                foreach (telephely a in vis_pes)
                {
                    adat.partnerid = a.partnerid;
                    adat.telephelyid = a.telephelyid;
                    adat.orszag = a.orszag;
                    adat.irsz = a.irsz;
                    adat.telepules = a.telepules;
                    adat.utca = a.utca;
                    adat.ugyintezo = a.ugyintezo;
                    adat.telefon = a.telefon;
                    adat.fax = a.fax;
                    adat.email = a.email;
                    adat.kozterjell = a.kozterjell;
                    adat.hazszam = a.hazszam;
                    adat.epulet = a.epulet;
                    adat.lepcsohaz = a.lepcsohaz;
                    adat.emelet = a.emelet;
                    adat.ajto = a.ajto;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Looks up a card by the partnerid and kulsoid pair. A missing card leaves kulsoid empty
        /// and partnerid 0 while still returning true, and unmatched fields keep their earlier
        /// values.
        /// </summary>
        private bool EgyVevokartyaadatkiolvas(kontir_elsoEntities wkdcx, int partnerid, string kulsoid, ref partnerkulsoid adat)
        {

            try
            {
                adat.kulsoid = String.Empty;
                adat.partnerid = 0;
                var vis_pes = wkdcx.partnerkulsoid.Where(s => s.partnerid == partnerid && s.kulsoid == kulsoid);
                foreach (partnerkulsoid a in vis_pes)
                {
                    adat.partnerid = a.partnerid;
                    adat.faxszam = a.faxszam;
                    adat.kulsoid = a.kulsoid;
                    adat.szemely = a.szemely;
                    adat.telfonszam = a.telfonszam;
                    adat.email = a.email;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Matches on kulsoid alone, across all partners, to find which partner owns a card. If
        /// several rows shared the id, the last one enumerated would win, although VevokartyaMuv
        /// refuses duplicates on New.
        /// </summary>
        private bool EgyVevokartyaadatkiolvas(kontir_elsoEntities wkdcx, string kulsoid, ref partnerkulsoid adat)
        {
            try
            {
                adat.kulsoid = String.Empty;
                adat.partnerid = 0;
                var vis_pes = wkdcx.partnerkulsoid.Where(s => s.kulsoid == kulsoid);
                foreach (partnerkulsoid a in vis_pes)
                {
                    adat.partnerid = a.partnerid;
                    adat.faxszam = a.faxszam;
                    adat.kulsoid = a.kulsoid;
                    adat.szemely = a.szemely;
                    adat.telfonszam = a.telfonszam;
                    adat.email = a.email;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
