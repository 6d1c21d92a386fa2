/*
 * Reads kontirsav and kontirsavr rows through an Entity Framework context and copies them field by
 * field into kontirsavdisplay rows, and totals signed devarf amounts from four transaction tables
 * plus penztarkeszlet with raw SQL. Each of the three list methods opens its own context from
 * ConnString, runs its LINQ query and maps every row, so the returned rows hold plain values once
 * the context is disposed. They differ in their filters, in ordering and in which fields they
 * fill. PBEgyenlegszamol opens no context of its own; it uses wkdc and adds its results into a
 * PBEgyenleg supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// Kontírsor Lista egy Bizonylatnak
        /// </summary>
        public List<kontirsavdisplay> GetAllKontirsavbizonylathoz(int bizonylatid, Int16 konyvtip, string jelleg, string pbiz)
        {
            // The context lives only for this call and is disposed when the method returns, after
            // the foreach has read every row, so the query must be fully enumerated here.
            using var wkdc = new kontir_elsoEntities(ConnString);
            List<kontirsavdisplay> osszeskontir = new List<kontirsavdisplay>();
            Int16 sorsz;

   
            // A null or empty jelleg switches off the s20 filter, so jelleg "" returns every row
            // with the given bizonylatid and konyvtip whatever its s20; konyvtip is widened to int
            // for the comparison.
            var KontirsavQuery = wkdc.kontirsav                
                                    .Where(x => x.bizonylatid == bizonylatid && x.konyvtip == (int)konyvtip && (string.IsNullOrEmpty(jelleg) == true || x.s20 == jelleg));

            // Rows are further limited to the given pbiz and ordered by kulcs, which fixes the
            // srsz numbering below; nev1 and nev2 are always empty strings here.
            var KontirsavQuery2 = KontirsavQuery.OrderBy(x => x.kulcs).Select(x => new { k = x, nev1 = string.Empty, nev2 = string.Empty }).Where(x => x.k.pbiz == pbiz);
            
            // Numbering starts at 1 and follows kulcs order: rows with kulcs 7, 3 and 9 get srsz
            // 2, 1 and 3.
            sorsz = 1;
            
            // The query runs against the database when this loop starts enumerating it.
            foreach (var kontirsav in KontirsavQuery2)
            {
                kontirsavdisplay ekontirsav = new kontirsavdisplay();
                ekontirsav.afagyujt = kontirsav.k.afagyujt;
                ekontirsav.afatipid = kontirsav.k.afatipid;
                ekontirsav.devrovnev = kontirsav.k.devrovnev;
                ekontirsav.bankid = kontirsav.k.bankid;
                ekontirsav.rogzdat = kontirsav.k.rogzdat;
                ekontirsav.vegleges = kontirsav.k.vegleges;
                ekontirsav.bizonylatid = kontirsav.k.bizonylatid;
                ekontirsav.kipontoz = kontirsav.k.kipontoz;
                ekontirsav.sorszam = kontirsav.k.sorszam;
                ekontirsav.kruserid = kontirsav.k.kruserid;
                ekontirsav.valos = kontirsav.k.valos;
                ekontirsav.hivjell = kontirsav.k.hivjell;
                ekontirsav.afabais = kontirsav.k.afabais;
                ekontirsav.pbiz = kontirsav.k.pbiz;
                ekontirsav.fdat = kontirsav.k.fdat;
                ekontirsav.devarf = kontirsav.k.devarf;
                ekontirsav.arfolyam = kontirsav.k.arfolyam;
                ekontirsav.afadat = kontirsav.k.afadat;
                ekontirsav.kerekit = kontirsav.k.kerekit;
                ekontirsav.devnetto = kontirsav.k.devnetto;
                ekontirsav.devafa = kontirsav.k.devafa;
                ekontirsav.devertek = kontirsav.k.devertek;
                ekontirsav.s95 = kontirsav.k.s95;
                ekontirsav.s90 = kontirsav.k.s90;
                ekontirsav.s85 = kontirsav.k.s85;
                ekontirsav.partnerid = kontirsav.k.partnerid;
                ekontirsav.s70 = kontirsav.k.s70;
                ekontirsav.s65 = kontirsav.k.s65;
                ekontirsav.s60 = kontirsav.k.s60;
                ekontirsav.s55 = kontirsav.k.s55;
                ekontirsav.s50 = kontirsav.k.s50;
                ekontirsav.s45 = kontirsav.k.s45;
                // s40 and s35 are the only strings normalised here: a null becomes "" and
                // surrounding whitespace is removed, while every other field is assigned
                // unchanged.
                ekontirsav.s40 = (kontirsav.k.s40 ?? string.Empty).Trim();
                ekontirsav.s35 = (kontirsav.k.s35 ?? string.Empty).Trim();
                ekontirsav.s30 = kontirsav.k.s30;
                ekontirsav.s27 = kontirsav.k.s27;
                ekontirsav.s25 = kontirsav.k.s25;
                ekontirsav.s20 = kontirsav.k.s20;
                ekontirsav.s05 = kontirsav.k.s05;
                ekontirsav.sorazonosito = kontirsav.k.sorazonosito;
                ekontirsav.programkod = kontirsav.k.programkod;
                ekontirsav.fiokkod = kontirsav.k.fiokkod;
                ekontirsav.konyvtip = kontirsav.k.konyvtip;
                ekontirsav.kulcs = kontirsav.k.kulcs;
                ekontirsav.idoszak_azonosito = kontirsav.k.idoszak_azonosito;
                // Because nev1 and nev2 are always empty, this evaluates ("" + " " + "").Trim(),
                // so pnev is always "" in this method.
                ekontirsav.pnev = (kontirsav.nev1 + " " + kontirsav.nev2).Trim();
                // For devrovnev "HUF" netto takes s65 and brutto takes s60; for any other value,
                // including "huf" since the comparison is exact, they take devnetto and devertek.
                // Convert.ToDecimal turns a null into 0.
                ekontirsav.netto = kontirsav.k.devrovnev == "HUF" ? Convert.ToDecimal(kontirsav.k.s65) : Convert.ToDecimal(kontirsav.k.devnetto);
                ekontirsav.brutto = kontirsav.k.devrovnev == "HUF" ? Convert.ToDecimal(kontirsav.k.s60) : Convert.ToDecimal(kontirsav.k.devertek);
                // Post-increment stores the current number and then advances sorsz for the next
                // row.
                ekontirsav.srsz = sorsz++;
                ekontirsav.kereszt = 1;
                osszeskontir.Add(ekontirsav);
            }

            // When nothing matches, the result is an empty list, not null.
            return osszeskontir;
        }

        /// <summary>
        /// Kontírsor Lista egy Archiv bizonylatnak
        /// </summary>
        public List<kontirsavdisplay> GetAllKontirsavbizonylathozArchiv(int bizonylatid, Int16 konyvtip, string jelleg)
        {
            using var wkdc = new kontir_elsoEntities(ConnString);
            List<kontirsavdisplay> osszeskontir = new List<kontirsavdisplay>();

            // Same bizonylatid, konyvtip and optional jelleg filter as
            // GetAllKontirsavbizonylathoz, but with no pbiz restriction.
            var KontirsavQuery = wkdc.kontirsav
                                    .Where(x => x.bizonylatid == bizonylatid && x.konyvtip == (int)konyvtip && (string.IsNullOrEmpty(jelleg) == true || x.s20 == jelleg));

            // There is no OrderBy here, so rows arrive in whatever order the database returns, and
            // that order is not guaranteed to be the same between calls.
            var KontirsavQuery2 = KontirsavQuery.Select(x => new { k = x, nev1 = string.Empty, nev2 = string.Empty });
            
            foreach (var kontirsav in KontirsavQuery2)
            {
                kontirsavdisplay ekontirsav = new kontirsavdisplay();
                ekontirsav.afagyujt = kontirsav.k.afagyujt;
                ekontirsav.afatipid = kontirsav.k.afatipid;
                ekontirsav.devrovnev = kontirsav.k.devrovnev;
                ekontirsav.bankid = kontirsav.k.bankid;
                ekontirsav.rogzdat = kontirsav.k.rogzdat;
                ekontirsav.vegleges = kontirsav.k.vegleges;
                ekontirsav.bizonylatid = kontirsav.k.bizonylatid;
                ekontirsav.kipontoz = kontirsav.k.kipontoz;
                ekontirsav.sorszam = kontirsav.k.sorszam;
                ekontirsav.kruserid = kontirsav.k.kruserid;
                ekontirsav.valos = kontirsav.k.valos;
                ekontirsav.hivjell = kontirsav.k.hivjell;
                ekontirsav.afabais = kontirsav.k.afabais;
                ekontirsav.pbiz = kontirsav.k.pbiz;
                ekontirsav.fdat = kontirsav.k.fdat;
                ekontirsav.devarf = kontirsav.k.devarf;
                ekontirsav.arfolyam = kontirsav.k.arfolyam;
                ekontirsav.afadat = kontirsav.k.afadat;
                ekontirsav.kerekit = kontirsav.k.kerekit;
                ekontirsav.devnetto = kontirsav.k.devnetto;
                ekontirsav.devafa = kontirsav.k.devafa;
                ekontirsav.devertek = kontirsav.k.devertek;
                ekontirsav.s95 = kontirsav.k.s95;
                ekontirsav.s90 = kontirsav.k.s90;
                ekontirsav.s85 = kontirsav.k.s85;
                ekontirsav.partnerid = kontirsav.k.partnerid;
                ekontirsav.s70 = kontirsav.k.s70;
                ekontirsav.s65 = kontirsav.k.s65;
                ekontirsav.s60 = kontirsav.k.s60;
                ekontirsav.s55 = kontirsav.k.s55;
                ekontirsav.s50 = kontirsav.k.s50;
                ekontirsav.s45 = kontirsav.k.s45;
                ekontirsav.s40 = (kontirsav.k.s40 ?? string.Empty).Trim();
                ekontirsav.s35 = (kontirsav.k.s35 ?? string.Empty).Trim();
                ekontirsav.s30 = kontirsav.k.s30;
                ekontirsav.s27 = kontirsav.k.s27;
                ekontirsav.s25 = kontirsav.k.s25;
                ekontirsav.s20 = kontirsav.k.s20;
                ekontirsav.s05 = kontirsav.k.s05;
                ekontirsav.sorazonosito = kontirsav.k.sorazonosito;
                ekontirsav.programkod = kontirsav.k.programkod;
                ekontirsav.fiokkod = kontirsav.k.fiokkod;
                ekontirsav.konyvtip = kontirsav.k.konyvtip;
                ekontirsav.kulcs = kontirsav.k.kulcs;
                ekontirsav.idoszak_azonosito = kontirsav.k.idoszak_azonosito;
                // pnev is always "" for the same reason as in GetAllKontirsavbizonylathoz.
                ekontirsav.pnev = (kontirsav.nev1 + " " + kontirsav.nev2).Trim();
                ekontirsav.netto = kontirsav.k.devrovnev == "HUF" ? Convert.ToDecimal(kontirsav.k.s65) : Convert.ToDecimal(kontirsav.k.devnetto);
                ekontirsav.brutto = kontirsav.k.devrovnev == "HUF" ? Convert.ToDecimal(kontirsav.k.s60) : Convert.ToDecimal(kontirsav.k.devertek);
                // srsz is never assigned in this method, so it keeps the default value of
                // kontirsavdisplay.
                ekontirsav.kereszt = 1;
                osszeskontir.Add(ekontirsav);
            }

            return osszeskontir;
        }

        /// <summary>
        /// Kontírsor Lista egy Bizonylatnak (Kontírsav+Kontírsavr)
        /// </summary>
        public List<kontirsavdisplay> GetAllKontirsavpluszkontirsavrbizonylathoz(int bizonylatid)
        {
            using var wkdc = new kontir_elsoEntities(ConnString);
            List<kontirsavdisplay> osszeskontir = new List<kontirsavdisplay>();

            // bizonylatid is the only filter here, so every konyvtip and every s20 value is
            // included.
            var KontirsavQuery = wkdc.kontirsav
                                    .Where(x => x.bizonylatid == bizonylatid);


            var KontirsavQuery2 = KontirsavQuery.Select(x => new { k = x, nev1 = string.Empty, nev2 = string.Empty });

            // All kontirsav rows are added first and all kontirsavr rows after them, and neither
            // query is ordered. Only a subset of fields is filled, so netto, srsz, pnev and the
            // rest keep their defaults.
            foreach (var kontirsav in KontirsavQuery2)
            {
                kontirsavdisplay ekontirsav = new kontirsavdisplay();
                // veglegesdispl tells the two sources apart: "Igen" for kontirsav rows, "Nem" for
                // kontirsavr rows.
                ekontirsav.veglegesdispl = "Igen";
                // A null konyvtip reaches KonyvtipToString as 0 through GetValueOrDefault.
                ekontirsav.konyvtipdispl = strproc.KonyvtipToString(kontirsav.k.konyvtip.GetValueOrDefault());
                ekontirsav.afagyujt = kontirsav.k.afagyujt;
                ekontirsav.devrovnev = kontirsav.k.devrovnev;
                ekontirsav.devnetto = kontirsav.k.devnetto;
                ekontirsav.devafa = kontirsav.k.devafa;
                ekontirsav.devertek = kontirsav.k.devertek;
                ekontirsav.s50 = kontirsav.k.s50;
                ekontirsav.s30 = kontirsav.k.s30;
                // s25 and s27 are swapped when Eleme_e returns true for konyvtip and {1, 2} and
                // s20 is exactly "JÓ". Both lines read the source row, not the display row, so the
                // second assignment does not undo the first. For example, s25 "A" and s27 "B" are
                // shown as s25 "B" and s27 "A".
                ekontirsav.s27 = strproc.Eleme_e(kontirsav.k.konyvtip.GetValueOrDefault(), new int[] { 1, 2 }) && kontirsav.k.s20 == "JÓ" ? kontirsav.k.s25 : kontirsav.k.s27; ;
                ekontirsav.s25 = strproc.Eleme_e(kontirsav.k.konyvtip.GetValueOrDefault(), new int[] { 1, 2 }) && kontirsav.k.s20 == "JÓ" ? kontirsav.k.s27 : kontirsav.k.s25; ;
                ekontirsav.s20 = kontirsav.k.s20;
                ekontirsav.fiokkod = kontirsav.k.fiokkod;
                ekontirsav.brutto = kontirsav.k.devrovnev == "HUF" ? Convert.ToDecimal(kontirsav.k.s60) : Convert.ToDecimal(kontirsav.k.devertek);
                osszeskontir.Add(ekontirsav);
            }



            
            // The same projection is repeated for kontirsavr on the same context, which is still
            // open.
            var KontirsavrQueryr = wkdc.kontirsavr
                                  .Where(x => x.bizonylatid == bizonylatid);

            var KontirsavQueryr2 = KontirsavrQueryr.Select(x => new { k = x, nev1 = string.Empty, nev2 = string.Empty });

            foreach (var kontirsav in KontirsavQueryr2)
            {
                kontirsavdisplay ekontirsav = new kontirsavdisplay();
                ekontirsav.veglegesdispl = "Nem";
                ekontirsav.konyvtipdispl = strproc.KonyvtipToString(kontirsav.k.konyvtip.GetValueOrDefault());
                ekontirsav.afagyujt = kontirsav.k.afagyujt;
                ekontirsav.devrovnev = kontirsav.k.devrovnev;
                ekontirsav.devnetto = kontirsav.k.devnetto;
                ekontirsav.devafa = kontirsav.k.devafa;
                ekontirsav.devertek = kontirsav.k.devertek;
                ekontirsav.s50 = kontirsav.k.s50;
                ekontirsav.s30 = kontirsav.k.s30;
                // Same s25/s27 swap rule as for the kontirsav rows.
                ekontirsav.s27 = strproc.Eleme_e(kontirsav.k.konyvtip.GetValueOrDefault(), new int[] { 1, 2 }) && kontirsav.k.s20 == "JÓ" ? kontirsav.k.s25 : kontirsav.k.s27; ;
                ekontirsav.s25 = strproc.Eleme_e(kontirsav.k.konyvtip.GetValueOrDefault(), new int[] { 1, 2 }) && kontirsav.k.s20 == "JÓ" ? kontirsav.k.s27 : kontirsav.k.s25; ;
                ekontirsav.s20 = kontirsav.k.s20;
                ekontirsav.fiokkod = kontirsav.k.fiokkod;
                ekontirsav.brutto = kontirsav.k.devrovnev == "HUF" ? Convert.ToDecimal(kontirsav.k.s60) : Convert.ToDecimal(kontirsav.k.devertek);
                osszeskontir.Add(ekontirsav);
            }

            return osszeskontir;
        }

        /// <summary>
        /// Adds to egyi.T and egyi.K the signed devarf totals for fsz from banktetel, banktetelf,
        /// penztartetel and penztartetelf, plus the penztarkeszlet total of period iid, using one
        /// query of five UNION ALL parts.
        /// </summary>
        public void PBEgyenlegszamol(PBEgyenleg egyi, Int32 iid, string fsz)
        {
            string sqlstr = string.Empty;
            // icsop is "K" when strproc.Penztarvagybank_e returns true for fsz,
            // PenztaradatLists.caroly, iid and "", and "T" otherwise; only these two letters are
            // ever concatenated into the SQL text.
            string icsop = (strproc.Penztarvagybank_e(fsz, PenztaradatLists.caroly, iid, "")) ? "K" : "T";
            sqlstr = sqlstr + "SELECT  1 as nsz,";
            // For T, a row counts as +devarf when szamlaszam equals @fsz and as -devarf otherwise.
            // With icsop T only rows whose pbiz starts with @fsz contribute; with K only rows
            // whose pbiz does not. For example, with icsop T and fsz X, a row with pbiz X1,
            // szamlaszam X and devarf 100 adds 100 to T, while a row with pbiz Y1, szamlaszam Z,
            // szamlaszamell X and devarf -30 adds 0.
            sqlstr = sqlstr + "isnull(SUM(case left(pbiz,1) when @fsz then (case '" + icsop + "' when 'T' then case szamlaszam when @fsz then devarf else devarf*-1     end else 0 end) else (case '" + icsop + "' when 'T' then 0 else case szamlaszam when @fsz then devarf else devarf*-1  end end) end ),0) As T,";
            // K applies the same sign rule to every selected row, whatever its pbiz or icsop: in
            // the example above K gets +100 and +30.
            sqlstr = sqlstr + "isnull(SUM(case szamlaszam when @fsz then devarf else devarf*-1    end ),0) As K ";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "from banktetel ";
            sqlstr = sqlstr + Environment.NewLine;
            // Both OR branches carry the same account test, so together they select rows where
            // szamlaszam is @fsz, or where szamlaszamell is @fsz and devarf is negative. A row
            // with a null pbiz fails both left(pbiz,1) comparisons and is left out.
            sqlstr = sqlstr + "Where (left(pbiz,1) = @fsz AND (szamlaszam = @fsz OR (szamlaszamell = @fsz and devarf<0))) OR (left(pbiz,1) <> @fsz AND (szamlaszam = @fsz OR (szamlaszamell = @fsz and devarf<0)))";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "Union all";
            sqlstr = sqlstr + Environment.NewLine;
            // Parts 2 to 4 repeat the same expressions over banktetelf, penztartetel and
            // penztartetelf; nsz only numbers the parts.
            sqlstr = sqlstr + "SELECT  2 as nsz,";
            sqlstr = sqlstr + "isnull(SUM(case left(pbiz,1) when @fsz then (case '" + icsop + "' when 'T' then case szamlaszam when @fsz then devarf else devarf*-1     end else 0 end) else (case '" + icsop + "' when 'T' then 0 else case szamlaszam when @fsz then devarf else devarf*-1  end end) end ),0) As T,";
            sqlstr = sqlstr + "isnull(SUM(case szamlaszam when @fsz then devarf else devarf*-1    end ),0) As K ";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "from banktetelf ";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "Where (left(pbiz,1) = @fsz AND (szamlaszam = @fsz OR (szamlaszamell = @fsz and devarf<0))) OR (left(pbiz,1) <> @fsz AND (szamlaszam = @fsz OR (szamlaszamell = @fsz and devarf<0)))";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "Union all";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "SELECT  3 as nsz,";
            sqlstr = sqlstr + "isnull(SUM(case left(pbiz,1) when @fsz then (case '" + icsop + "' when 'T' then case szamlaszam when @fsz then devarf else devarf*-1     end else 0 end) else (case '" + icsop + "' when 'T' then 0 else case szamlaszam when @fsz then devarf else devarf*-1  end end) end ),0) As T,";
            sqlstr = sqlstr + "isnull(SUM(case szamlaszam when @fsz then devarf else devarf*-1    end ),0) As K ";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "from penztartetel ";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "Where (left(pbiz,1) = @fsz AND (szamlaszam = @fsz OR (szamlaszamell = @fsz and devarf<0))) OR (left(pbiz,1) <> @fsz AND (szamlaszam = @fsz OR (szamlaszamell = @fsz and devarf<0)))";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "Union all";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "SELECT  4 as nsz,";
            sqlstr = sqlstr + "isnull(SUM(case left(pbiz,1) when @fsz then (case '" + icsop + "' when 'T' then case szamlaszam when @fsz then devarf else devarf*-1     end else 0 end) else (case '" + icsop + "' when 'T' then 0 else case szamlaszam when @fsz then devarf else devarf*-1  end end) end ),0) As T,";
            sqlstr = sqlstr + "isnull(SUM(case szamlaszam when @fsz then devarf else devarf*-1    end ),0) As K ";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "from penztartetelf ";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "Where (left(pbiz,1) = @fsz AND (szamlaszam = @fsz OR (szamlaszamell = @fsz and devarf<0))) OR (left(pbiz,1) <> @fsz AND (szamlaszam = @fsz OR (szamlaszamell = @fsz and devarf<0)))";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "Union all";
            sqlstr = sqlstr + Environment.NewLine;
            // The fifth part adds nothing to T and adds to K the summed kesz of period iid.
            sqlstr = sqlstr + "SELECT  5 as nsz,";
            sqlstr = sqlstr + " 0 As T, ";
            sqlstr = sqlstr + "isnull(Sum(penztarkeszlet.kesz),0) as K ";
            sqlstr = sqlstr + Environment.NewLine;
            sqlstr = sqlstr + "from penztarkeszlet ";
            sqlstr = sqlstr + Environment.NewLine;
            // iid is an int, so its text form holds only digits and an optional minus sign.
            sqlstr = sqlstr + "Where idoszak_azonosito = " + iid.ToString();
          

            // Each part aggregates without GROUP BY and wraps its sums in isnull, so the query
            // returns five rows even when no table has a match, each holding 0 rather than NULL. A
            // null fsz is sent as "" so the parameter always has a value, and the query runs on
            // wkdc when the loop enumerates it.
            var PBEgyenlegQuery = wkdc.Database.SqlQuery<PBEgyenleg>(sqlstr, new SqlParameter("@fsz", fsz ?? string.Empty));
            // The five rows are added to T and K, as in PBEgyenlegszamol_rogzitobol, so the caller
            // starts them at zero or at a carried-forward balance.
            foreach (PBEgyenleg ekontirsav in PBEgyenlegQuery)
            {
                egyi.T += ekontirsav.T;
                egyi.K += ekontirsav.K;
            }
        }

    }
}
