/*
 * Builds a flat list of partner rows for display from the partner table. The rows can be limited
 * to visible partners and to members of one partner group, and ordered by id or by name. The
 * method opens its own context from ConnString and picks one of eight queries from its three
 * arguments. It then maps each partner into a PartnerDisplay with a joined name, a space-separated
 * address and a labelled summary of tax, bank and contact fields. A caller may pass its own list,
 * which is cleared, refilled and returned.
 */
#pragma warning disable 1573 // Disable warning for documentation for parameters and return values
#pragma warning disable 0162 // Disable warning for Unreachable code
#pragma warning disable 0219 // Disable warning assigned but value not used

using System.Collections.Generic;
using System;
using System.Windows.Controls;
using System.Linq;


namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// A szur of 1 keeps only partners whose megjelenik is 1, and any other value keeps all of
        /// them. An ord of 0 sorts by nev1 then nev2, and any nonzero value sorts by partnerid. A
        /// pcsid of 0 skips the group filter.
        /// </summary>
        public List<PartnerDisplay> GetAllPartnerDisplay(short szur, short ord, int pcsid, List<PartnerDisplay> res = null)
        {
            List<partner> lKS;

            kontir_elsoEntities WkdCx = new kontir_elsoEntities(ConnString);

            List<PartnerDisplay> lPD = null;
            // When res is given, the caller's own list is reused, so whatever it held before is
            // lost at the Clear below.
            if (res == null) lPD = new List<PartnerDisplay>(); else lPD = res;

            if (pcsid == 0)
            {
                if (szur == 1)
                {
                    if (ord != 0)
                        lKS = WkdCx.partner.Where(p => p.megjelenik == 1).OrderBy(p => p.partnerid).ToList();
                    else
                        lKS = WkdCx.partner.Where(p => p.megjelenik == 1).OrderBy(p => p.nev1).ThenBy(p => p.nev2).ToList();
                }
                else
                {
                    if (ord != 0)
                        lKS = WkdCx.partner.OrderBy(p => p.partnerid).ToList();
                    else
                        lKS = WkdCx.partner.OrderBy(p => p.nev1).ThenBy(p => p.nev2).ToList();
                }
            }
            else
            {
                if (szur == 1)
                {
                    if (ord != 0)
                    {
                        // This cross join of partner and pcsop, filtered on equal partnerid, acts
                        // as an inner join. A partner with several pcsop rows of the same pcstipid
                        // is returned once per such row.
                        var t = from c in WkdCx.partner
                                from pcsop in WkdCx.pcsop
                                select new { c, pcsop } into jnd
                                where jnd.c.megjelenik == 1 && jnd.c.partnerid == jnd.pcsop.partnerid && jnd.pcsop.pcstipid == pcsid
                                orderby jnd.c.partnerid
                                select jnd.c;
                        lKS = t.ToList();
                    }
                    else
                    {
                        var t = from c in WkdCx.partner
                                from pcsop in WkdCx.pcsop
                                select new { c, pcsop } into jnd
                                where jnd.c.megjelenik == 1 && jnd.c.partnerid == jnd.pcsop.partnerid && jnd.pcsop.pcstipid == pcsid
                                orderby jnd.c.nev1, jnd.c.nev2
                                select jnd.c;
                        lKS = t.ToList();
                    }
                }
                else
                {
                    if (ord != 0)
                    {
                        var t = from c in WkdCx.partner
                                from pcsop in WkdCx.pcsop
                                select new { c, pcsop } into jnd
                                where jnd.c.partnerid == jnd.pcsop.partnerid && jnd.pcsop.pcstipid == pcsid
                                orderby jnd.c.partnerid
                                select jnd.c;
                        lKS = t.ToList();
                    }
                    else
                    {
                        var t = from c in WkdCx.partner
                                from pcsop in WkdCx.pcsop
                                select new { c, pcsop } into jnd
                                where jnd.c.partnerid == jnd.pcsop.partnerid && jnd.pcsop.pcstipid == pcsid
                                orderby jnd.c.nev1, jnd.c.nev2
                                select jnd.c;
                        lKS = t.ToList();
                    }

                }

            }





            // Clearing happens only after the query has run, so a query that throws leaves a
            // passed-in list untouched.
            lPD.Clear();

            foreach (partner l in lKS)
            {
                PartnerDisplay j = new PartnerDisplay();

                // Trim removes the separating space when one name part is missing. For example,
                // nev1 "Alfa" with a null nev2 gives "Alfa " and then "Alfa".
                j.nev = l.nev1 + " " + l.nev2;
                j.nev = j.nev.Trim();

                j.partnerid = l.partnerid;

                // Each address part is appended only when non-empty, with a leading space, while
                // orszag starts without one. The final Trim drops the leading space when orszag is
                // empty. For example, irsz "1111" and telepules "Budapest" give "1111 Budapest".
                j.cim = (string.IsNullOrEmpty(l.orszag)) ? "" : l.orszag;
                j.cim += (string.IsNullOrEmpty(l.irsz)) ? "" : " " + l.irsz;
                j.cim += (string.IsNullOrEmpty(l.telepules)) ? "" : " " + l.telepules;
                j.cim += (string.IsNullOrEmpty(l.utca)) ? "" : " " + l.utca;
                j.cim += (string.IsNullOrEmpty(l.hazszam)) ? "" : " " + l.hazszam;
                j.cim += (string.IsNullOrEmpty(l.epulet)) ? "" : " " + l.epulet;
                j.cim += (string.IsNullOrEmpty(l.lepcsohaz)) ? "" : " " + l.lepcsohaz;
                j.cim += (string.IsNullOrEmpty(l.emelet)) ? "" : " " + l.emelet;
                j.cim += (string.IsNullOrEmpty(l.ajto)) ? "" : " " + l.ajto;
                j.cim = j.cim.Trim();

                // The same scheme applies with labels. When adoszam is missing, the Trim below
                // removes the leading space of the next label.
                j.egyeb = (string.IsNullOrEmpty(l.adoszam)) ? "" : "Ado: " + l.adoszam;
                j.egyeb += (string.IsNullOrEmpty(l.euadoszam)) ? "" : " Eu ado: " + l.euadoszam;
                j.egyeb += (string.IsNullOrEmpty(l.bankszam)) ? "" : " Bankszam: " + l.bankszam;
                j.egyeb += (string.IsNullOrEmpty(l.ugyintezo)) ? "" : " Ugyintezo: " + l.ugyintezo;
                j.egyeb += (string.IsNullOrEmpty(l.telefon)) ? "" : " Telefon: " + l.telefon;
                j.egyeb += (string.IsNullOrEmpty(l.fax)) ? "" : " Fax: " + l.fax;
                j.egyeb = j.egyeb.Trim();


                j.hasznalt = Convert.ToInt16(l.hasznalt);

                lPD.Add(j);
            }


            return lPD;
        }

    }

}
