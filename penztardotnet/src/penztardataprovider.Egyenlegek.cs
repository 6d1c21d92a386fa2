/*
 * Fills the T and K totals of a PBEgyenleg for one document, and moves document and line data into
 * the kontirsavr and kontirsav tables. PBEgyenlegszamol_rogzitobol adds SUM(t) and SUM(k) from
 * pbforgalom to the totals, using raw SQL on the shared wkdc context. The two
 * RogzitettEgyenlegszamol methods reset the totals, open their own kontir_elsoEntities on
 * ConnString and add up the lines of one document by book type. KontirsavrUjmodi inserts or
 * updates one kontirsavr row and saves it. The two FromBizonylat methods copy document header
 * fields into the line rows and leave saving to the caller, while Kontirsavrmodibizonylatid
 * re-points rows to another document id and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Timers;
using System.Data.Entity;
namespace penztardotnet
{
    #region Plus plussok
    public partial class penztardataprovider
    {
        /// <summary>
        /// Reads the pbforgalom rows of the logged-in user (prgvar.Aktuseradat.kruserid), of
        /// account fsz and of document iid, whose hivszam is DEV or HUF, and adds the sums of their
        /// t and k columns to egyi.T and egyi.K.
        /// </summary>
        public void PBEgyenlegszamol_rogzitobol(PBEgyenleg egyi, int iid, string fsz)
        {
            string sql;
            sql = string.Empty;
            string devnem;
            // When strproc.Penztarvagybank_e returns true for fsz, the report name and iid, the
            // DEV rows are read; otherwise the HUF rows are read.
            devnem = strproc.Penztarvagybank_e(fsz, "45-Devizapénztár-kimutatás", iid, "") ? "DEV" : "HUF";
            // The user id and iid are integers turned into text, and fsz goes in as the @fsz
            // parameter. A null fsz is sent as an empty string, so it matches rows whose fsz is
            // empty.
            sql = "select  sum(t) from pbforgalom where hivszam ='" + devnem + "' and fsz=@fsz and kruserid= " + prgvar.Aktuseradat.kruserid.ToString() + " and banknembizonylat = " + iid.ToString();
            // SqlQuery is deferred, so the query runs only when the foreach below enumerates it. A
            // SUM with no GROUP BY yields exactly one row, so the loop body runs once.
            System.Data.Entity.Infrastructure.DbRawSqlQuery<decimal?> r = wkdc.Database.SqlQuery<decimal?>(sql, new SqlParameter("@fsz", fsz ?? string.Empty));
            // T and K are added to, not assigned. The caller must start them at zero or at a
            // carried-forward balance. With no matching row the sum is NULL and adds nothing.
            foreach (var itm in r)
            {
                egyi.T += itm.GetValueOrDefault();
            }
            // This query has the same filter as the T query and costs a second round trip for the
            // k column. It is built with its own new SqlParameter.
            sql = "select  sum(k) from pbforgalom where hivszam ='" + devnem + "' and fsz=@fsz and kruserid= " + prgvar.Aktuseradat.kruserid.ToString() + " and banknembizonylat = " + iid.ToString();
            System.Data.Entity.Infrastructure.DbRawSqlQuery<decimal?> rk = wkdc.Database.SqlQuery<decimal?>(sql, new SqlParameter("@fsz", fsz ?? string.Empty));
            foreach (var itm in rk)
            {
                egyi.K += itm.GetValueOrDefault();
            }
        }
        /// <summary>
        /// Recomputes T and K from nothing, from the kontirsavr lines of one document with book
        /// type konyvtip. egyi.Dev picks the amount: exactly lowercase "huf" sums the forint amount
        /// s60, and any other value, including "HUF" or null, sums the currency amount devertek.
        /// Null amounts count as 0.
        /// </summary>
        public void RogzitettEgyenlegszamol_rogzitobol(PBEgyenleg egyi, short konyvtip, int bizonylatid)
        {
            short tipus;
            tipus = konyvtip;
            int bizid;
            bizid = bizonylatid;
            // Both totals are reset before the zero-id return, so bizonylatid 0 always yields T =
            // 0 and K = 0.
            egyi.T = 0;
            egyi.K = 0;
            if (bizid == 0) return;
            // A context of its own is opened and disposed here, so only saved data is read;
            // changes still pending on other contexts are not seen.
            using (var wkdcx = new kontir_elsoEntities(ConnString))
            {
                // The filter runs in SQL, but the summing below is done in memory, row by row.
                var sorok = wkdcx.kontirsavr.Where(z => z.konyvtip == tipus && z.bizonylatid == bizid);
                foreach (var sor in sorok)
                {
                    switch (tipus)
                    {
                        // Book type 1 gives a net value: rows with s20 "t" add to T and every
                        // other row subtracts. Example: t 200 and k 500 give -300, which the Abs
                        // below turns into 300.
                        case 1:
                            if (egyi.Dev == "huf")
                            {
                                if (sor.s20 == "t")
                                    egyi.T += sor.s60.GetValueOrDefault();
                                else
                                    egyi.T -= sor.s60.GetValueOrDefault();
                            }
                            else
                            {
                                if (sor.s20 == "t")
                                    egyi.T += sor.devertek.GetValueOrDefault();
                                else
                                    egyi.T -= sor.devertek.GetValueOrDefault();
                            }
                            break;
                        // Book type 2 keeps the sides apart: "t" rows go to K and all other rows
                        // are added to T. Example: t 400 and k 150 give K = 400 and T = 150.
                        case 2:
                            if (egyi.Dev == "huf")
                            {
                                if (sor.s20 == "t")
                                    egyi.K += sor.s60.GetValueOrDefault();
                                else
                                    egyi.T += sor.s60.GetValueOrDefault();
                            }
                            else
                            {
                                if (sor.s20 == "t")
                                    egyi.K += sor.devertek.GetValueOrDefault();
                                else
                                    egyi.T += sor.devertek.GetValueOrDefault();
                            }
                            break;
                        // Any other book type adds every row to T whatever its s20, and K stays 0.
                        default:
                            if (egyi.Dev == "huf")
                                egyi.T += sor.s60.GetValueOrDefault();
                            else
                                egyi.T += sor.devertek.GetValueOrDefault();
                            break;
                    }
                }
                // Only book type 1 is made non-negative, so the caller cannot tell which side of
                // the net was larger.
                if (tipus == 1)
                    egyi.T = Math.Abs(egyi.T);
                return;
            }
        }
        /// <summary>
        /// Works like RogzitettEgyenlegszamol_rogzitobol but reads kontirsav instead of kontirsavr.
        /// The two bodies are the same apart from the table, so their results agree only while both
        /// are edited together.
        /// </summary>
        public void RogzitettEgyenlegszamol(PBEgyenleg egyi, short konyvtip, int bizonylatid)
        {
            short tipus;
            tipus = konyvtip;
            int bizid;
            bizid = bizonylatid;
            egyi.T = 0;
            egyi.K = 0;
            // A zero document id returns before any database access, with both totals already at
            // zero.
            if (bizid == 0) return;
            using (var wkdcx = new kontir_elsoEntities(ConnString))
            {
                var sorok = wkdcx.kontirsav.Where(z => z.konyvtip == tipus && z.bizonylatid == bizid);
                foreach (var sor in sorok)
                {
                    switch (tipus)
                    {
                        case 1:
                            if (egyi.Dev == "huf")
                            {
                                if (sor.s20 == "t")
                                    egyi.T += sor.s60.GetValueOrDefault();
                                else
                                    egyi.T -= sor.s60.GetValueOrDefault();
                            }
                            else
                            {
                                if (sor.s20 == "t")
                                    egyi.T += sor.devertek.GetValueOrDefault();
                                else
                                    egyi.T -= sor.devertek.GetValueOrDefault();
                            }
                            break;
                        case 2:
                            if (egyi.Dev == "huf")
                            {
                                if (sor.s20 == "t")
                                    egyi.K += sor.s60.GetValueOrDefault();
                                else
                                    egyi.T += sor.s60.GetValueOrDefault();
                            }
                            else
                            {
                                if (sor.s20 == "t")
                                    egyi.K += sor.devertek.GetValueOrDefault();
                                else
                                    egyi.T += sor.devertek.GetValueOrDefault();
                            }
                            break;
                        default:
                            if (egyi.Dev == "huf")
                                egyi.T += sor.s60.GetValueOrDefault();
                            else
                                egyi.T += sor.devertek.GetValueOrDefault();
                            break;
                    }
                }
                // As in the kontirsavr variant, only book type 1 is folded to its absolute value.
                if (tipus == 1)
                    egyi.T = Math.Abs(egyi.T);
                return;
            }
        }

        /// <summary>
        /// A kontirsav sort a kontirsavr táblába rögzíti vagy ott módosítja
        /// </summary>
        /// <param name="wkdcx"></param>
        /// <param name="a"></param>
        /// <param name="uj">0 : új elemet vesz fel a kontirsavr-ba; 1 : módosít az adott kulcson</param>
        /// <returns></returns>
        public bool KontirsavrUjmodi(kontir_elsoEntities wkdcx, kontirsav a, short uj)
        {
            // With uj equal to MuvFajta.New, a new kontirsavr is filled from forras and added.
            // With MuvFajta.Modi, every kontirsavr whose kulcs equals forras.kulcs is overwritten.
            // Any other value changes no row but still reaches SaveChanges, which commits whatever
            // else is pending on wkdcx.
            kontirsav forras;
            forras = a;
            kontirsavr ujsor;
            // ujsor is created on every call, but only the New branch attaches it to the context.
            ujsor = new kontirsavr();
            if (uj == (short)MuvFajta.New)
            {
                ujsor.idoszak_azonosito = forras.idoszak_azonosito;
                ujsor.konyvtip = forras.konyvtip;
                ujsor.fiokkod = forras.fiokkod;
                // The New branch maps null numbers to 0 and a null devrovnev to "huf". It turns
                // empty strings in s30, s45, s50, s90, s95 and pbiz into null, and trims s35 and
                // s40, with null becoming empty.
                ujsor.programkod = forras.programkod ?? 0;
                ujsor.sorazonosito = forras.sorazonosito ?? 0;
                ujsor.s05 = forras.s05;
                ujsor.s20 = forras.s20;
                ujsor.s25 = forras.s25;
                ujsor.s27 = forras.s27;
                ujsor.s30 = forras.s30 == String.Empty ? null : forras.s30;
                ujsor.s35 = (forras.s35 ?? String.Empty).Trim();
                ujsor.s40 = (forras.s40 ?? String.Empty).Trim();
                ujsor.s45 = forras.s45 == String.Empty ? null : forras.s45;
                ujsor.s50 = forras.s50 == String.Empty ? null : forras.s50;
                ujsor.s55 = forras.s55 ?? 0;
                ujsor.afatipid = forras.afatipid ?? 0;
                ujsor.s60 = forras.s60 ?? 0;
                ujsor.s65 = forras.s65 ?? 0;
                ujsor.s70 = forras.s70 ?? 0;
                ujsor.partnerid = forras.partnerid ?? 0;
                ujsor.s85 = forras.s85;
                ujsor.s90 = forras.s90 == String.Empty ? null : forras.s90;
                ujsor.s95 = forras.s95 == String.Empty ? null : forras.s95;
                ujsor.devertek = forras.devertek ?? 0;
                ujsor.devrovnev = forras.devrovnev ?? "huf";
                ujsor.kerekit = forras.kerekit ?? 0;
                ujsor.afadat = forras.afadat;
                ujsor.arfolyam = forras.arfolyam ?? 0;
                ujsor.devarf = forras.devarf;
                ujsor.bankid = forras.bankid ?? 0;
                ujsor.fdat = forras.fdat;
                ujsor.pbiz = forras.pbiz == String.Empty ? null : forras.pbiz;
                ujsor.afabais = forras.afabais;
                ujsor.hivjell = forras.hivjell;
                ujsor.valos = forras.valos;
                ujsor.kruserid = forras.kruserid;
                ujsor.sorszam = forras.sorszam;
                ujsor.kipontoz = forras.kipontoz ?? 0;
                ujsor.bizonylatid = forras.bizonylatid;
                ujsor.vegleges = forras.vegleges ?? 0;
                // New records the current date and time; the Modi branch writes DateTime.Today,
                // the date at midnight.
                ujsor.rogzdat = DateTime.Now;
                ujsor.afagyujt = forras.afagyujt;
                ujsor.devafa = forras.devafa ?? 0;
                ujsor.devnetto = forras.devnetto ?? 0;
                ujsor.kereszt = 1;
                wkdcx.kontirsavr.Add(ujsor);
            }
            if (uj == (short)MuvFajta.Modi)
            {
                // A match on kulcs means forras must carry the kontirsavr key, which a New call
                // writes back at the end. If no row matches, nothing is updated.
                var talalatok = wkdcx.kontirsavr.Where(z => z.kulcs == forras.kulcs);
                foreach (var itm in talalatok)
                {
                    itm.idoszak_azonosito = forras.idoszak_azonosito;
                    itm.konyvtip = forras.konyvtip;
                    itm.fiokkod = forras.fiokkod;
                    // Modi copies most nullable fields as they are, without the defaults or
                    // empty-to-null conversions of New. Only sorazonosito and partnerid fall back
                    // to 0, and s35 and s40 are trimmed.
                    itm.programkod = forras.programkod;
                    itm.sorazonosito = forras.sorazonosito ?? 0;
                    itm.s05 = forras.s05;
                    itm.s20 = forras.s20;
                    itm.s25 = forras.s25;
                    itm.s27 = forras.s27;
                    itm.s30 = forras.s30;
                    itm.s35 = (forras.s35 ?? String.Empty).Trim();
                    itm.s40 = (forras.s40 ?? String.Empty).Trim();
                    itm.s45 = forras.s45;
                    itm.s50 = forras.s50;
                    itm.s55 = forras.s55;
                    itm.afatipid = forras.afatipid;
                    itm.s60 = forras.s60;
                    itm.s65 = forras.s65;
                    itm.s70 = forras.s70;
                    itm.partnerid = forras.partnerid ?? 0;
                    itm.s85 = forras.s85;
                    itm.s90 = forras.s90;
                    itm.s95 = forras.s95;
                    itm.devertek = forras.devertek;
                    itm.devrovnev = forras.devrovnev;
                    itm.kerekit = forras.kerekit;
                    itm.afadat = forras.afadat;
                    itm.arfolyam = forras.arfolyam;
                    itm.devarf = forras.devarf;
                    itm.bankid = forras.bankid;
                    itm.fdat = forras.fdat;
                    itm.pbiz = forras.pbiz;
                    itm.afabais = forras.afabais;
                    itm.hivjell = forras.hivjell;
                    itm.valos = forras.valos;
                    itm.kruserid = forras.kruserid;
                    itm.sorszam = forras.sorszam;
                    itm.kipontoz = forras.kipontoz;
                    itm.bizonylatid = forras.bizonylatid;
                    itm.vegleges = forras.vegleges;
                    itm.rogzdat = DateTime.Today;
                    itm.afagyujt = forras.afagyujt;
                    itm.devafa = forras.devafa;
                    itm.devnetto = forras.devnetto;
                    itm.kereszt = 1;
                }

            }
            // If SaveChanges fails it throws, so the method returns true or throws and never
            // returns false.
            wkdcx.SaveChanges();
            // After saving, the inserted row's key is copied into forras.kulcs so that a later
            // Modi call finds this row. Example: an insert whose row ends up with kulcs 512 leaves
            // forras.kulcs at 512.
            if (uj == (short)MuvFajta.New)
                forras.kulcs = ujsor.kulcs;
            return true;
        }
        /// <summary>
        /// A bizonylat adatait átvezeti a hozzá tartozó kontirsavr sorokba
        /// </summary>
        /// <param name="wkdcx"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public bool KontirsavrUjmodiFromBizonylat(kontir_elsoEntities wkdcx, bizonylat a)
        {
            // Copies header fields of document biz onto each kontirsavr row that has its
            // bizonylatid, with the fields chosen by the row's konyvtip. Nothing is saved here:
            // the changes stay tracked on wkdcx until the caller runs SaveChanges.
            bizonylat biz;
            biz = a;
            var sorok = wkdcx.kontirsavr.Where(z => z.bizonylatid == biz.bizonylatid);
            foreach (var itm in sorok)
            {
                // Book type 1 takes the sequence number, date, document number and partner. It
                // takes the VAT date afadat only where s30 is not empty.
                if (itm.konyvtip == 1)
                {
                    itm.sorszam = biz.sorszam;
                    itm.s05 = biz.bizonylat_datuma;
                    itm.s35 = biz.bizonylat_szama;
                    // A null partner on the document is written as 0.
                    itm.partnerid = biz.partnerid.GetValueOrDefault();
                    if (!string.IsNullOrEmpty(itm.s30))  // azaz áfás sor
                        itm.afadat = biz.teljesites_datuma;
                }
                // Book type 2 rows take only the sequence number and the document number.
                if (itm.konyvtip == 2)
                {
                    itm.sorszam = biz.sorszam;
                    itm.s35 = biz.bizonylat_szama;
                }
                // When strproc.Eleme_e returns true for konyvtip (null passed as 0) with 3, 4, 7,
                // the row also takes the due date s85 and the currency name devrovnev.
                if (strproc.Eleme_e(itm.konyvtip ?? 0, new int[] { 3, 4, 7 }))
                {
                    itm.sorszam = biz.sorszam;
                    itm.s05 = biz.bizonylat_datuma;
                    itm.s35 = biz.bizonylat_szama;
                    itm.partnerid = biz.partnerid.GetValueOrDefault();
                    if (!string.IsNullOrEmpty(itm.s30))  // azaz áfás sor
                        itm.afadat = biz.teljesites_datuma;
                    itm.s85 = biz.esedekesseg_kelte;
                    itm.devrovnev = biz.devrovnev;
                }
                // Book type 5 takes the same fields as type 1; the due date is added only for "Sz"
                // rows.
                if (itm.konyvtip == 5)
                {
                    itm.sorszam = biz.sorszam;
                    itm.s05 = biz.bizonylat_datuma;
                    itm.s35 = biz.bizonylat_szama;
                    itm.partnerid = biz.partnerid.GetValueOrDefault();
                    if (!string.IsNullOrEmpty(itm.s30))  // azaz áfás sor
                        itm.afadat = biz.teljesites_datuma;
                    if (itm.hivjell == "Sz")  // csak számla esetén
                        itm.s85 = biz.esedekesseg_kelte;
                }
                // In this table, book type 6 always takes the document date s05.
                if (itm.konyvtip == 6)
                {
                    itm.sorszam = biz.sorszam;
                    itm.s35 = biz.bizonylat_szama;
                    itm.s05 = biz.bizonylat_datuma;
                }
            }
            // Always returns true; a failure surfaces only as an exception from the query.
            return true;
        }
        /// <summary>
        /// A bizonylat adatait átvezeti a hozzá tartozó kontirsav sorokba
        /// </summary>
        /// <param name="wkdcx"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public bool KontirsavUjmodiFromBizonylat(kontir_elsoEntities wkdcx, bizonylat a)
        {
            // Does the same copy as KontirsavrUjmodiFromBizonylat, but on kontirsav rows, and also
            // leaves saving to the caller. The only difference is in how book type 6 handles its
            // date.
            bizonylat biz;
            biz = a;
            var sorok = wkdcx.kontirsav.Where(z => z.bizonylatid == biz.bizonylatid);
            foreach (var itm in sorok)
            {
                if (itm.konyvtip == 1)
                {
                    itm.sorszam = biz.sorszam;
                    itm.s05 = biz.bizonylat_datuma;
                    itm.s35 = biz.bizonylat_szama;
                    itm.partnerid = biz.partnerid.GetValueOrDefault();
                    if (!string.IsNullOrEmpty(itm.s30))  // azaz áfás sor
                        itm.afadat = biz.teljesites_datuma;
                }
                if (itm.konyvtip == 2)
                {
                    itm.sorszam = biz.sorszam;
                    itm.s35 = biz.bizonylat_szama;
                }
                if (strproc.Eleme_e(itm.konyvtip ?? 0, new int[] { 3, 4, 7 }))
                {
                    itm.sorszam = biz.sorszam;
                    itm.s05 = biz.bizonylat_datuma;
                    itm.s35 = biz.bizonylat_szama;
                    itm.partnerid = biz.partnerid.GetValueOrDefault();
                    if (!string.IsNullOrEmpty(itm.s30))  // azaz áfás sor
                        itm.afadat = biz.teljesites_datuma;
                    itm.s85 = biz.esedekesseg_kelte;
                    itm.devrovnev = biz.devrovnev;
                }
                if (itm.konyvtip == 5)
                {
                    itm.sorszam = biz.sorszam;
                    itm.s05 = biz.bizonylat_datuma;
                    itm.s35 = biz.bizonylat_szama;
                    itm.partnerid = biz.partnerid.GetValueOrDefault();
                    if (!string.IsNullOrEmpty(itm.s30))  // azaz áfás sor
                        itm.afadat = biz.teljesites_datuma;
                    if (itm.hivjell == "Sz")  // csak számla esetén
                        itm.s85 = biz.esedekesseg_kelte;
                }
                if (itm.konyvtip == 6)
                {
                    itm.sorszam = biz.sorszam;
                    itm.s35 = biz.bizonylat_szama;
                    // s05 takes the document date only when strproc.Eleme_e returns false for
                    // programkod (null passed as 0) with the listed codes; otherwise the row keeps
                    // its own date.
                    if (!strproc.Eleme_e(itm.programkod ?? 0, new int[] { 600, 602, 604, 605, 606, 607, 608, 609, 610 }))
                        itm.s05 = biz.bizonylat_datuma;
                }
            }
            // Always returns true.
            return true;
        }
        /// <summary>
        /// A kontirsavr soraiban átírja a bizonylatid-t az újra
        /// </summary>
        /// <param name="wkdcx"></param>
        /// <param name="a"></param>
        /// <param name="bizonylatid_new"></param>
        /// <returns></returns>
        public bool Kontirsavrmodibizonylatid(kontir_elsoEntities wkdcx, kontirsav a, int bizonylatid_new)
        {
            // Re-points every kontirsavr row that has the current bizonylatid of forras to
            // bizonylatid_new. forras itself is not changed, so it still holds the old id
            // afterwards.
            kontirsav forras;
            forras = a;
            var sorok = wkdcx.kontirsavr.Where(z => z.bizonylatid == forras.bizonylatid);
            foreach (var itm in sorok)
            {
                itm.bizonylatid = bizonylatid_new;
            }
            // Saving here also commits any other pending change on wkdcx, such as changes made
            // earlier by the FromBizonylat methods.
            wkdcx.SaveChanges();
            return true;
        }
    }
    #endregion
}
