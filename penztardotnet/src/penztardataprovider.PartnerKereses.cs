/*
 * Reads partner records through the Entity Framework context and reads or writes an eszamlaid
 * value kept inside each partner's param XML. Most queries use the shared wkdc context, and the
 * methods that take a context argument fall back to wkdc when it is null. The popup name search
 * filters the whole partner table in memory, the exact-match and adoszam-prefix lookups run as
 * context queries, and the similarity filter scores a list the caller supplies. Errors are caught,
 * and the methods then return false, 0, or the list built so far.
 */
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Xml;
using penztardotnet;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        #region Egypartnercsoport
        /// <summary>
        /// Fills adat from the partner's primary group type, the pcsop row with prim == 1 joined to
        /// pcsoptip. The query reads wkdc, not wkdcx. If several rows match, the last one
        /// enumerated wins. Returns false only when an exception is thrown.
        /// </summary>
        bool EgyPartnercsoportkiolvas(kontir_elsoEntities wkdcx, int partnerid, ref pcsoptip adat)
        {
            try
            {
                // Reset first, so a partner with no primary group comes back with pcstipid 0 and
                // still returns true. The other fields of adat are left as the caller passed them.
                adat.pcstipid = 0;
                var q1 = (from p in wkdc.pcsop
                          from t in wkdc.pcsoptip
                          where p.pcstipid == t.pcstipid && p.partnerid == partnerid && p.prim == 1
                          select t);
                foreach (var i in q1)
                {
                    adat.engforg = i.engforg;
                    adat.engi = i.engi;
                    adat.engpartner = i.engpartner;
                    adat.engtermek = i.engtermek;
                    adat.pcsnev = i.pcsnev;
                    adat.pcstipid = i.pcstipid;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Partner
        /// <summary>
        /// Loads the partner into padat through Egypartnerkiolvas, then takes the eszamlaid element
        /// from its param XML. Returns that element's text, or an empty string when the element is
        /// missing.
        /// </summary>
        public string EgyPartnerESzamlaidkiolvas(int id, ref partner padat)
        {
            string xml = string.Empty;
            Egypartnerkiolvas(wkdc, id, ref padat);
            xml = padat.param;
            // A missing or empty param becomes an empty root document, so the lookup below finds
            // nothing and returns an empty string instead of failing to parse.
            if (String.IsNullOrEmpty(xml)) xml = "<root/>";
            XmlDocument doc = strproc.StrToXmlDocument(xml);
            // The descendant axis matches eszamlaid at any depth under a root element, not only as
            // a direct child.
            XmlNode node = doc.SelectSingleNode("//root//eszamlaid");
            if (node != null)
            {
                xml = node.InnerText;
            }
            else
            {
                xml = string.Empty;
            }
            return xml;
        }

        /// <summary>
        /// Does the same as the overload above but queries the partner table directly and does not
        /// return the record. An unknown id leaves xml empty, so the result is an empty string.
        /// </summary>
        public string EgyPartnerESzamlaidkiolvas(int id)
        {
            string xml = string.Empty;
            var q1 = (from s in wkdc.partner
                      where s.partnerid == id
                      select s);
            // If more than one row matches the id, the param of the last row enumerated is used.
            foreach (partner p in q1)
                xml = p.param;
            if (String.IsNullOrEmpty(xml)) xml = "<root/>";
            XmlDocument doc = strproc.StrToXmlDocument(xml);
            XmlNode node = doc.SelectSingleNode("//root//eszamlaid");
            if (node != null)
            {
                xml = node.InnerText;
            }
            else
            {
                xml = string.Empty;
            }
            return xml;
        }

        /// <summary>
        /// Sets the eszamlaid value in the partner's param XML and saves it. The element is updated
        /// in place if it exists and appended under the first root element otherwise. An unknown id
        /// changes no row but still returns true.
        /// </summary>
        public bool EgyPartnerESzamlaidir(int id, string eid)
        {
            bool ret = true;
            try
            {
                string xml = string.Empty;
                var q1 = (from s in wkdc.partner
                          where s.partnerid == id
                          select s);
                foreach (partner p in q1)
                    xml = p.param;
                if (String.IsNullOrEmpty(xml)) xml = "<root/>";
                XmlDocument doc = strproc.StrToXmlDocument(xml);
                XmlNode node = doc.SelectSingleNode("//root//eszamlaid");
                if (node != null)
                {
                    node.InnerText = eid;
                }
                else
                {
                    // If the stored XML has no root element, root is null here. AppendChild then
                    // throws, the exception is caught, and the method returns false without
                    // saving.
                    XmlNode root = doc.SelectSingleNode("//root");
                    XmlNode nd = doc.CreateElement("eszamlaid");
                    nd.InnerText = eid;
                    root.AppendChild(nd);
                }

                // The partner is queried again, and every row with this id gets the rewritten XML
                // before the single SaveChanges call.
                var q2 =
                    from s1 in wkdc.partner
                    where s1.partnerid == id
                    select s1;
                foreach (partner p1 in q2)
                {
                    p1.param = doc.InnerXml;
                }
                wkdc.SaveChanges();
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        #region Partner popup coplete
        /// <summary>
        ///  Visszaad egy partner listát
        /// </summary>
        public List<PartnerDisplay> PartnerPopupAdatok(string pnevlike, int take)
        {


            kontir_elsoEntities wks = new kontir_elsoEntities(ConnString);

            var ppp = new List<PartnerDisplay>();

            // A null filter is treated as empty. Split then yields one empty token, and every name
            // contains the empty string, so all partners pass the filter.
            if (pnevlike == null) pnevlike = string.Empty;
            string[] nn = pnevlike.Split(' ');
            object[] sqlpr = new object[nn.Length];



            try
            {
                // Each space-separated upper-cased word must appear in nev1 or nev2. Example:
                // "kiss bt" gives ["KISS","BT"], which matches nev1 "Kiss János" with nev2 "Bt". A
                // double space gives an empty token that matches everything.
                string[] finds = pnevlike.ToUpper().Split(' ');

                // The whole partner table is loaded before filtering, so the ToUpper and Contains
                // calls below are in-memory string operations, not SQL.
                var partnerlist = wkdc.partner.Select(q => q).ToList();
                partnerlist = partnerlist.Where(f =>
                               (finds.All(t => f.nev1.ToUpper().Contains(t)
                                               || (f.nev2 == null ? false : f.nev2.ToUpper().Contains(t)))
                               )
                               ).ToList();
                // Sorted before the take, so the first matches by name are kept.
                partnerlist = partnerlist.OrderBy(q => q.nev1).Take(take).ToList();
                // If nev1 is null, the filter throws before this loop runs, and the catch leaves
                // the returned list empty.
                foreach (var partneritem in partnerlist)
                {
                    var ppads = new PartnerDisplay();
                    // A null nev2 concatenates as empty, and Trim removes the trailing space, so
                    // "Kiss János" plus null displays as "Kiss János".
                    ppads.nev = (partneritem.nev1 + " " + partneritem.nev2).Trim();
                    ppads.partnerid = partneritem.partnerid;
                    ppp.Add(ppads);
                }
            }
            catch
            {
            }
            return ppp;
        }
        #endregion

        /// <summary>
        /// Finds a partner by case-insensitive nev1, plus either an equal nev2 or an empty one when
        /// adat.nev2 is null, and likewise for adoszam, compared case-sensitively. Returns the
        /// partnerid, or 0 when nothing matches or an error occurs.
        /// </summary>
        public int PartnerKeresXml(kontir_elsoEntities _wkdcx, partner adat)
        {
            var ppq = 0;

            kontir_elsoEntities wks;

            wks = _wkdcx == null ? wkdc : _wkdcx;

            try
            {
                var p = from s in wks.partner
                        where s.nev1.ToLower() == adat.nev1.ToLower() &&
                              (adat.nev2 != null ? s.nev2.ToLower() == adat.nev2.ToLower() : string.IsNullOrEmpty(s.nev2)) &&
                              (adat.adoszam != null ? s.adoszam == adat.adoszam : string.IsNullOrEmpty(s.adoszam))
                        select s;
                // With no ordering, when several rows match, the id returned is that of the last
                // row the query yields.
                foreach (var q in p)
                {
                    ppq = q.partnerid;
                }
                return ppq;
            }
            catch
            {
                return ppq;
            }

        }


        /// <summary>
        /// Returns detached copies of every partner whose adoszam starts with the first eight
        /// characters of the given value. A null argument returns an empty list without querying.
        /// </summary>
        public List<partner> PartnerekKeresAdoszam(kontir_elsoEntities _wkdcx, string adoszam)
        {
            kontir_elsoEntities wks;

            wks = _wkdcx == null ? wkdc : _wkdcx;

            List<partner> ppq = new List<partner>();
            if (adoszam == null) return ppq;
            try
            {
                // The prefix is at most eight characters. Example: "12345678-2-41" searches by
                // "12345678", while a shorter value such as "1234" is used whole.
                var has = adoszam.Substring(0, Math.Min(adoszam.Length, 8));
                var p = from s in wks.partner
                        where s.adoszam.StartsWith(has)
                        select s;
                foreach (var q in p)
                {
                    // Each result is a new partner object that is not attached to wks, so changes
                    // made to it are not persisted by SaveChanges on that context. Null text
                    // fields become empty strings, but param is copied as is.
                    var par = new partner();
                    par.partnerid = q.partnerid;
                    par.pidregi = q.pidregi;
                    par.nev1 = q.nev1 == null ? string.Empty : q.nev1;
                    par.nev2 = q.nev2 == null ? string.Empty : q.nev2;
                    par.orszag = q.orszag == null ? string.Empty : q.orszag;
                    par.irsz = q.irsz == null ? string.Empty : q.irsz;
                    par.telepules = q.telepules == null ? string.Empty : q.telepules;
                    par.utca = q.utca == null ? string.Empty : q.utca;
                    par.megjegyzes = q.megjegyzes == null ? string.Empty : q.megjegyzes;
                    par.vevofszam = q.vevofszam == null ? string.Empty : q.vevofszam;
                    par.szallitofszam = q.szallitofszam == null ? string.Empty : q.szallitofszam;
                    par.engtermek = q.engtermek;
                    par.engforg = q.engforg;
                    par.engpartcsoport = q.engpartcsoport;
                    par.megjelenik = q.megjelenik;
                    par.fizmodtip = q.fizmodtip;
                    par.csodjelzo = q.csodjelzo;
                    par.csjelzoindok = q.csjelzoindok == null ? string.Empty : q.csjelzoindok;
                    par.ugyintezo = q.ugyintezo == null ? string.Empty : q.ugyintezo;
                    par.telefon = q.telefon == null ? string.Empty : q.telefon;
                    par.fax = q.fax == null ? string.Empty : q.fax;
                    par.email = q.email == null ? string.Empty : q.email;
                    par.adoszam = q.adoszam == null ? string.Empty : q.adoszam;
                    par.euadoszam = q.euadoszam == null ? string.Empty : q.euadoszam;
                    par.bankszam = q.bankszam == null ? string.Empty : q.bankszam;
                    par.artipid = q.artipid;
                    par.atutalasnap = q.atutalasnap;
                    par.kruserid = q.kruserid;
                    par.hasznalt = q.hasznalt;
                    par.kulsoid = q.kulsoid;
                    par.kozterjell = q.kozterjell == null ? string.Empty : q.kozterjell;
                    par.hazszam = q.hazszam == null ? string.Empty : q.hazszam;
                    par.epulet = q.epulet == null ? string.Empty : q.epulet;
                    par.lepcsohaz = q.lepcsohaz == null ? string.Empty : q.lepcsohaz;
                    par.emelet = q.emelet == null ? string.Empty : q.emelet;
                    par.ajto = q.ajto == null ? string.Empty : q.ajto;
                    par.engi = q.engi;
                    par.jovengszam = q.jovengszam == null ? string.Empty : q.jovengszam;
                    par.mukengszam = q.mukengszam == null ? string.Empty : q.mukengszam;
                    par.idegenid = q.idegenid;
                    par.param = q.param;
                    ppq.Add(par);
                }
                // On an exception, the catch returns whatever copies were added before the
                // failure.
                return ppq;
            }
            catch
            {
                return ppq;
            }
        }


        /// <summary>
        /// Filters the caller's list pcst by name similarity to ujadat and returns copies of the
        /// partners scoring 80 or more. In each copy, csjelzoindok is replaced with the match
        /// percentage. The wks context is not queried.
        /// </summary>
        public List<partner> PartnerekKeresHasonlo(kontir_elsoEntities _wkdcx, partner ujadat, List<partner> pcst)
        {

            kontir_elsoEntities wks;

            wks = _wkdcx == null ? wkdc : _wkdcx;

            List<partner> ppq = new List<partner>();
            try
            {
                // A null pcst or ujadat throws here or in the loop, and the catch returns the
                // partial or empty list.
                foreach (var q in pcst)
                {

                    // nev1 and nev2 are joined without a separator on both sides, so the
                    // comparison sees each name as one run of text.
                    var ms = new WordsMatching.MatchsMaker(q.nev1 + q.nev2, ujadat.nev1 + ujadat.nev2);

                    // The score is scaled to a percentage. Example: a Score of 0.8234 gives 82.34,
                    // which passes the threshold.
                    var msscore = ms.Score * 100;



                    // An exact 100 is lowered just below it before the threshold test. The "#"
                    // format below still rounds 99.9999 up to "100" in the text.
                    if (msscore == 100) msscore = 99.9999f;
                    // The threshold is inclusive, so a scaled score of exactly 80 is kept.
                    if (msscore >= 80)
                    {
                        var par = new partner();
                        par.partnerid = q.partnerid;
                        par.pidregi = q.pidregi;
                        par.nev1 = q.nev1 == null ? string.Empty : q.nev1;
                        par.nev2 = q.nev2 == null ? string.Empty : q.nev2;
                        par.orszag = q.orszag == null ? string.Empty : q.orszag;
                        par.irsz = q.irsz == null ? string.Empty : q.irsz;
                        par.telepules = q.telepules == null ? string.Empty : q.telepules;
                        par.utca = q.utca == null ? string.Empty : q.utca;
                        par.megjegyzes = q.megjegyzes == null ? string.Empty : q.megjegyzes;
                        par.vevofszam = q.vevofszam == null ? string.Empty : q.vevofszam;
                        par.szallitofszam = q.szallitofszam == null ? string.Empty : q.szallitofszam;
                        par.engtermek = q.engtermek;
                        par.engforg = q.engforg;
                        par.engpartcsoport = q.engpartcsoport;
                        par.megjelenik = q.megjelenik;
                        par.fizmodtip = q.fizmodtip;
                        par.csodjelzo = q.csodjelzo;
                        par.csjelzoindok = q.csjelzoindok == null ? string.Empty : q.csjelzoindok;
                        par.ugyintezo = q.ugyintezo == null ? string.Empty : q.ugyintezo;
                        par.telefon = q.telefon == null ? string.Empty : q.telefon;
                        par.fax = q.fax == null ? string.Empty : q.fax;
                        par.email = q.email == null ? string.Empty : q.email;
                        par.adoszam = q.adoszam == null ? string.Empty : q.adoszam;
                        par.euadoszam = q.euadoszam == null ? string.Empty : q.euadoszam;
                        par.bankszam = q.bankszam == null ? string.Empty : q.bankszam;
                        par.artipid = q.artipid;
                        par.atutalasnap = q.atutalasnap;
                        par.kruserid = q.kruserid;
                        par.hasznalt = q.hasznalt;
                        par.kulsoid = q.kulsoid;
                        par.kozterjell = q.kozterjell == null ? string.Empty : q.kozterjell;
                        par.hazszam = q.hazszam == null ? string.Empty : q.hazszam;
                        par.epulet = q.epulet == null ? string.Empty : q.epulet;
                        par.lepcsohaz = q.lepcsohaz == null ? string.Empty : q.lepcsohaz;
                        par.emelet = q.emelet == null ? string.Empty : q.emelet;
                        par.ajto = q.ajto == null ? string.Empty : q.ajto;
                        par.engi = q.engi;
                        par.jovengszam = q.jovengszam == null ? string.Empty : q.jovengszam;
                        par.mukengszam = q.mukengszam == null ? string.Empty : q.mukengszam;
                        par.idegenid = q.idegenid;
                        par.param = q.param;
                        // This overwrites the csjelzoindok copied just above. The "#" format
                        // rounds to a whole number, so 82.34 becomes "Hasonló partner: 82%
                        // egyezés".
                        par.csjelzoindok = string.Format("Hasonló partner: {0:#}% egyezés", msscore);
                        ppq.Add(par);
                    }
                }
                return ppq;
            }
            catch
            {
                return ppq;
            }



        }
        #endregion
    }
}
