/*
 * Loads partner records through the Entity Framework context and turns each into a display row for
 * posting. pcsid selects whether only partners linked to that group type through pcsop are taken,
 * and szur == 1 keeps only rows whose megjelenik is 1. ord != 0 sorts by partnerid, otherwise by
 * nev1 then nev2. Each row gets a joined name, an address line and a tax/fax text, and is appended
 * to a caller-supplied list or a new one.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System;

namespace penztardotnet
{
    public partial class penztardataprovider 
    {
        
        public List<PartnerDisplay> GetAllPartnerDisplayKontirozashoz(short szur, short ord, int pcsid, List<PartnerDisplay> res = null)
        {
            using kontir_elsoEntities db = new kontir_elsoEntities(ConnString);
            List<PartnerDisplay> retval = null;
            // When res is given, the same list object is filled and returned.
            if (res == null) retval = new List<PartnerDisplay>(); else retval = res;
            List<partner> partnerek;
            string rendezes = string.Empty;
            // Zero means no group filter; any other value restricts partners to that group type.
            if (pcsid == 0)
            {
                if (szur == 1)
                {
                    if (ord != 0)
                    {
                        partnerek = db.partner.Where(x => x.megjelenik == 1).OrderBy(x => x.partnerid).ToList();
                    }
                    else
                    {
                        partnerek = db.partner.Where(x => x.megjelenik == 1).OrderBy(x => x.nev1).ThenBy(x => x.nev2).ToList();
                    }
                }
                else
                {
                    if (ord != 0)
                    {
                        partnerek = db.partner.OrderBy(x => x.partnerid).ToList();
                    }
                    else
                    {
                        partnerek = db.partner.OrderBy(x => x.nev1).ThenBy(x => x.nev2).ToList();
                    }
                }
            }
            else
            {
                if (szur == 1)
                {
                    if (ord != 0)
                    {
                        // The cross join with a partnerid equality acts as an inner join, so a
                        // partner with several pcsop rows of this pcstipid appears once per row.
                        partnerek = (from c in db.partner from p in db.pcsop select new { c, ppcsop = p }).Where(x => x.c.megjelenik == 1 && x.c.partnerid == x.ppcsop.partnerid && x.ppcsop.pcstipid == pcsid).OrderBy(x => x.c.partnerid).Select(x => x.c).ToList();
                    }
                    else
                    {
                        partnerek = (from c in db.partner from p in db.pcsop select new { c, ppcsop = p }).Where(x => x.c.megjelenik == 1 && x.c.partnerid == x.ppcsop.partnerid && x.ppcsop.pcstipid == pcsid).OrderBy(x => x.c.nev1).ThenBy(x => x.c.nev2).Select(x => x.c).ToList();
                    }

                }
                else
                {
                    if (ord != 0)
                    {
  
                        partnerek = (from c in db.partner from p in db.pcsop select new { c, ppcsop = p }).Where(x => x.c.partnerid == x.ppcsop.partnerid && x.ppcsop.pcstipid == pcsid).OrderBy(x => x.c.partnerid).Select(x => x.c).ToList();
                    }
                    else
                    {
                        partnerek = (from c in db.partner from p in db.pcsop select new { c, ppcsop = p }).Where(x => x.c.partnerid == x.ppcsop.partnerid && x.ppcsop.pcstipid == pcsid).OrderBy(x => x.c.nev1).ThenBy(x => x.c.nev2).Select(x => x.c).ToList();
                    }
                }
            }
            // Clears any earlier contents of a reused list, so the result holds only this query's
            // partners.
            retval.Clear();
            foreach (partner p in partnerek)
            {
                PartnerDisplay pt = new PartnerDisplay();
                // A null part concatenates as empty, so nev1 "Kiss" with a null nev2 gives "Kiss "
                // and the Trim makes it "Kiss".
                pt.nev = p.nev1 + " " + p.nev2;
                pt.nev = pt.nev.Trim();
                pt.partnerid = p.partnerid;
                // Each later part adds a leading space only when present. An empty country with
                // irsz "1011" gives " 1011", which the Trim below turns into "1011".
                pt.cim = string.IsNullOrEmpty(p.orszag) ? "" : p.orszag ;
                pt.cim += string.IsNullOrEmpty(p.irsz) ? "" : " " + p.irsz;
                pt.cim += string.IsNullOrEmpty(p.telepules) ? "" : " " + p.telepules;
                pt.cim += string.IsNullOrEmpty(p.utca) ? "" : " " + p.utca;
                pt.cim += string.IsNullOrEmpty(p.hazszam) ? "" : " " + p.hazszam;
                pt.cim += string.IsNullOrEmpty(p.epulet) ? "" : " " + p.epulet;
                pt.cim += string.IsNullOrEmpty(p.lepcsohaz) ? "" : " " + p.lepcsohaz;
                pt.cim += string.IsNullOrEmpty(p.emelet) ? "" : " " + p.emelet;
                pt.cim += string.IsNullOrEmpty(p.ajto) ? "" : " " + p.ajto;
                pt.cim = pt.cim.Trim();
                // When adoszam is empty, the next part starts with a space, which is removed by
                // the Trim below.
                pt.egyeb = string.IsNullOrEmpty(p.adoszam) ? "" : "Adószám: " + p.adoszam ;
                pt.egyeb += string.IsNullOrEmpty(p.euadoszam) ? "" : " EU száma:" + p.euadoszam;
                pt.egyeb += string.IsNullOrEmpty(p.fax) ? "" : " Fax: " + p.fax;
                pt.egyeb = pt.egyeb.Trim(); 
                // hasznalt is converted to short for the display row.
                pt.hasznalt = Convert.ToInt16(p.hasznalt);
                retval.Add(pt);
            }
            return retval;
        }
    }
}
