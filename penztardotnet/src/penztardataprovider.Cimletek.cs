/*
 * Reads and maintains denomination rows per currency and sets the pr flag on cash-register
 * headers, using Entity Framework contexts. The listing method and the first pr overload each open
 * their own context and dispose it, while CimletMuv works on the class-level wkdc context and the
 * second pr overload on one passed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;

namespace penztardotnet
{
    /// <summary>
    /// Pénztár adatkezelő osztály
    /// </summary>
    public partial class penztardataprovider
    {
        /// <summary>
        /// Returns today's valid denominations for the given currency, ordered by value; a null
        /// start or end date counts as open-ended, and darab starts at 0 for the caller to fill.
        /// </summary>
        public List<cimletdisplay> GetAllCimletDarab(string devrovnev)
        {
            using (kontir_elsoEntities wkdc = new kontir_elsoEntities(ConnString))
            {
                return (from x in wkdc.cimlet where x.devrovnev == devrovnev && (x.ervkezd == null || x.ervkezd <= DateTime.Today) && (x.ervveg == null || x.ervveg >= DateTime.Today) orderby x.certek select new cimletdisplay { certek = x.certek, cnev = x.cnev, darab = 0, devrovnev = x.devrovnev, ervkezd = x.ervkezd, ervveg = x.ervveg }).ToList();
            }
        }

        /// <summary>
        /// Rows are matched on devrovnev and certek; any exception yields false, and a newormodi
        /// matching none of the three kinds only saves already pending changes.
        /// </summary>
        public bool CimletMuv(cimlet adat, short newormodi)
        {
            try
            {
                // An empty name is stored as null.
                adat.cnev = string.IsNullOrEmpty(adat.cnev) ? null : adat.cnev;
                if (newormodi == (short)MuvFajta.New)
                {
                    wkdc.cimlet.Add(adat);
                }

                if (newormodi == (short)MuvFajta.Modi)
                {
                    foreach (var x in wkdc.cimlet.Where(x => x.devrovnev == adat.devrovnev && x.certek == adat.certek))
                    {
                        x.cnev = adat.cnev;
                        x.ervkezd = adat.ervkezd;
                        x.ervveg = adat.ervveg;
                    }
                }

                if (newormodi == (short)MuvFajta.Torol)
                {
                    foreach (var x in wkdc.cimlet.Where(x => x.devrovnev == adat.devrovnev && x.certek == adat.certek))
                    {
                        wkdc.cimlet.Remove(x);
                    }
                }

                wkdc.SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Saves at once in its own context; an id with no row changes nothing.
        /// </summary>
        public void Penztarfejnyomtatva(int id, short pr)
        {
            using (kontir_elsoEntities wkdc = new kontir_elsoEntities(ConnString))
            {
                foreach (var x in wkdc.penztarfej.Where(x => x.penztarfejid == id))
                {
                    x.pr = pr;
                }
                wkdc.SaveChanges();
            }
        }

        /// <summary>
        /// Does not call SaveChanges, so the caller must save wkdcx, letting this change commit
        /// together with its other edits.
        /// </summary>
        public void Penztarfejnyomtatva(kontir_elsoEntities wkdcx, int id, short pr)
        {
            foreach (var x in wkdcx.penztarfej.Where(x => x.penztarfejid == id))
            {
                x.pr = pr;
            }
        }
    }
}
