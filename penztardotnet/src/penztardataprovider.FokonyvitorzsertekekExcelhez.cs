/*
 * Builds and runs a raw SQL query over dbo.FOKONYVITOR rows and returns them as fokonyvitorzsertek
 * objects, filtered by the values in a Listaparams object. When none of the three filter flags is
 * set, the query reads the table directly. Otherwise it narrows the rows with inner-joined ID
 * subqueries over date, MSZAM and code ranges, and it replaces the devizaarf column with a sum
 * computed from dbo.FOKONYVRESZLET rows. Both query shapes share the same export-status and
 * per-user filter and the same ordering. The values reach SQL Server through named SqlParameter
 * objects, and the query runs on the caller's context, or on the instance field wkdc when the
 * caller passes none.
 */
using System.Linq;
using System.Data.Entity.Core.EntityClient;
using System;
using System.Windows;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Windows.Forms;

namespace penztardotnet
{
public partial class penztardataprovider
{
    /// <summary>
    /// Returns one fokonyvitorzsertek per matching FOKONYVITOR row, in mehet, MSZAM, ID order, or
    /// an empty list when nothing matches. par must not be null, because its flags are read with no
    /// null check.
    /// </summary>
    public List<fokonyvitorzsertek> GettAllFokonyvitorzsertekHavibontasbanExcelhez(kontir_elsoEntities wkdcx, Listaparams par)
    {
        // A null wkdcx makes the query run on this instance's wkdc context instead of a
        // caller-supplied one.
        kontir_elsoEntities wkdc1 = wkdcx ?? wkdc;
        // The SQL text grows by appending fragments to wstr. Each fragment ends in a space or
        // newline, so adjacent keywords and identifiers never run together.
        string wstr = string.Empty;
        // The simple query is used only when all three flags are false. Setting any one flag
        // switches to the joined query, even if its tipus value is neither 1 nor 2 and so adds no
        // ID join.
        if (par.mkell == false && par.khkell == false && par.kvkell == false)
        {
            // This column list matches the one in the joined query, except that devizaarf is read
            // straight from the stored FOKONYVITOR column here.
            wstr+="SELECT F2.ID, " + Environment.NewLine;
            wstr+="honate, " + Environment.NewLine;
            wstr+="TOLTODIKE, " + Environment.NewLine;
            wstr+="Honap, " + Environment.NewLine;
            wstr+="Forintnem, " + Environment.NewLine;
            wstr+="csrogz, " + Environment.NewLine;
            wstr+="rogzido, " + Environment.NewLine;
            wstr+="daliaz, " + Environment.NewLine;
            wstr+="elsodatum, " + Environment.NewLine;
            wstr+="utolsodat, " + Environment.NewLine;
            wstr+="kdatum, " + Environment.NewLine;
            wstr+="kbizonylat, " + Environment.NewLine;
            wstr+="ksorszam, " + Environment.NewLine;
            wstr+="kkonyvtip, " + Environment.NewLine;
            wstr+="dnem, " + Environment.NewLine;
            wstr+="dkonyvtip, " + Environment.NewLine;
            wstr+="dswdatum, " + Environment.NewLine;
            wstr+="dbizonylat, " + Environment.NewLine;
            wstr+="dsorszam, " + Environment.NewLine;
            wstr+="dmlt, " + Environment.NewLine;
            wstr+="dteljmlt, " + Environment.NewLine;
            wstr+="afakulcs, " + Environment.NewLine;
            wstr+="irany, " + Environment.NewLine;
            wstr+="cscime1, " + Environment.NewLine;
            wstr+="cscime2, " + Environment.NewLine;
            wstr+="cscime3, " + Environment.NewLine;
            wstr+="dscime1, " + Environment.NewLine;
            wstr+="dscime2, " + Environment.NewLine;
            wstr+="dscime3, " + Environment.NewLine;
            wstr+="tol, " + Environment.NewLine;
            wstr+="ig, " + Environment.NewLine;
            wstr+="mtippa, " + Environment.NewLine;
            wstr+="mszammaxa, " + Environment.NewLine;
            wstr+="mszamminb, " + Environment.NewLine;
            wstr+="mszamtol, " + Environment.NewLine;
            wstr+="mszamig, " + Environment.NewLine;
            wstr+="ktgtol, " + Environment.NewLine;
            wstr+="ktgig, " + Environment.NewLine;
            wstr+="mtervezet, " + Environment.NewLine;
            wstr+="fo_mkod_kod_to, " + Environment.NewLine;
            wstr+="fo_mkod_kod_ig, " + Environment.NewLine;
            wstr+="fo_kth1_kod_to, " + Environment.NewLine;
            wstr+="fo_kth1_kod_ig, " + Environment.NewLine;
            wstr+="fo_kth2_kod_to, " + Environment.NewLine;
            wstr+="fo_kth2_kod_ig, " + Environment.NewLine;
            wstr+="fo_msz_to, " + Environment.NewLine;
            wstr+="fo_msz_ig, " + Environment.NewLine;
            wstr+="fo_ktg_to, " + Environment.NewLine;
            wstr+="fo_ktg_ig, " + Environment.NewLine;
            wstr+="fo_dave_to, " + Environment.NewLine;
            wstr+="fo_dave_ig, " + Environment.NewLine;
            wstr+="fo_dstp_to, " + Environment.NewLine;
            wstr+="fo_dstp_ig, " + Environment.NewLine;
            wstr+="kosszeg, " + Environment.NewLine;
            wstr+="kkell, " + Environment.NewLine;
            wstr+="KTIPUSA, " + Environment.NewLine;
            wstr+="MTIPUSA, " + Environment.NewLine;
            wstr+="ktipusa2, " + Environment.NewLine;
            wstr+="KKOD, " + Environment.NewLine;
            wstr+="kty, " + Environment.NewLine;
            wstr+="kpu, " + Environment.NewLine;
            wstr+="khid, " + Environment.NewLine;
            wstr+="KMEGNEV, " + Environment.NewLine;
            wstr+="mmegnev, " + Environment.NewLine;
            wstr+="khmegnev, " + Environment.NewLine;
            wstr+="SZOVEG, " + Environment.NewLine;
            wstr+="FOKONYV_FORG_ALLAPOT, " + Environment.NewLine;
            wstr+="kkategoria, " + Environment.NewLine;
            wstr+="k_fo_eredet, " + Environment.NewLine;
            wstr+="DTIPUSA, " + Environment.NewLine;
            wstr+="devizanem, " + Environment.NewLine;
            wstr+="devizaarf, " + Environment.NewLine;
            wstr+="CSBIZONYLAT " + Environment.NewLine;
            // In this shape the rows are not limited by par's date, MSZAM or code ranges; only the
            // two WHERE conditions below apply.
            wstr+="FROM dbo.FOKONYVITOR AS F2 " + Environment.NewLine;
            // A @listakod of '-1' turns off the EXPORT_STATUS test; any other value keeps only
            // rows whose EXPORT_STATUS equals it. For example, '-1' lists every status, while '2'
            // lists only status 2.
            wstr+=" WHERE (@listakod = '-1' OR(F2.EXPORT_STATUS = @listakod)) " + Environment.NewLine;
            // Both parameters carry the same kruserid. A user whose kruserid is 0 therefore sees
            // rows of every KONTEROZO, while kruserid 7 sees only rows with KONTEROZO 7.
            wstr+="AND (@admin_kruserid = '0' OR(KONTEROZO = @kontero_filter)) " + Environment.NewLine;
            wstr+="ORDER BY mehet, MSZAM, ID " + Environment.NewLine;
        }
        else
        {
            // Same columns as the simple query, apart from devizaarf, which comes from the T2
            // aggregate and so reflects only the filtered detail rows.
            wstr+="SELECT F2.ID,  " + Environment.NewLine;
            wstr+="honate, " + Environment.NewLine;
            wstr+="TOLTODIKE, " + Environment.NewLine;
            wstr+="Honap, " + Environment.NewLine;
            wstr+="Forintnem, " + Environment.NewLine;
            wstr+="csrogz, " + Environment.NewLine;
            wstr+="rogzido, " + Environment.NewLine;
            wstr+="daliaz, " + Environment.NewLine;
            wstr+="elsodatum, " + Environment.NewLine;
            wstr+="utolsodat, " + Environment.NewLine;
            wstr+="kdatum, " + Environment.NewLine;
            wstr+="kbizonylat, " + Environment.NewLine;
            wstr+="ksorszam, " + Environment.NewLine;
            wstr+="kkonyvtip, " + Environment.NewLine;
            wstr+="dnem, " + Environment.NewLine;
            wstr+="dkonyvtip, " + Environment.NewLine;
            wstr+="dswdatum, " + Environment.NewLine;
            wstr+="dbizonylat, " + Environment.NewLine;
            wstr+="dsorszam, " + Environment.NewLine;
            wstr+="dmlt, " + Environment.NewLine;
            wstr+="dteljmlt, " + Environment.NewLine;
            wstr+="afakulcs, " + Environment.NewLine;
            wstr+="irany, " + Environment.NewLine;
            wstr+="cscime1, " + Environment.NewLine;
            wstr+="cscime2, " + Environment.NewLine;
            wstr+="cscime3, " + Environment.NewLine;
            wstr+="dscime1, " + Environment.NewLine;
            wstr+="dscime2, " + Environment.NewLine;
            wstr+="dscime3, " + Environment.NewLine;
            wstr+="tol, " + Environment.NewLine;
            wstr+="ig, " + Environment.NewLine;
            wstr+="mtippa, " + Environment.NewLine;
            wstr+="mszammaxa, " + Environment.NewLine;
            wstr+="mszamminb, " + Environment.NewLine;
            wstr+="mszamtol, " + Environment.NewLine;
            wstr+="mszamig, " + Environment.NewLine;
            wstr+="ktgtol, " + Environment.NewLine;
            wstr+="ktgig, " + Environment.NewLine;
            wstr+="mtervezet, " + Environment.NewLine;
            wstr+="fo_mkod_kod_to, " + Environment.NewLine;
            wstr+="fo_mkod_kod_ig, " + Environment.NewLine;
            wstr+="fo_kth1_kod_to, " + Environment.NewLine;
            wstr+="fo_kth1_kod_ig, " + Environment.NewLine;
            wstr+="fo_kth2_kod_to, " + Environment.NewLine;
            wstr+="fo_kth2_kod_ig, " + Environment.NewLine;
            wstr+="fo_msz_to, " + Environment.NewLine;
            wstr+="fo_msz_ig, " + Environment.NewLine;
            wstr+="fo_ktg_to, " + Environment.NewLine;
            wstr+="fo_ktg_ig, " + Environment.NewLine;
            wstr+="fo_dave_to, " + Environment.NewLine;
            wstr+="fo_dave_ig, " + Environment.NewLine;
            wstr+="fo_dstp_to, " + Environment.NewLine;
            wstr+="fo_dstp_ig, " + Environment.NewLine;
            wstr+="kosszeg, " + Environment.NewLine;
            wstr+="kkell, " + Environment.NewLine;
            wstr+="KTIPUSA, " + Environment.NewLine;
            wstr+="MTIPUSA, " + Environment.NewLine;
            wstr+="ktipusa2, " + Environment.NewLine;
            wstr+="KKOD, " + Environment.NewLine;
            wstr+="kty, " + Environment.NewLine;
            wstr+="kpu, " + Environment.NewLine;
            wstr+="khid, " + Environment.NewLine;
            wstr+="KMEGNEV, " + Environment.NewLine;
            wstr+="mmegnev, " + Environment.NewLine;
            wstr+="khmegnev, " + Environment.NewLine;
            wstr+="SZOVEG, " + Environment.NewLine;
            wstr+="FOKONYV_FORG_ALLAPOT, " + Environment.NewLine;
            wstr+="kkategoria, " + Environment.NewLine;
            wstr+="k_fo_eredet, " + Environment.NewLine;
            wstr+="DTIPUSA, " + Environment.NewLine;
            wstr+="devizanem, " + Environment.NewLine;
            // Because T2 is left-joined, this value is NULL for a header that has no qualifying
            // detail row.
            wstr+="T2.devizaarf, " + Environment.NewLine;
            wstr+="CSBIZONYLAT " + Environment.NewLine;
            wstr+="FROM dbo.FOKONYVITOR AS F2 " + Environment.NewLine;
            // Each ID subquery keeps FOKONYVITOR IDs whose HONATE date, integer MSZAM, FO_MKOD_KOD
            // and one KTH code all lie inside inclusive ranges from par. GROUP BY ID returns each
            // ID once, so the inner join can drop F2 rows but never duplicates them.
            if (par.mkell)
            {
                // mtipus 1 tests the @koltsegviselotol to @koltsegviseloig range against
                // FO_KTH1_KOD, and mtipus 2 tests it against FO_KTH2_KOD. Any other mtipus adds no
                // join.
                if (par.mtipus == 1)
                {
                    // CONVERT(DATE, ...) drops the time of day, so a HONATE at 15:30 on the @ig
                    // day still passes the upper bound.
                    wstr+=" INNER JOIN( SELECT FOKONYVITOR.ID FROM dbo.FOKONYVITOR WHERE(((CONVERT(DATE, FOKONYVITOR.HONATE)) >= @tol)) AND((CONVERT(DATE, FOKONYVITOR.HONATE)) <= @ig) AND Convert(INT, FOKONYVITOR.MSZAM) >= @Mszamtol AND Convert(INT, FOKONYVITOR.MSZAM) <= @Mszamig AND FOKONYVITOR.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVITOR.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVITOR.FO_KTH1_KOD >= @koltsegviselotol AND FOKONYVITOR.FO_KTH1_KOD <= @koltsegviseloig GROUP BY FOKONYVITOR.ID) AS T ON F2.ID = T.ID" + Environment.NewLine;
                }
                if (par.mtipus == 2)
                {
                    wstr+="INNER JOIN( SELECT FOKONYVITOR.ID FROM dbo.FOKONYVITOR WHERE(((CONVERT(DATE, FOKONYVITOR.HONATE)) >= @tol)) AND((CONVERT(DATE, FOKONYVITOR.HONATE)) <= @ig) AND Convert(INT, FOKONYVITOR.MSZAM) >= @Mszamtol AND Convert(INT, FOKONYVITOR.MSZAM) <= @Mszamig AND FOKONYVITOR.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVITOR.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVITOR.FO_KTH2_KOD >= @koltsegviselotol AND FOKONYVITOR.FO_KTH2_KOD <= @koltsegviseloig GROUP BY FOKONYVITOR.ID) AS T ON F2.ID = T.ID" + Environment.NewLine;
                }
            }
            // The khkell and kvkell filters use the same subquery shapes, chosen by khtipus and
            // kvtipus, under their own aliases TKH and TKV so that they can join beside T.
            if (par.khkell)
            {
                if (par.khtipus == 1)
                {
                    wstr+="INNER JOIN( SELECT FOKONYVITOR.ID FROM dbo.FOKONYVITOR WHERE(((CONVERT(DATE, FOKONYVITOR.HONATE)) >= @tol)) AND((CONVERT(DATE, FOKONYVITOR.HONATE)) <= @ig) AND Convert(INT, FOKONYVITOR.MSZAM) >= @Mszamtol AND Convert(INT, FOKONYVITOR.MSZAM) <= @Mszamig AND FOKONYVITOR.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVITOR.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVITOR.FO_KTH1_KOD >= @koltsegviselotol AND FOKONYVITOR.FO_KTH1_KOD <= @koltsegviseloig GROUP BY FOKONYVITOR.ID) AS TKH ON F2.ID = TKH.ID" + Environment.NewLine;
                }
                if (par.khtipus == 2)
                {
                    wstr+="INNER JOIN( SELECT FOKONYVITOR.ID FROM dbo.FOKONYVITOR WHERE(((CONVERT(DATE, FOKONYVITOR.HONATE)) >= @tol)) AND((CONVERT(DATE, FOKONYVITOR.HONATE)) <= @ig) AND Convert(INT, FOKONYVITOR.MSZAM) >= @Mszamtol AND Convert(INT, FOKONYVITOR.MSZAM) <= @Mszamig AND FOKONYVITOR.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVITOR.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVITOR.FO_KTH2_KOD >= @koltsegviselotol AND FOKONYVITOR.FO_KTH2_KOD <= @koltsegviseloig GROUP BY FOKONYVITOR.ID) AS TKH ON F2.ID = TKH.ID" + Environment.NewLine;
                }
            }
            // When several flags are set, their joins stack, so a row must pass every subquery.
            // With tipus values 1 and 2 together, both FO_KTH1_KOD and FO_KTH2_KOD must lie in the
            // same @koltsegviselotol to @koltsegviseloig range.
            if (par.kvkell)
            {
                if (par.kvtipus == 1)
                {
                    wstr+="INNER JOIN( SELECT FOKONYVITOR.ID FROM dbo.FOKONYVITOR WHERE(((CONVERT(DATE, FOKONYVITOR.HONATE)) >= @tol)) AND((CONVERT(DATE, FOKONYVITOR.HONATE)) <= @ig) AND Convert(INT, FOKONYVITOR.MSZAM) >= @Mszamtol AND Convert(INT, FOKONYVITOR.MSZAM) <= @Mszamig AND FOKONYVITOR.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVITOR.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVITOR.FO_KTH1_KOD >= @koltsegviselotol AND FOKONYVITOR.FO_KTH1_KOD <= @koltsegviseloig GROUP BY FOKONYVITOR.ID) AS TKV ON F2.ID = TKV.ID" + Environment.NewLine;
                }
                if (par.kvtipus == 2)
                {
                    wstr+="INNER JOIN( SELECT FOKONYVITOR.ID FROM dbo.FOKONYVITOR WHERE(((CONVERT(DATE, FOKONYVITOR.HONATE)) >= @tol)) AND((CONVERT(DATE, FOKONYVITOR.HONATE)) <= @ig) AND Convert(INT, FOKONYVITOR.MSZAM) >= @Mszamtol AND Convert(INT, FOKONYVITOR.MSZAM) <= @Mszamig AND FOKONYVITOR.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVITOR.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVITOR.FO_KTH2_KOD >= @koltsegviselotol AND FOKONYVITOR.FO_KTH2_KOD <= @koltsegviseloig GROUP BY FOKONYVITOR.ID) AS TKV ON F2.ID = TKV.ID" + Environment.NewLine;
                }
            }
            // T2 sums the detail rows for each FOKONYVITOR ID. Each detail adds DEVIZAARF times
            // (DEVIZADARAB minus SZDEVIZADARAB, with NULL counted as 0). For example, DEVIZAARF
            // 300, DEVIZADARAB 10 and SZDEVIZADARAB 4 add 300 × 6 = 1800, and the same row with a
            // NULL SZDEVIZADARAB adds 3000.
            wstr+="LEFT OUTER JOIN( SELECT FOKONYVRESZLET.FOKONYV_ID AS But_ID, SUM(FOKONYVRESZLET.DEVIZAARF * (FOKONYVRESZLET.DEVIZADARAB - ISNULL(FOKONYVRESZLET.SZDEVIZADARAB, 0))) AS devizaarf, " + Environment.NewLine;
			wstr+="SUM(FOKONYVRESZLET.DEVIZAARF * ISNULL(FOKONYVRESZLET.SZDEVIZADARAB, 0)) AS devizarfsz, " + Environment.NewLine;
			wstr+="SUM(FOKONYVRESZLET.FORINTERTEK - ISNULL(FOKONYVRESZLET.SZFORINTERTEK, 0)) AS saeurf,  SUM(ISNULL(FOKONYVRESZLET.SZDEVIZADARAB, 0)) AS devizadb, " + Environment.NewLine;
			wstr+="SUM(ISNULL(FOKONYVRESZLET.SZDEVIZADARAB, 0)) AS devizadbsz, SUM(ISNULL(FOKONYVRESZLET.SZFORINTERTEK, 0)) AS saeurz, MAX(FOKONYVRESZLET.DEVIZANEM) AS devr_nem " + Environment.NewLine;
            // Only detail rows with NEMAKTIV NULL or 0 enter the sums. They also need a
            // KONYVELESDATUM date (not HONATE) inside @tol to @ig, an integer MSZAM inside the
            // MSZAM range, and a DTSZ that does not start with '10'. For example, DTSZ '1050' is
            // left out while '2100' is kept.
            wstr+="FROM dbo.FOKONYVRESZLET WHERE(ISNULL(FOKONYVRESZLET.NEMAKTIV, 0) = 0) AND((CONVERT(DATE, FOKONYVRESZLET.KONYVELESDATUM)) >= @tol) AND((CONVERT(DATE, FOKONYVRESZLET.KONYVELESDATUM)) <= @ig) AND Convert(INT, FOKONYVRESZLET.MSZAM) >= @Mszamtol AND Convert(INT, FOKONYVRESZLET.MSZAM) <= @Mszamig AND FOKONYVRESZLET.DTSZ NOT LIKE '10%' " + Environment.NewLine;
            // The same flag-driven code ranges are also applied to the detail rows, so the sums
            // count only details that lie in those ranges, not every detail of a header that
            // passed the joins. A tipus other than 1 or 2 adds no condition here either.
            if (par.mkell)
            {
                if (par.mtipus == 1)
                {
                    wstr+="AND FOKONYVRESZLET.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVRESZLET.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVRESZLET.FO_KTH1_KOD >= @koltsegviselotol AND FOKONYVRESZLET.FO_KTH1_KOD <= @koltsegviseloig " + Environment.NewLine;
                }
                if (par.mtipus == 2)
                {
                    wstr+="AND FOKONYVRESZLET.FO_MKOD_KOD>=@koltseghelytol AND FOKONYVRESZLET.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVRESZLET.FO_KTH2_KOD >= @koltsegviselotol AND FOKONYVRESZLET.FO_KTH2_KOD <= @koltsegviseloig " + Environment.NewLine;
                }
            }
            if (par.khkell)
            {
                if (par.khtipus == 1)
                {
                    wstr+="AND FOKONYVRESZLET.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVRESZLET.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVRESZLET.FO_KTH1_KOD >= @koltsegviselotol AND FOKONYVRESZLET.FO_KTH1_KOD <= @koltsegviseloig " + Environment.NewLine;
                }
                if (par.khtipus == 2)
                {
                    wstr+="AND FOKONYVRESZLET.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVRESZLET.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVRESZLET.FO_KTH2_KOD >= @koltsegviselotol AND FOKONYVRESZLET.FO_KTH2_KOD <= @koltsegviseloig " + Environment.NewLine;
                }
            }
            // When khkell and kvkell have equal tipus values, the same conditions are appended
            // twice, and the repeated AND terms leave the sums unchanged.
            if (par.kvkell)
            {
                if (par.kvtipus == 1)
                {
                    wstr+="AND FOKONYVRESZLET.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVRESZLET.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVRESZLET.FO_KTH1_KOD >= @koltsegviselotol AND FOKONYVRESZLET.FO_KTH1_KOD <= @koltsegviseloig " + Environment.NewLine;
                }
                if (par.kvtipus == 2)
                {
                    wstr+="AND FOKONYVRESZLET.FO_MKOD_KOD >= @koltseghelytol AND FOKONYVRESZLET.FO_MKOD_KOD <= @koltseghelyig AND FOKONYVRESZLET.FO_KTH2_KOD >= @koltsegviselotol AND FOKONYVRESZLET.FO_KTH2_KOD <= @koltsegviseloig " + Environment.NewLine;
                }
            }
            // Grouping by FOKONYV_ID gives T2 at most one row per header, so the left join keeps
            // exactly one output row per F2 row that passes the filters.
            wstr+="GROUP BY FOKONYVRESZLET.FOKONYV_ID) AS T2 ON T2.But_ID = F2.ID " + Environment.NewLine;
            // This is the same export-status and KONTEROZO filter as in the simple query, here
            // applied after the joins have narrowed F2.
            wstr+="WHERE(@listakod = '-1' OR(F2.EXPORT_STATUS = @listakod)) AND (@admin_kruserid = '0' OR(KONTEROZO = @kontero_filter)) " + Environment.NewLine;
            // F2.ID is qualified because the joined subqueries T, TKH and TKV also expose an ID
            // column.
            wstr+="ORDER BY mehet, MSZAM, F2.ID " + Environment.NewLine;
        }
        // Values are passed as SqlParameter objects, so they are bound to the command instead of
        // being spliced into the SQL text. @admin_kruserid and @kontero_filter come from the current
        // user's data, not from par.
        System.Data.Entity.Infrastructure.DbRawSqlQuery<fokonyvitorzsertek> wres = wkdc1.Database.SqlQuery<fokonyvitorzsertek>(wstr, new object[]{new SqlParameter("@tol", par.datumtol),new SqlParameter("@ig", par.datumig),new SqlParameter("@Mszamtol", par.munkszamtol),new SqlParameter("@Mszamig", par.munkszamig),new SqlParameter("@koltseghelytol", par.koltseghelytol),new SqlParameter("@koltseghelyig", par.koltseghelyig),new SqlParameter("@koltsegviselotol", par.koltsegviselotol),new SqlParameter("@koltsegviseloig", par.koltsegviseloig),new SqlParameter("@listakod", par.listakod),new SqlParameter("@admin_kruserid", prgvar.Aktuseradat.kruserid),new SqlParameter("@kontero_filter", prgvar.Aktuseradat.kruserid)});
        // Database.SqlQuery fills each fokonyvitorzsertek by matching result column names to
        // property names. The query runs only when ToList enumerates it, and all rows load into
        // memory at once. SQL errors raise their exception here, since nothing in this method
        // catches them.
        return wres.ToList();
    }
}
}
