/*
 * Reads and writes cash-desk data through Entity Framework contexts: it clears the fdate field on
 * penztarfej rows, lists and checks hppenztar rows, loads and edits nyitohp opening balances, and
 * inserts or updates penztartetelr items together with their kontirsavr rows. The read methods,
 * the fdate resets and NyitoPenztarErtek each open a new kontir_elsoEntities from ConnString and
 * dispose it before returning. Hppenztarmuv, NyitoPenztarModi and Penztartetelrujmodi instead
 * write through the shared wkdc context, or one the caller passes in. The update methods returning
 * bool catch any exception and report it as false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#region NYOMTATÁS
 
namespace penztardotnet
{
    public partial class penztardataprovider
    {

        /// <summary>
        /// Clears fdate on the penztarfej row whose penztarfejid equals the argument, despite the
        /// parameter's name. It returns true even when no row matched, and false only if the query
        /// or save throws.
        /// </summary>
        public bool penztarfejfeladvisszatesz(int hppenztarid)
        {

            try
            {
                using (var context = new kontir_elsoEntities(ConnString))
                {

                    IQueryable<penztarfej> Query =
                        from a in context.penztarfej
                        where a.penztarfejid == hppenztarid
                        select a;

                    foreach (penztarfej item in Query)
                    {
                        // The tracked entity is modified in memory, and the single SaveChanges
                        // below writes every cleared row at once.
                        item.fdate = null;

                    }



                    context.SaveChanges();

                }
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Overload that clears fdate on every penztarfej row whose fdate equals the given value,
        /// so all rows sharing one fdate are reset together.
        /// </summary>
        public bool penztarfejfeladvisszatesz(DateTime? fdate)
        {
            try
            {
                using (var context = new kontir_elsoEntities(ConnString))
                {

                    IQueryable<penztarfej> Query =
                        from a in context.penztarfej
                        where a.fdate == fdate
                        select a;

                    foreach (penztarfej item in Query)
                    {
                        item.fdate = null;

                    }


                    context.SaveChanges();

                }
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// ToList runs the query before the using block disposes the context, so the caller gets
        /// loaded objects rather than a query bound to a closed context.
        /// </summary>
        public List<hppenztar> GetAllHppenztar()
        {
            using (var context = new kontir_elsoEntities(ConnString))
            {              
                return (from x in context.hppenztar
                        orderby x.hppenztarid
                        select x).ToList();
            }
        }



        /// <summary>
        /// Same as GetAllHppenztar, but keeps only rows with hasznalt_penztar equal to 1. The two
        /// query expressions compose into one query that runs at ToList.
        /// </summary>
        public List<hppenztar> GetAllHppenztarAktiv()
        {
            using (var context = new kontir_elsoEntities(ConnString))
            {
                var a = (from x in context.hppenztar
                         where x.hasznalt_penztar == 1
                         select x);

                return (from x in a
                        orderby x.hppenztarid
                        select x).ToList();
            }
        }

        /// <summary>
        /// Returns true when at least one penztarfej row references this hppenztarid.
        /// </summary>
        public bool Vanbizonylatapenztarban(int hppenztarid)
        {
            using (var context = new kontir_elsoEntities(ConnString))
            {
                var Query =
                        from x in context.penztarfej
                        where x.hppenztarid == hppenztarid
                        select x;


                return Query.Count() > 0;

            }
        }

        /// <summary>
        /// Returns true if a different hppenztar row already uses this betujel. Excluding the given
        /// id lets a record keep its own letter when it is edited without reporting a clash with
        /// itself.
        /// </summary>
        public bool Vanilyenbetujelpenztar(string betujel, int hppenztarid)
        {

            using (var context = new kontir_elsoEntities(ConnString))
            {
                var Query =
                             from x in context.hppenztar
                             where x.betujel == betujel
                             where x.hppenztarid != hppenztarid
                             select x;


                return Query.Count() > 0;

            }


        }


        /// <summary>
        /// Finds the row with adat's hppenztarid in the shared wkdc context and copies the editable
        /// fields onto it. If no row matches, nothing is saved but true is still returned.
        /// </summary>
        public bool Hppenztarmuv(hppenztar adat)
        {

            try
            {

                IQueryable<hppenztar> Query =
                    from a in wkdc.hppenztar
                    where a.hppenztarid == adat.hppenztarid
                    select a;

                foreach (hppenztar item in Query)
                {
                    item.betujel = adat.betujel;
                    item.devrovnev = adat.devrovnev;
                    item.hasznalt_penztar = adat.hasznalt_penztar;
                    // penztarnev and telephelycim pass through IsNull before storing; the other
                    // fields are copied as given.
                    item.penztarnev = IsNull(adat.penztarnev);
                    item.szamlaszam = adat.szamlaszam;
                    item.telephelycim = IsNull(adat.telephelycim);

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
        /// Fills the caller's adat object in place from the matching row, including its id. When no
        /// row matches, adat keeps whatever values it already had.
        /// </summary>
        public void EgyPenztarkiolvas(int hppenztarid, hppenztar adat)
        {
            using (var context = new kontir_elsoEntities(ConnString))
            {
                IQueryable<hppenztar> Query =
                    from a in context.hppenztar
                    where a.hppenztarid == hppenztarid
                    select a;

                foreach (hppenztar item in Query)
                {
                    adat.betujel = item.betujel;
                    adat.devrovnev = item.devrovnev;
                    adat.hasznalt_penztar = item.hasznalt_penztar;
                    adat.hppenztarid = item.hppenztarid;
                    adat.penztarnev = item.penztarnev;
                    adat.szamlaszam = item.szamlaszam;
                    adat.telephelycim = item.telephelycim;
                }


            }


        }

        /// <summary>
        /// Returns the opening balance for period iid and cash desk hpenztarid by summing
        /// nyito_ertek over the matching rows. For example, rows of 100 and 50 give 150.
        /// </summary>
        public double NyitoPenztarErtek(short iid, int hpenztarid)
        {

            double Rvissza = 0;
            bool vant = false;

            using (var context = new kontir_elsoEntities(ConnString))
            {
                IQueryable<nyitohp> Query =
                    from a in context.nyitohp
                    where a.idoszak_azonosito == iid && a.hppenztarid == hpenztarid
                    select a;

                foreach (nyitohp item in Query)
                {
                    vant = true;
                    Rvissza = Rvissza + Convert.ToDouble(item.nyito_ertek);
                }

                // If no row exists for the period and desk, a zero row is inserted, so a later
                // NyitoPenztarModi call has a row to update. The method then returns 0.
                if (!vant)
                {
                    context.nyitohp.Add(new nyitohp { idoszak_azonosito = iid, hppenztarid = hpenztarid, nyito_ertek = 0 });
                    context.SaveChanges();
                }

            }

            return Rvissza;



        }



        /// <summary>
        /// Sets nyito_ertek on every nyitohp row for the desk and period through wkdc, converting
        /// the double to decimal. With no matching row nothing changes, yet true is returned.
        /// </summary>
        public bool NyitoPenztarModi(short iid, int hpenztarid, double ertek)
        {

            try
            {

                IQueryable<nyitohp> Query =
                    from a in wkdc.nyitohp
                    where a.hppenztarid == hpenztarid && a.idoszak_azonosito == iid
                    select a;

                foreach (nyitohp item in Query)
                {
                    item.nyito_ertek = Convert.ToDecimal(ertek);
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
        /// Saves one cash item: hptetelid 0 inserts a new penztartetelr, and any other value
        /// updates the existing row and its ledger lines. A non-null _wkd is used as the context;
        /// otherwise the shared wkdc is used.
        /// </summary>
        public bool Penztartetelrujmodi(kontir_elsoEntities _wkd, penztarteteldisplay adat)
        {




            kontir_elsoEntities wkd;
            if (_wkd != null)
            {
                wkd = _wkd;
            }
            else
            {
                wkd = wkdc;
            }


            try
            {
                // In the insert branch, megnevezes and mgj are stored as given and no kontirsavr
                // rows are touched, unlike the update branch.
                if (adat.hptetelid == 0)
                {

                    penztartetelr item = new penztartetelr
                    {
                        arfolyam = adat.arfolyam,
                        bizonylatid = adat.bizonylatid,
                        brutto_osszesen = adat.brutto_osszesen,
                        brutto_osszesen_ft = adat.brutto_osszesen_ft,

                        ebszam = adat.ebszam,
                        edatum = adat.edatum,
                        hptetelid = adat.hptetelid,
                        megnevezes = adat.megnevezes,
                        mgj = adat.mgj,
                        partnerid = adat.partnerid,
                        penztarfejid = adat.penztarfejid,
                        sorszam = adat.sorszam

                    };

                    wkd.penztartetelr.Add(item);
                    wkd.SaveChanges();

                    // After SaveChanges, the key stored on the new entity is copied back into
                    // adat, so the caller's object carries the id of the row just created.
                    adat.hptetelid = item.hptetelid;
                }
                else
                {
                    IQueryable<penztartetelr> Query =
                        from a in wkd.penztartetelr
                        where a.hptetelid == adat.hptetelid
                        select a;

                    foreach (penztartetelr item in Query)
                    {
                        item.arfolyam = adat.arfolyam;
                        item.bizonylatid = adat.bizonylatid;
                        item.brutto_osszesen = adat.brutto_osszesen;
                        item.brutto_osszesen_ft = adat.brutto_osszesen_ft;
                        item.ebszam = adat.ebszam;
                        item.edatum = adat.edatum;
                        item.hptetelid = adat.hptetelid;
                        // Empty strings are stored as null, so an empty text and a missing text
                        // look the same in the database.
                        item.megnevezes = string.IsNullOrEmpty(adat.megnevezes)?null: adat.megnevezes;
                        item.mgj = string.IsNullOrEmpty(adat.mgj) ? null : adat.mgj;
                        item.partnerid = adat.partnerid;
                        item.penztarfejid = adat.penztarfejid;
                        item.sorszam = adat.sorszam;

                        // FŐKÖNYV RÉSZ-----------------------
                        IQueryable<kontirsavr> Query1 =
        from a in wkd.kontirsavr
        where a.bizonylatid == item.hptetelid && a.konyvtip == 1 && a.fiokkod == 11 && a.kruserid == prgvar.Aktuseradat.kruserid
        select a;
                        // Only kontirsavr rows tied to this item through bizonylatid, with
                        // konyvtip 1 and fiokkod 11, and belonging to the current user's kruserid
                        // are synced with the item's new values.
                        foreach (kontirsavr item1 in Query1)
                        {
                            item1.s35 = adat.ebszam;
                            // The ledger row is moved into the currently active period from
                            // prgvar, not the period it was first booked in.
                            item1.idoszak_azonosito = prgvar.Aktidoszak.idoszak_azonosito;
                            // The bevetel flag chooses between the two s20 codes, so switching an
                            // item between income and expense relabels its ledger rows.
                            item1.s20 = adat.bevetel ? "3PENZB-BEV" : "3PENZB-KIAD";
                            // With a partner, the row references it and s50 is cleared. Without
                            // one, partnerid becomes 0 and the free-text megnevezes goes into s50
                            // instead.
                            if (adat.partnerid != 0)
                            {
                                item1.partnerid = adat.partnerid;
                                item1.s50 = null;

                            }
                            else
                            {
                                item1.partnerid = 0;
                                item1.s50 = adat.megnevezes;
                            }

                            item1.sorszam = adat.sorszam;
                            item1.s05 = adat.edatum;
                            item1.arfolyam = adat.arfolyam;
                            // afadat follows edatum only when the ledger row has a non-empty s30;
                            // otherwise it is cleared.
                            if (!String.IsNullOrEmpty(item1.s30))
                            {
                                item1.afadat = adat.edatum;
                            }
                            else
                            {
                                item1.afadat = null;
                            }




                        }

                    }

                    // One SaveChanges commits the item and its ledger rows together, so they are
                    // written in the same save.
                    wkd.SaveChanges();
                }

                return true;
            }
            catch
            {
                return false;
            }

        }



    }

    #endregion
}
