/*
 * Records cash documents in the database: a header row, one row per item and, when the header's
 * felad is 1, a bizonylat record, kontir lines and felbontas rows for each item.
 * Penztaradatoktarol does all of this inside one serializable transaction and commits only if
 * every step reports success. KontirsaveUjmodipenztar adds or modifies a single kontir line for an
 * item that is already saved, creating its bizonylat first when it has none. Both methods call
 * helpers that take the open context so they share the same transaction, and Fiokurit clears the
 * working rows tied to the current user.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// Returns true only when every step succeeded. pbizszam, penztarfejid, bszamstr and each
        /// item's hptetelid are written back into adat before the commit, so after a false return
        /// they may name rows that were rolled back.
        /// </summary>
        public bool Penztaradatoktarol(penztarfejdisplay adat)
        {
            using kontir_elsoEntities wkd = new kontir_elsoEntities(prgvar.EFConnectionString);
            System.Data.Entity.DbContextTransaction tran = null;
            bool result = true;
            try
            {
                // A dbnaptari value of 0, which is the default when the parameter is absent, dates
                // each bizonylat by the item's edatum; any other value uses the header's bdatum.
                int dbnaptari = Convert.ToInt32(strproc.FindIntegerParam(prgvar.Aktidoszak.hpparam, "dbnaptari", 0));
                wkd.Database.Connection.Open();
                // Serializable, so the rows read for the number below stay locked until the commit
                // and a second save at the same time cannot take the same number; of two such
                // saves one may fail instead, and is rolled back.
                tran = wkd.Database.BeginTransaction(System.Data.IsolationLevel.Serializable);
                var item = new penztarfej();
                // Takes the highest number for the same period, register and direction.
                // DefaultIfEmpty(0) makes an empty set give 0, so the first document gets 1, and
                // existing numbers 1 to 7 give 8.
                int pbiz = Convert.ToInt32((from d in wkd.penztarfej
                                            where d.idoszak_azonosito == adat.idoszak_azonosito
                                                  && d.hppenztarid == adat.hppenztarid
                                                  && d.kiorbe == adat.kiorbe
                                            select d.pbizszam).DefaultIfEmpty(0).Max());
                item.pbizszam = pbiz + 1;
                adat.pbizszam = item.pbizszam;
                item.bdatum = adat.bdatum;
                item.bido = DateTime.Now;
                item.biztipid = adat.biztipid;
                item.biztipus = adat.biztipus;
                item.bszam = adat.bszam;
                // Built as "B" when kiorbe is 0 and "K" otherwise, then the register letter, the
                // sequence number, "/" and the year of bdatum. Number 8 with letter A going in
                // becomes "BA8/" followed by the year.
                item.bszamstr = (adat.kiorbe == 0 ? "B" : "K") + prgvar.defpenztar.betujel + adat.pbizszam.ToString() + "/" + adat.bdatum.Year.ToString();
                item.devrovnev = adat.devrovnev;
                item.ev = adat.ev;
                item.fdate = adat.fdate;
                item.felad = adat.felad;
                item.hppenztarid = prgvar.defpenztar.hppenztarid;
                item.idoszak_azonosito = adat.idoszak_azonosito;
                item.kiorbe = adat.kiorbe;
                item.kruserid = prgvar.Aktuseradat.kruserid;
                // Empty text is stored as null rather than as an empty string, and the other text
                // fields below follow the same rule.
                item.mgj = (String.IsNullOrEmpty(adat.mgj) ? null : adat.mgj);
                item.osszeg = adat.osszeg;
                item.osszegdeviza = adat.osszegdeviza;
                item.partnerid = adat.partnerid;
                item.pr = 0;
                item.storno = 0;
                wkd.penztarfej.Add(item);
                // Saved at once so the database-generated penztarfejid exists before the items
                // reference it.
                wkd.SaveChanges();
                adat.penztarfejid = item.penztarfejid;
                adat.bszamstr = item.bszamstr;
                foreach (penztarteteldisplay ptetel in adat.tetelek)
                {
                    bizonylat bizonylat = new bizonylat();
                    bizonylat.bizonylatid = 0;
                    // Only when felad is 1 is a bizonylat created. Otherwise the item is saved
                    // with bizonylatid 0 and gets no kontir lines.
                    if (adat.felad == 1)
                    {
                        bizonylat.partnerid = ptetel.partnerid;
                        // Net amounts are always 0. For HUF only the forint gross is kept; for any
                        // other currency the currency gross is stored alongside it.
                        if (adat.devrovnev == "HUF")
                        {
                            bizonylat.bizonylat_brutto = ptetel.brutto_osszesen_ft;
                            bizonylat.bizonylat_netto = 0m;
                            bizonylat.deviza_brutto = 0m;
                            bizonylat.deviza_netto = 0m;
                            bizonylat.devrovnev = "HUF";
                        }
                        else
                        {
                            bizonylat.bizonylat_brutto = ptetel.brutto_osszesen_ft;
                            bizonylat.bizonylat_netto = 0m;
                            bizonylat.deviza_brutto = ptetel.brutto_osszesen;
                            bizonylat.deviza_netto = 0m;
                            bizonylat.devrovnev = adat.devrovnev;
                        }
                        bizonylat.bizonylat_datuma = (dbnaptari == 0 ? ptetel.edatum : adat.bdatum);
                        bizonylat.bizonylat_szama = ptetel.ebszam;
                        bizonylat.esedekesseg_kelte = ptetel.edatum;
                        bizonylat.kruserid = prgvar.Aktuseradat.kruserid;
                        bizonylat.partnerid = ptetel.partnerid;
                        bizonylat.sorszam = (String.IsNullOrEmpty(ptetel.sorszam) ? null : ptetel.sorszam);
                        bizonylat.teljesites_datuma = ptetel.edatum;
                        // The &= keeps a false once any step has failed, but the loop still runs
                        // to the end. The outcome is only decided at the commit.
                        result &= BizonylatUjModi(wkd, bizonylat, (short)MuvFajta.New);
                        // An id still at 0 means no row was created, which counts as a failure
                        // even if the call returned true.
                        if (bizonylat.bizonylatid == 0)
                            result = false;
                    }
                    penztartetel itemtetel = new penztartetel();
                    itemtetel.arfolyam = ptetel.arfolyam;
                    itemtetel.bizonylatid = bizonylat.bizonylatid;
                    itemtetel.brutto_osszesen = ptetel.brutto_osszesen;
                    itemtetel.brutto_osszesen_ft = ptetel.brutto_osszesen_ft;
                    itemtetel.ebszam = ptetel.ebszam;
                    itemtetel.edatum = ptetel.edatum;
                    itemtetel.megnevezes = (String.IsNullOrEmpty(ptetel.megnevezes) ? null : ptetel.megnevezes);
                    itemtetel.mgj = (String.IsNullOrEmpty(ptetel.mgj) ? null : ptetel.mgj);
                    itemtetel.partnerid = ptetel.partnerid;
                    itemtetel.penztarfejid = item.penztarfejid;
                    itemtetel.sorszam = (String.IsNullOrEmpty(ptetel.sorszam) ? null : ptetel.sorszam);
                    wkd.penztartetel.Add(itemtetel);
                    // Saved per item so hptetelid is generated and can be copied back to the
                    // caller.
                    wkd.SaveChanges();
                    ptetel.hptetelid = itemtetel.hptetelid;
                    if (adat.felad == 1)
                    {
                        // Tracks the latest fdat among this item's kontir lines. MinValue means no
                        // line had a date.
                        DateTime egDatum = DateTime.MinValue;
                        foreach (kontirsavdisplay itemkontir in ptetel.kontirozasok)
                        {
                            itemkontir.bizonylatid = bizonylat.bizonylatid;
                            // Each kontir line is forced to fiokkod 1 and valos 1, tied to this
                            // item's bizonylat and tagged with the document string.
                            itemkontir.fiokkod = 1;
                            itemkontir.pbiz = adat.bszamstr;
                            itemkontir.valos = 1;
                            if (itemkontir.fdat != null && itemkontir.fdat > egDatum)
                                egDatum = itemkontir.fdat ?? DateTime.MinValue;
                            result &= KontirsavUjmodi(wkd, itemkontir, (short)MuvFajta.New);
                            result &= Hasznalttatesz(wkd, itemkontir);
                            foreach (felbontasdisplay itemfelbontas in itemkontir.felbontasok)
                            {
                                // Copied only after KontirsavUjmodi has processed the parent line,
                                // so each felbontas row takes the kulcs the parent line holds at
                                // that point.
                                itemfelbontas.kulcs = itemkontir.kulcs;
                                result &= felbontasUjModi(wkd, itemfelbontas, (short)MuvFajta.New, true);
                            }
                        }
                        // The extra bizonylat record is written only when at least one kontir line
                        // carried an fdat, and it holds the latest one.
                        if (egDatum != DateTime.MinValue)
                        {
                            bizonylat_egyeb be = new bizonylat_egyeb();
                            be.bizonylatid = bizonylat.bizonylatid;
                            be.eredeti_teljesites_datuma = egDatum;
                            result &= Setbizonylat_egyeb(be, true);
                        }
                    }
                }
                // These run after all items are written and before the final SaveChanges, so their
                // changes join the same transaction.
                result &= Hasznalttatesz(wkd, adat);
                result &= Fiokurit(wkd);
                wkd.SaveChanges();
                if (result)
                    tran.Commit();
                else
                    tran.Rollback();
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed serializable save, rolls back and returns
                // false. The exception is not rethrown.
                if (tran != null)
                    tran.Rollback();
                return false;
            }
            finally
            {
                // The connection was opened explicitly above, so it is closed explicitly here even
                // after a failure.
                if (wkd.Database.Connection.State == System.Data.ConnectionState.Open)
                    wkd.Database.Connection.Close();
            }
        }

        /// <summary>
        /// Uses its own transaction at the default isolation level. Fej is read by the item's
        /// penztarfejid, and its bdatum is used only when dbnaptari is not 0.
        /// </summary>
        public bool KontirsaveUjmodipenztar(kontirsavdisplay adat, penztarteteldisplay item)
        {
            using kontir_elsoEntities wkd = new kontir_elsoEntities(prgvar.EFConnectionString);
            System.Data.Entity.DbContextTransaction tran = null;
            bool result = true;
            try
            {
                wkd.Database.Connection.Open();
                tran = wkd.Database.BeginTransaction();
                penztarfej Fej = (from d in wkd.penztarfej
                                  where d.penztarfejid == item.penztarfejid
                                  select d).FirstOrDefault();                
                // A bizonylatid that no longer matches a row is reset to 0, so a new bizonylat is
                // created below.
                if (adat.bizonylatid != 0)
                {
                    bizonylat bitem = wkd.bizonylat.Where(x=> x.bizonylatid == adat.bizonylatid).FirstOrDefault();
                    if (bitem == null)
                        adat.bizonylatid = 0;
                }

                int dbnaptari = Convert.ToInt32(strproc.FindIntegerParam(prgvar.Aktidoszak.hpparam, "dbnaptari", 0));
                if (adat.bizonylatid == 0)
                {
                    bizonylat bizonylat = new bizonylat();
                    bizonylat.bizonylatid = 0;

                    bizonylat.partnerid = item.partnerid;
                    if (adat.devrovnev == "HUF")
                    {
                        bizonylat.bizonylat_brutto = item.brutto_osszesen_ft;
                        bizonylat.bizonylat_netto = 0m;
                        bizonylat.deviza_brutto = 0m;
                        bizonylat.deviza_netto = 0m;
                        bizonylat.devrovnev = "HUF";
                    }
                    else
                    {
                        bizonylat.bizonylat_brutto = item.brutto_osszesen_ft;
                        bizonylat.bizonylat_netto = 0m;
                        bizonylat.deviza_brutto = item.brutto_osszesen;
                        bizonylat.deviza_netto = 0m;
                        bizonylat.devrovnev = adat.devrovnev;
                    }

                    bizonylat.bizonylat_datuma = (dbnaptari == 0 ? item.edatum : Fej.bdatum);
                    bizonylat.bizonylat_szama = item.ebszam;
                    bizonylat.esedekesseg_kelte = item.edatum;
                    bizonylat.kruserid = prgvar.Aktuseradat.kruserid;
                    bizonylat.sorszam = (String.IsNullOrEmpty(item.sorszam) ? null : item.sorszam);
                    bizonylat.teljesites_datuma = item.edatum;
                    result &= BizonylatUjModi(wkd, bizonylat, (short)MuvFajta.New);
                    if (bizonylat.bizonylatid == 0)
                        result = false;
                    adat.bizonylatid = bizonylat.bizonylatid;
                    // Every item row with this hptetelid is pointed at the new bizonylat. The
                    // changes are written by the SaveChanges further down.
                    IQueryable<penztartetel> ptetelek = (from d in wkd.penztartetel
                                                         where d.hptetelid == item.hptetelid
                                                         select d);
                    foreach (var PtItem in ptetelek)
                    {
                        PtItem.bizonylatid = bizonylat.bizonylatid;                        
                    }
                }
                // s05 follows the same date rule as the bizonylat date.
                adat.s05 = (dbnaptari == 0 ? item.edatum : Fej.bdatum);
                // A kulcs of 0 means the line is new; any other value modifies the existing line.
                result &= KontirsavUjmodi(wkd, adat, (short)(adat.kulcs == 0 ? MuvFajta.New : MuvFajta.Modi));                
                result &= Hasznalttatesz(wkd, adat);
                wkd.SaveChanges();
                if (result)
                    tran.Commit();
                else
                    tran.Rollback();
                return result;
            }
            catch (Exception ex)
            {
                if (tran != null)
                    tran.Rollback();
                return false;
            }
            finally
            {
                if (wkd.Database.Connection.State == System.Data.ConnectionState.Open)
                    wkd.Database.Connection.Close();
            }
        }

       
        /// <summary>
        /// Works on the given context, or on wkdc when null is passed. It selects penztartetelr
        /// rows whose penztarfejid equals the current user's kruserid. For each one it deletes the
        /// kontirsavr rows whose bizonylatid equals the row's hptetelid, fiokkod is 11, konyvtip is
        /// 1 and the user matches, then removes the row itself. The removals take effect only when
        /// the caller calls SaveChanges. The method returns true in every case.
        /// </summary>
        public bool Fiokurit(kontir_elsoEntities _wkd)
        {
            bool result = true;
            kontir_elsoEntities wkd = _wkd ?? wkdc;
            IQueryable<penztartetelr> erPenztarItemss =
                (from d in wkd.penztartetelr
                 where d.penztarfejid == prgvar.Aktuseradat.kruserid
                 select d);
            foreach (var item in erPenztarItemss)
            {
                IQueryable<kontirsavr> ekontirsav =
                    (from d in wkd.kontirsavr
                     where d.bizonylatid == item.hptetelid
                           && d.fiokkod == 11
                           && d.kruserid == prgvar.Aktuseradat.kruserid
                           && d.konyvtip == 1
                     select d);
                foreach (var ikontirsav in ekontirsav)
                {
                    EgykontirsavrTorol(wkd, ikontirsav);
                }
                wkd.penztartetelr.Remove(item);
                
            }

            return result;
        }

        /// <summary>
        /// Opens its own context with ConnString and saves the removals at once, without an
        /// explicit transaction.
        /// </summary>
        public bool Fiokurit()
        {
            using (kontir_elsoEntities wkd = new kontir_elsoEntities(ConnString))
            {
                bool _result = Fiokurit(wkd);
                wkd.SaveChanges();
                return _result;
            }
        }
    }
}
