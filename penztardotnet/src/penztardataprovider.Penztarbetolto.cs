/*
 * Lists documents that can be loaded into a cash register and writes cash items for a chosen one.
 * GetAllpenztarbetolt returns candidate rows: with tip 1, unreversed outgoing cash vouchers read
 * through LINQ; with tip 0, invoices read through a raw SQL query. FiokuritAndBetoltVisszavesz and
 * FiokuritAndBetoltKalmar each open their own context, call Fiokurit first, fill the caller's
 * penztarfejdisplay in place and save items through Penztartetelrujmodi. Each helper's bool result
 * is AND-ed into one flag, and any exception turns the result into false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        //#####################################################################################################################
        //#########################-----------PENZTÁRBETÖLTŐ*-----------------###################################################
        //#####################################################################################################################
        public List<penztarbetolt> GetAllpenztarbetolt(string devrovnev, int hppenztarid, short tip)
        {
            // A new context is created per call and disposed when the using block ends.
            using (kontir_elsoEntities wkdcx = new kontir_elsoEntities(ConnString))
            {

                // A tip other than 0 or 1 matches neither branch, so an empty list is returned.
                List<penztarbetolt> retlis = new List<penztarbetolt>();
                if (tip == 1)
                {


                    // The pair of from clauses filtered on partnerid acts as an inner join. The
                    // nested Where drops a voucher once a non-storno voucher in the same register
                    // has ev 1 and a bszam equal to its penztarfejid. FiokuritAndBetoltVisszavesz
                    // writes its reversal vouchers with exactly these values, so a reversed
                    // voucher no longer appears. A null bszam counts as 0.
                    var data1 =
                                from a in wkdcx.penztarfej
                                from b in wkdcx.partner

                                where a.partnerid == b.partnerid
                                && a.biztipus == 2
                                && a.storno == 0
                                && a.kiorbe == 0
                                && a.hppenztarid == hppenztarid
                                && wkdcx.penztarfej.Where(c => a.penztarfejid == (c.bszam ?? 0) && c.ev == 1 && c.storno == 0 && c.hppenztarid == hppenztarid).FirstOrDefault() == null

                                select new
                                {
                                    // The partner name joins nev1 and nev2 with no separator, for
                                    // example "Kis" and "Kft" give "KisKft"; when nev2 is null,
                                    // nev1 is used alone.
                                    a.penztarfejid,
                                    partnernev = b.nev2 == null ? b.nev1 : b.nev1 + b.nev2,
                                    a.bdatum,
                                    a.bszamstr,
                                    a.osszegdeviza,
                                    a.devrovnev
                                };

                    foreach (var item in data1)
                    {
                        // Columns the query does not read are set to 0 or empty. bszam carries the
                        // voucher's own id, and brutto takes the currency amount, with null giving
                        // 0.
                        retlis.Add(new penztarbetolt
                        {
                            arfolyam = 0,
                            bizkelt = item.bdatum,
                            biznev = String.Empty,
                            biztipid = 0,
                            brutto = item.osszegdeviza ?? 0,
                            bszam = item.penztarfejid,
                            bszamstr = item.bszamstr,
                            devrovnev = item.devrovnev,
                            ev = 0,
                            fiznev = String.Empty,
                            partnerid = 0,
                            partnernev = item.partnernev
                        });

                    }
                }

                if (tip == 0)
                {
                    string utasitas = string.Empty;
                    // The column aliases must match penztarbetolt property names, because
                    // Database.SqlQuery maps result columns to properties by name.
                    utasitas += "SELECT fej.ev, fej.bszam, fej.bdatum, partner.partnerid, partner.nev1+ISNULL(partner.nev2,'') partnernev, RTRIM(fej.bszamstr) bszamstr,fej.kiorbe kiorbe,fej.brutto_osszesen brutto,fej.arfolyam arfolyam, " + Environment.NewLine;
                    utasitas += "'' biznev, fej.biztipid biztipid,''fiznev,2 bizszam, " + Environment.NewLine;
                    utasitas += "kr.nev devrovnev, fej.bizkelt " + Environment.NewLine;
                    utasitas += "FROM ( " + Environment.NewLine;
                    // The derived table reads invoice headers. bszamstr is built by converting the
                    // numeric bszam to nvarchar and trimming it.
                    utasitas += "		SELECT DISTINCT a.ev,a.bszam, a.bdatum, a.bizkelt, a.biztipid, a.biztipus , a.hppenztarid,a.partnerid,RTRIM(CONVERT(nvarchar(255), a.bszam))  bszamstr,a.kiorbe, brutto_osszesen,arfolyam " + Environment.NewLine;
                    utasitas += "		FROM hpbizfej a WHERE a.hppenztarid = " + hppenztarid.ToString() + " " + Environment.NewLine;
                    // Only invoices with at least one item row in hpbiztet for the same biztipus,
                    // ev and bszam are kept.
                    utasitas += "		AND (select count(*) from hpbiztet where hpbiztet.biztipus=a.biztipus and hpbiztet.ev=a.ev and hpbiztet.bszam=a.bszam)>0 " + Environment.NewLine;
                    // An invoice drops out once a live cash voucher with a nonzero amount refers to
                    // it by bszam, biztipid, ev and biztipus, whether or not it has a currency
                    // amount. A voucher with a zero amount does not hide it.
                    utasitas += "		AND NOT EXISTS(SELECT bszam FROM penztarfej WHERE bszam = a.bszam AND biztipid = a.biztipid AND ev = a.ev AND biztipus= a.biztipus and storno=0 and osszeg<>0) " + Environment.NewLine;
                    // The type 1 and non-storno filters apply to hpbizfej inside the derived
                    // table.
                    utasitas += "		AND biztipus = 1 AND storno = 0) fej " + Environment.NewLine;
                    utasitas += "INNER JOIN partner " + Environment.NewLine;
                    utasitas += "ON partner.partnerid = fej.partnerid " + Environment.NewLine;
                    // The inner join on kr drops any invoice whose bizkelt has no kr row; kr.nev
                    // supplies devrovnev.
                    utasitas += "INNER JOIN kr ON kr.kod=fej.bizkelt " + Environment.NewLine;
                    utasitas += "ORDER BY fej.biztipus,fej.ev,fej.bszam" + Environment.NewLine;


                    // ToList runs the query before the loop, and each row is copied into a new
                    // penztarbetolt.
                    var data2 = wkdcx.Database.SqlQuery<penztarbetolt>(utasitas).ToList();
                    foreach (var item in data2)
                    {
                        retlis.Add(new penztarbetolt
                        {
                            arfolyam = item.arfolyam,
                            bizkelt = item.bizkelt,
                            biznev = item.biznev,
                            biztipid = item.biztipid,
                            brutto = item.brutto,
                            bszam = item.bszam,
                            bszamstr = item.bszamstr,
                            devrovnev = item.devrovnev,
                            ev = item.ev,
                            fiznev = item.fiznev,
                            partnerid = item.partnerid,
                            partnernev = item.partnernev
                        });

                    }
                }

                return retlis;

            }

        }

        /// <summary>
        /// Builds a reversal for cash voucher id. The original is read with Penztaradatokkiolvas,
        /// and newadat is filled as type 3 with ev 1 and bszam set to the original id, which is the
        /// marker GetAllpenztarbetolt checks for tip 1. Items are saved again with today's date,
        /// each followed by its postings and their splits.
        /// </summary>
        public bool FiokuritAndBetoltVisszavesz(int id, penztarfejdisplay newadat)
        {
            try
            {
                using (kontir_elsoEntities wkdcx = new kontir_elsoEntities(ConnString))
                {

                    // The flag starts true and collects each step with &=. Because &= does not
                    // short-circuit, later steps still run after one fails.
                    bool kellebetoltes = true;


                    // Fiokurit runs on the same context before anything is read or written.
                    kellebetoltes &= Fiokurit(wkdcx);

                    penztarfejdisplay akt = new penztarfejdisplay();
                    akt.penztarfejid = id;
                    // akt carries only the id on entry and is filled through the ref parameter.
                    kellebetoltes &= Penztaradatokkiolvas(ref akt);

                    newadat.bdatum = DateTime.Today;
                    newadat.biztipid = 0;
                    newadat.bszam = akt.penztarfejid;
                    newadat.pnev = akt.pnev;
                    newadat.ev = 1;
                    newadat.felad = akt.felad;
                    newadat.hppenztarid = akt.hppenztarid;
                    newadat.idoszak_azonosito = prgvar.Aktidoszak.idoszak_azonosito;
                    newadat.mgj = akt.mgj;
                    newadat.osszeg = akt.osszeg; ;
                    newadat.osszegdeviza = akt.osszegdeviza;
                    newadat.partnerid = akt.partnerid;
                    newadat.kiorbe = 1;
                    newadat.biztipus = 3;
                    foreach (var item in akt.tetelek)
                    {
                        // The id is reset before the save; after Penztartetelrujmodi returns, the
                        // postings below take item.hptetelid as their bizonylatid.
                        item.hptetelid = 0;
                        item.penztarfejid = prgvar.Aktuseradat.kruserid;
                        item.edatum = DateTime.Today;
                        // The text names the original voucher id, and each posting copies it into
                        // s35.
                        item.ebszam = "Visszav.Nyt.P.lap:" + akt.penztarfejid.ToString() + "-t﷐l";
                        kellebetoltes &= Penztartetelrujmodi(wkdcx, item);
                        foreach (var itemkontir in item.kontirozasok)
                        {
                            itemkontir.bizonylatid = item.hptetelid;
                            // Each posting gets fixed codes, fiokkod 11 and programkod 501, and
                            // uses its own kulcs as sorazonosito.
                            itemkontir.fiokkod = 11;
                            itemkontir.sorazonosito = itemkontir.kulcs;
                            itemkontir.programkod = 501;
                            itemkontir.kruserid = prgvar.Aktuseradat.kruserid;
                            itemkontir.idoszak_azonosito = prgvar.Aktidoszak.idoszak_azonosito;
                            itemkontir.s05 = DateTime.Today;
                            itemkontir.s20 = "Penztar";
                            itemkontir.s35 = item.ebszam;
                            kellebetoltes &= KontirsavrUjmodi(wkdcx, itemkontir, (short)MuvFajta.New);

                            foreach (var itemfelbontas in itemkontir.felbontasok)
                            {
                                // Each split takes the kulcs of its posting after that posting has
                                // been saved, then is saved itself as new.
                                itemfelbontas.kulcs = itemkontir.kulcs;
                                kellebetoltes &= felbontasUjModi(wkdcx, itemfelbontas, (short)MuvFajta.New, false);
                            }

                        }
                    }
                    return kellebetoltes;
                }

            }
            catch
            {
                // Any exception is discarded; the caller sees only false.
                return false;
            }
        }

        /// <summary>
        /// Turns one invoice row from GetAllpenztarbetolt tip 0 into a type 1 header in newadat and
        /// saves a single cash item for it. No postings or splits are written here.
        /// </summary>
        public bool FiokuritAndBetoltKalmar(penztarbetolt akt, penztarfejdisplay newadat)
        {
            try
            {
                using (kontir_elsoEntities wkdcx = new kontir_elsoEntities(ConnString))
                {
                    bool kellebetoltes = true;

                    kellebetoltes &= Fiokurit(wkdcx);

                    newadat.bdatum = akt.bizkelt;
                    newadat.biztipid = akt.biztipid;
                    newadat.biztipus = 1;
                    newadat.bszam = akt.bszam;
                    newadat.devrovnev = prgvar.defpenztar.devrovnev;
                    newadat.ev = akt.ev;
                    newadat.idoszak_azonosito = prgvar.Aktidoszak.idoszak_azonosito;
                    // A later assignment overwrites kiorbe, so the value that stays is 0 when
                    // brutto >= 0 and 1 when brutto is negative.
                    newadat.kiorbe = akt.brutto < 0 ? (short)0 : (short)1;
                    newadat.kruserid = prgvar.Aktuseradat.kruserid;
                    // Without a currency name the amount is the absolute brutto; with one it is
                    // the absolute value of strproc.mker(brutto * arfolyam, 0). Example without
                    // currency: brutto -5000 gives osszeg 5000, osszegdeviza 0 and kiorbe 1.
                    newadat.osszeg = string.IsNullOrEmpty(akt.devrovnev) ? Math.Abs(akt.brutto) : Math.Abs(strproc.mker((akt.brutto * akt.arfolyam), 0));
                    newadat.osszegdeviza = string.IsNullOrEmpty(akt.devrovnev) ? 0 : Math.Abs(akt.brutto);
                    newadat.partnerid = akt.partnerid;
                    newadat.pnev = akt.partnernev;
                    newadat.kiorbe = akt.brutto >= 0 ? (short) 0 : (short)1;
                    

                    penztarteteldisplay tetel = new penztarteteldisplay();
                    tetel.arfolyam = akt.arfolyam;
                    // bevetel is true exactly when kiorbe is 1, that is, for a negative brutto.
                    tetel.bevetel = newadat.kiorbe == 1;
                    tetel.bizonylatid = 0;
                    tetel.brutto_osszesen = !string.IsNullOrEmpty(akt.devrovnev) ? Math.Abs(akt.brutto) : Math.Abs(akt.brutto);
                    // The item's forint amount is computed the same way as the header's osszeg.
                    tetel.brutto_osszesen_ft = string.IsNullOrEmpty(akt.devrovnev) ? Math.Abs(akt.brutto): Math.Abs(strproc.mker((akt.brutto * akt.arfolyam), 0));
                    tetel.ebszam = akt.bszamstr;
                    tetel.edatum = akt.bizkelt;
                    tetel.partnerid = akt.partnerid;
                    tetel.pnev = akt.partnernev;
                    tetel.hptetelid = 0;
                    tetel.penztarfejid = prgvar.Aktuseradat.kruserid;

                    // This is the only write in the method besides Fiokurit, and its result
                    // decides the return value together with Fiokurit's.
                    kellebetoltes &= Penztartetelrujmodi(wkdcx, tetel);

                    return kellebetoltes;
                }

            }
            catch
            {
                return false;
            }
        }


    }
}
