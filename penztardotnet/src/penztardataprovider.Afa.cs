/*
 * Reads and maintains afa types (afatipusok) and their dated afa rows (afatip), and finds which
 * row is in force for a type at a moment. The list methods query the shared context wkdc and
 * return sorted lists. AfatipusokMuv and AfaMuv take a record and a MuvFajta code, add, update or
 * remove the matching rows, save once, and return the record's id, or -1 if anything threw. The
 * lookups use the context passed in and answer 0 or false on failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace penztardotnet
{
    public partial class penztardataprovider
    {



        /// <summary>
        /// Returns the categories whose kategoria_szulo equals owner, sorted by name; an owner with
        /// no children gives an empty list.
        /// </summary>
        public List<kategoria> KategoriakRead(int owner)
        {
            List<kategoria> kateg_lst;

            kateg_lst = wkdc.kategoria.Where(x => x.kategoria_szulo == owner)
                .OrderBy(y => y.kategorianev).ToList();
            return kateg_lst;
        }



        public List<afatipusok> GetAllAfatipus()
        {
            List<afatipusok> afatip_lst = new List<afatipusok>();

            afatip_lst = wkdc.afatipusok
                .OrderBy(y => y.afatipusid).ToList();
            return afatip_lst;
        }

        /// <summary>
        /// The code selects one branch; a code matching none of New, Modi or Torol still calls
        /// SaveChanges and returns adat.afatipusid without having changed anything.
        /// </summary>
        public int AfatipusokMuv(afatipusok adat,  Int16 newormodi)
        {
            try
            {

                if (newormodi == (short)MuvFajta.New) //Rögzítés
                {
                    // A new type always starts with hasznalt 0, whatever the caller set.
                    adat.hasznalt = 0;
                    wkdc.afatipusok.Add(adat);
                }

                if (newormodi == (short)MuvFajta.Modi) // Módosítás
                {
                    // Only the name is copied on modify; if no row has this id nothing changes,
                    // yet the id is still returned as if it had worked.
                    var query_order = wkdc.afatipusok
                        .Where(x => x.afatipusid == adat.afatipusid);
                    foreach (var item in query_order)
                    {
                        item.afatipus_nev = adat.afatipus_nev;
                    }
                }

                if (newormodi == (short)MuvFajta.Torol) // Törlése az afatipus    
                {
                    var query_order = wkdc.afatipusok
                        .Where(x => x.afatipusid == adat.afatipusid);
                    foreach (var item in query_order)
                    {
                        wkdc.afatipusok.Remove(item);
                    }
                }

                wkdc.SaveChanges();
                return adat.afatipusid;
            }
            catch
            {
                // Any exception from the query or the save ends here, so callers must test for -1
                // rather than catch.
                return -1;
            }
        }



        /// <summary>
        /// All rows of one type, newest ervkezd first, so the row currently in force for that type
        /// comes before the older ones.
        /// </summary>
        public List<afatip> GetAllAfatipusAfaja(int afatipusid)
        {
            List<afatip> afatip_lst = new List<afatip>();

            afatip_lst = wkdc.afatip.Where(x => x.afatipusid == afatipusid)
                .OrderByDescending(y => y.ervkezd).ToList();
            return afatip_lst;
        }




        /// <summary>
        /// Includes every row started by ma across all types, including rows later replaced by a
        /// newer start, ordered by highest afa.
        /// </summary>
        public List<afatip> GetAllAfatip(DateTime ma)
        {
            List<afatip> afatip_lst = new List<afatip>();

            afatip_lst = wkdc.afatip.Where(x => x.ervkezd <= ma)
                .OrderByDescending(y => y.afa).ToList();
            return afatip_lst;
        }


        /// <summary>
        /// Every row of every type, lowest afa first, with no date filter.
        /// </summary>
        public List<afatip> GetAllAfakulcs()
        {
            List<afatip> afatip_lst = new List<afatip>();

            afatip_lst = wkdc.afatip
                .OrderBy(y => y.afa).ToList();
            return afatip_lst;
        }


        public int AfaMuv(afatip adat, Int16 newormodi)
        {
            try
            {

                if (newormodi == (short)MuvFajta.New) //rögzítés
                {
                    wkdc.afatip.Add(adat);
                }

                // Modify copies afa, both names, afatipusid and ervkezd; hasznalt and modidate
                // keep their stored values.
                if (newormodi == (short)MuvFajta.Modi) // Módosítás
                {
                    var query_order = wkdc.afatip
                        .Where(x => x.afatipid == adat.afatipid);
                    foreach (var item in query_order)
                    {
                        item.afa = adat.afa;
                        item.afabiznev = adat.afabiznev;
                        item.afatetnev = adat.afatetnev;
                        item.afatipusid = adat.afatipusid;
                        item.ervkezd = adat.ervkezd;
                    }
                }

                if (newormodi == (short)MuvFajta.Torol)   // Törlés
                {
                    var query_order = wkdc.afatip
                        .Where(x => x.afatipid == adat.afatipid);
                    foreach (var item in query_order)
                    {
                        wkdc.afatip.Remove(item);
                    }
                }

                wkdc.SaveChanges();
                return adat.afatipid;
            }
            catch
            {
                return -1;
            }
        }



        /// <summary>
        /// Example: one type with rows starting on day 1 at 18 and on day 10 at 27; asking for day
        /// 5 keeps only the first row and returns 18, asking for day 12 returns 27.
        /// </summary>
        public double ervenyes_afakulcs(kontir_elsoEntities wkdcx, int afatipusid, DateTime mikor)
        {
            afatip adat;

            // Among rates of this type started on or before mikor, the latest start is in force.
            // With none started by then there is no rate, and 0 comes back.
            adat = wkdcx.afatip
               .Where(x => x.afatipusid == afatipusid
               && x.ervkezd <= mikor)
               .OrderByDescending(y => y.ervkezd).FirstOrDefault();
            return Convert.ToDouble(adat?.afa ?? 0);
        }

        public int ervenyes_afakulcs_afatipidje(kontir_elsoEntities wkdcx, int afatipusid, DateTime mikor)
        {
            afatip adat;

            try
            {
                // Among rows started by mikor this orders by afatipid, so it returns the started
                // row with the largest id rather than the one with the latest ervkezd.
                adat = wkdcx.afatip
                    .Where(x => x.afatipusid == afatipusid
                    && x.ervkezd <= Convert.ToDateTime(mikor))
                    .OrderByDescending(y => (int?)y.afatipid ?? 0).FirstOrDefault();
                // When nothing has started yet adat is null, this line throws, and the catch turns
                // it into 0.
                return Convert.ToInt32(adat.afatipid);
            }
            catch
            {
                return 0;
            }
        }




        /// <summary>
        /// Fills the caller's adat in place; it must not be null, or the first assignment throws
        /// and false comes back.
        /// </summary>
        public bool EgyAfatipadatkiolvas(kontir_elsoEntities _wkdcx, int afatipid, ref afatip adat)
        {
            kontir_elsoEntities wkdcx;

            wkdcx = _wkdcx ?? wkdc;

            try
            {
                // Setting the id to 0 first means a missing row still returns true, with afatipid
                // 0 as the sign that nothing was found.
                adat.afatipid = 0;
                var query_order = wkdcx.afatip
                    .Where(x => x.afatipid == afatipid);
                foreach (var item in query_order)
                {
                    adat.afa = item.afa;
                    adat.afabiznev = item.afabiznev;
                    adat.afatetnev = item.afatetnev;
                    adat.afatipid = item.afatipid;
                    adat.afatipusid = item.afatipusid;
                    adat.ervkezd = item.ervkezd;
                    adat.hasznalt = item.hasznalt;
                    adat.modidate = item.modidate;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Same copy as EgyAfatipadatkiolvas, but into the afatipdat member of the wrapper, with a
        /// null afatetnev turned into an empty string, and with no fallback to wkdc when the
        /// context is null.
        /// </summary>
        private bool EgyTAfatipadatkiolvas(kontir_elsoEntities wkdcx, int afatipid, ref afatipadat adat)
        {
            try
            {
                adat.afatipdat.afatipid = 0;
                var query_order = wkdcx.afatip
                    .Where(x => x.afatipid == afatipid);
                foreach (var item in query_order)
                {
                    adat.afatipdat.afa = item.afa;
                    adat.afatipdat.afabiznev = item.afabiznev;
                    adat.afatipdat.afatetnev = (item.afatetnev ?? System.String.Empty);
                    adat.afatipdat.afatipid = item.afatipid;
                    adat.afatipdat.afatipusid = item.afatipusid;
                    adat.afatipdat.ervkezd = item.ervkezd;
                    adat.afatipdat.hasznalt = item.hasznalt;
                    adat.afatipdat.modidate = item.modidate;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }




        /// <summary>
        /// Matches afa exactly, with no type or date filter; when several rows share the value,
        /// which one comes first is not fixed, and 0 means no match.
        /// </summary>
        public int afakulcs_afatipidje(kontir_elsoEntities wkdcx, decimal afa)
        {
            afatip adat;
            try
            {
                adat = wkdcx.afatip
                    .Where(x => x.afa == afa)
                    .FirstOrDefault();
                return Convert.ToInt32(adat == null ? 0 : adat.afatipid);
            }
            catch
            {
                return 0;
            }
        }

    }
}
