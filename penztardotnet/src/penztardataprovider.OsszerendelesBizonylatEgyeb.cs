/*
 * Data-access helpers over Entity Framework, each opening its own kontir_elsoEntities context and
 * disposing it before returning. Two methods work on kapcsf rows matched by partnerid, s35 and
 * s35_1, to delete them or test whether any exist. The other two read and write bizonylat_egyeb
 * rows keyed by bizonylatid. The kapcsf methods connect through prgvar.EFConnectionString, and the
 * bizonylat_egyeb methods connect through ConnString.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using dotnetcommon; 
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using penztardotnet;
 
namespace penztardotnet
{
   public partial class penztardataprovider
    {
        public bool OsszerendelesDel(kapcsf adat)
        {
            try
            {
                using (kontir_elsoEntities ent = new kontir_elsoEntities(prgvar.EFConnectionString))
                {
                    var query = from x in ent.kapcsf where x.partnerid==adat.partnerid && x.s35==adat.s35 && x.s35_1==adat.s35_1 select x;
                    // Each matching row is only marked for removal here. All of them are deleted
                    // together at SaveChanges, and finding no match still returns true.
                    foreach (kapcsf y in query)
                    {
                        ent.kapcsf.Remove(y);
                    }
                    ent.SaveChanges();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        public bool OsszerendelesVan(kapcsf adat)
        {
            try
            {
                using (kontir_elsoEntities ent = new kontir_elsoEntities(prgvar.EFConnectionString))
                {
                    var query = from x in ent.kapcsf where x.partnerid == adat.partnerid && x.s35 == adat.s35 && x.s35_1==adat.s35_1 select x;
                    // Any exception also yields false, so a failed query looks the same as having
                    // no link.
                    return query.Count() > 0;
                }
            }
            catch
            {
                return false;
            }
        }
        public bizonylat_egyeb Getbizonylat_egyeb(int id)
        {
            using (kontir_elsoEntities ent = new kontir_elsoEntities(ConnString))
            {
                // Returns null when no row has this bizonylatid.
                return ent.bizonylat_egyeb.FirstOrDefault(rgx => rgx.bizonylatid == id);
            }
        }
        public bool Setbizonylat_egyeb(bizonylat_egyeb adat, bool tools)
        {
            try
            {
                using (kontir_elsoEntities ent = new kontir_elsoEntities(ConnString))
                {

                    // With tools set, adat is inserted if its bizonylatid is new. Otherwise only
                    // eredeti_teljesites_datuma is copied onto the stored row.
                    if (tools)
                    {
                        bizonylat_egyeb b = ent.bizonylat_egyeb.FirstOrDefault(rgx => rgx.bizonylatid == adat.bizonylatid);
                        if (b==null)
                        {
                            ent.bizonylat_egyeb.Add(adat);

                        }
                        else
                        {
                            b.eredeti_teljesites_datuma = adat.eredeti_teljesites_datuma;
                        }
                    }
                    else
                    {
                        // Otherwise the date goes to the kontirsavr row whose kulcs equals
                        // bizonylatid. If there is no such row, nothing changes, yet true is
                        // returned.
                        kontirsavr b = ent.kontirsavr.FirstOrDefault(rgx => rgx.kulcs == adat.bizonylatid);
                        if (b!=null)
                        {
                            b.fdat = adat.eredeti_teljesites_datuma;
                        }
                    }
                    ent.SaveChanges();
                }
                return true;
            }
            catch(Exception e)
            {
                return false;
            }
        }

    }
}
