/*
 * Builds data for a WPF accounting screen from SQL Server in three independent ways, each opening
 * its own connection or Entity Framework context from the connection strings in prgvar.
 * DatabaseUpdate runs numbered SQL scripts stored as string resources, in ascending order, through
 * an SMO server connection while a wait cursor is shown. GetAllBizonylatOsszerendeleshez groups
 * kontirsav rows of one partner into HivDisplay rows and leaves out the given number.
 * GetAllBizonylatOsszerendeleshez65m runs a raw cross-database query that keeps only the given
 * number. Both list methods set hore to "Igen" when a kapcsf row refers to that number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Windows.Input;
using penztardotnet.Properties;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Linq;
using System.Windows;
using System.Data.SqlClient;
using System.Data.Entity;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        public void DatabaseUpdate()
        {
            // The cursor is reset after the try/catch, so the wait cursor is cleared whether the
            // scripts succeed or fail.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                string sqlCommand = string.Empty;
                var connection = new Microsoft.Data.SqlClient.SqlConnection(prgvar.ConnectionString);
                Server server = new Server(new ServerConnection(connection));
                ResourceSet resourceSet = Resources.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
                // The loop bound is the count of every entry in the current UI culture's resource
                // set, read with fallback to parent cultures.
                int darab = resourceSet.Cast<object>().Count<object>();
                // Keys are built as SQLCommand1 to SQLCommandN in numeric order, so scripts run in
                // that order; with three entries it runs SQLCommand1, SQLCommand2, then
                // SQLCommand3.
                for (int i = 1; i <= darab; i++)
                {
                    sqlCommand = Resources.ResourceManager.GetString("SQLCommand" + i.ToString());
                    // Each script runs on the same connection; an exception jumps to the catch and
                    // skips every later script, while scripts already run stay applied because no
                    // transaction is opened here.
                    server.ConnectionContext.ExecuteNonQuery(sqlCommand);
                }
                server.ConnectionContext.Disconnect();
            }
            catch (Exception ex)
            {
                // A failed script or connection stops the update; the user is told which error.
                MessageBox.Show(ex.GetBaseException().Message, "Hiba", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Returns one summary row per document number, date and currency name for the partner, and
        /// omits the row whose number equals bsz.
        /// </summary>
        public List<HivDisplay> GetAllBizonylatOsszerendeleshez(int partnerid, string bsz)
        {
            using (kontir_elsoEntities context = new kontir_elsoEntities(prgvar.EFConnectionString))
            {
                // Rows must be valid (valos 1) and carry one of the three codes in hivjell; since
                // such rows have a non-null hivjell, konyvtip must also differ from 5.
                IQueryable<HivDisplay> query = from u in context.kontirsav
                                               where
                (u.partnerid == partnerid && u.valos == 1)
                && (u.hivjell == null || u.konyvtip != 5)
                && new List<string>() { "CS030", "CS031", "CS032" }.Contains(u.hivjell)
                                               group u by new
                {
                    // Amounts are summed per group; two rows for number A1 on the same date with
                    // s60 of 100 and 50 give br 150. Empty sums become 0, and a missing date
                    // becomes today.
                    u.s35,
                    u.s05,
                    u.devrovnev
                } into g
                                               orderby g.Key.s35, g.Key.s05
                                               select new HivDisplay
                                               {
                                                   bsz = g.Key.s35,
                                                   dat = g.Key.s05 ?? DateTime.Today,
                                                   devrovnev = g.Key.devrovnev,
                                                   dbr = g.Sum(u => u.devertek) ?? 0,
                                                   br = g.Sum(u => u.s60) ?? 0,
                                               };
                List<HivDisplay> newResult = new List<HivDisplay>();
                // A null or empty bsz keeps every group; otherwise only the group with that exact
                // number is dropped.
                foreach (HivDisplay item in query.Distinct())
                {
                    if (string.IsNullOrEmpty(bsz) || bsz != item.bsz)
                    {
                        // hore runs one extra count query against kapcsf (matching on s35) for
                        // each returned row, while the context is still open.
                        newResult.Add(new HivDisplay
                        {
                            br = item.br,
                            bsz = item.bsz,
                            dat = item.dat,
                            dbr = item.dbr,
                            devrovnev = item.devrovnev,
                            hore = context.kapcsf.Where(v => v.s35 == item.bsz).Count() > 0 ? "Igen" : string.Empty,
                        });
                    }
                }
                return newResult;
            }
        }

        /// <summary>
        /// Unlike the method above, this keeps only rows whose number equals bsz, reading the fixed
        /// databases K_ELSO_2015 and k_MAIN_2012 directly through SQL.
        /// </summary>
        public List<HivDisplay> GetAllBizonylatOsszerendeleshez65m(int partnerid, string bsz)
        {
            using (kontir_elsoEntities context = new kontir_elsoEntities(prgvar.EFConnectionString))
            {
                #region Sql
                string sql = string.Empty;
                sql += Environment.NewLine;
                sql += "SELECT" + Environment.NewLine;
                // The outer select returns one row per distinct number, date, gross amount and
                // currency, with the largest kartet id among the grouped rows.
                sql += "MAX(u.id) id , BIZONYLAT_SZAMA, BIZONYLAT_DATUMA, BIZONYLAT_BRUTTO, DEVIZA_BRUTTO, DEVRÖVNEV AS devrovnev " + Environment.NewLine;
                sql += "FROM(" + Environment.NewLine;
                sql += "SELECT" + Environment.NewLine;
                // The four UNION ALL branches read the same kartetell rows. Each of the first
                // three takes its number from one KLASSZ slot only when that slot is CS030; the
                // fourth takes the PRIM slot when it holds any of CS030, CS031 or CS032. Other
                // rows yield NULL columns.
                sql += "BIZONYLAT_SZAMA = (CASE WHEN KLASSZ_1_SZHELY='CS030' THEN KLASSZ_1_SZKÓD ELSE  NULL END)" + Environment.NewLine;
                sql += ",BIZONYLAT_DATUMA = (CASE WHEN KLASSZ_1_SZHELY='CS030'  THEN KELT  ELSE  NULL END)" + Environment.NewLine;
                sql += ",BIZONYLAT_BRUTTO = (CASE WHEN KLASSZ_1_SZHELY='CS030'  THEN BRUTTÖ  ELSE  NULL END)" + Environment.NewLine;
                // The currency amount is always 0 and the currency name NULL in every branch, so
                // dbr ends up 0 and devrovnev null.
                sql += ",DEVIZA_BRUTTO = (CASE WHEN KLASSZ_1_SZHELY='CS030'  THEN 0  ELSE  NULL END)" + Environment.NewLine;
                sql += ",DEVRÖVNEV =NULL	" + Environment.NewLine;
                sql += ",t.ALLAPOT" + Environment.NewLine;
                sql += ",t.PARTNERID" + Environment.NewLine;
                // Each branch is limited to the partner and to ALLAPOT values 1 or 3.
                sql += "FROM [K_ELSO_2015].[dbo].[kartetell] t join [k_MAIN_2012].[dbo].[kartet] p on t.PARTNERID = p.PARTNERID WHERE (t.ALLAPOT = 1 OR t.ALLAPOT = 3) AND t.PARTNERID = @partnerid" + Environment.NewLine;
                sql += "UNION ALL" + Environment.NewLine;
                sql += "SELECT" + Environment.NewLine;
                sql += "BIZONYLAT_SZAMA = (CASE WHEN KLASSZ_2_SZHELY='CS030' THEN KLASSZ_2_SZKÓD ELSE  NULL END)" + Environment.NewLine;
                sql += ",BIZONYLAT_DATUMA = (CASE WHEN KLASSZ_2_SZHELY='CS030'  THEN KELT  ELSE  NULL END)" + Environment.NewLine;
                sql += ",BIZONYLAT_BRUTTO = (CASE WHEN KLASSZ_2_SZHELY='CS030'  THEN BRUTTÖ  ELSE  NULL END)" + Environment.NewLine;
                sql += ",DEVIZA_BRUTTO = (CASE WHEN KLASSZ_2_SZHELY='CS030'  THEN 0  ELSE  NULL END)" + Environment.NewLine;
                sql += ",DEVRÖVNEV =NULL	" + Environment.NewLine;
                sql += ",t.ALLAPOT" + Environment.NewLine;
                sql += ",t.PARTNERID" + Environment.NewLine;
                sql += "FROM [K_ELSO_2015].[dbo].[kartetell] t join [k_MAIN_2012].[dbo].[kartet] p on t.PARTNERID = p.PARTNERID WHERE (t.ALLAPOT = 1 OR t.ALLAPOT = 3) AND t.PARTNERID = @partnerid" + Environment.NewLine;
                sql += "UNION ALL" + Environment.NewLine;
                sql += "SELECT" + Environment.NewLine;
                sql += "BIZONYLAT_SZAMA = (CASE WHEN KLASSZ_3_SZHELY='CS030'  THEN KLASSZ_3_SZKÓD ELSE  NULL END)" + Environment.NewLine;
                sql += ",BIZONYLAT_DATUMA = (CASE WHEN KLASSZ_3_SZHELY='CS030'  THEN KELT  ELSE  NULL END)" + Environment.NewLine;
                sql += ",BIZONYLAT_BRUTTO = (CASE WHEN KLASSZ_3_SZHELY='CS030'  THEN BRUTTÖ  ELSE  NULL END)" + Environment.NewLine;
                sql += ",DEVIZA_BRUTTO = (CASE WHEN KLASSZ_3_SZHELY='CS030'  THEN 0  ELSE  NULL END)" + Environment.NewLine;
                sql += ",DEVRÖVNEV =NULL	" + Environment.NewLine;
                sql += ",t.ALLAPOT" + Environment.NewLine;
                sql += ",t.PARTNERID" + Environment.NewLine;
                sql += "FROM [K_ELSO_2015].[dbo].[kartetell] t join [k_MAIN_2012].[dbo].[kartet] p on t.PARTNERID = p.PARTNERID WHERE (t.ALLAPOT = 1 OR t.ALLAPOT = 3) AND t.PARTNERID = @partnerid" + Environment.NewLine;
                sql += "UNION ALL" + Environment.NewLine;
                sql += "SELECT" + Environment.NewLine;
                sql += "BIZONYLAT_SZAMA = (CASE WHEN PRIM_SZHELY='CS030' OR PRIM_SZHELY='CS031' OR PRIM_SZHELY='CS032' THEN PRIM_SZKÓD ELSE  NULL END)" + Environment.NewLine;
                sql += ",BIZONYLAT_DATUMA = (CASE WHEN PRIM_SZHELY='CS030' OR PRIM_SZHELY='CS031' OR PRIM_SZHELY='CS032' THEN KELT  ELSE  NULL END)" + Environment.NewLine;
                sql += ",BIZONYLAT_BRUTTO = (CASE WHEN PRIM_SZHELY='CS030' OR PRIM_SZHELY='CS031' OR PRIM_SZHELY='CS032' THEN BRUTTÖ  ELSE  NULL END)" + Environment.NewLine;
                sql += ",DEVIZA_BRUTTO = (CASE WHEN PRIM_SZHELY='CS030' OR PRIM_SZHELY='CS031' OR PRIM_SZHELY='CS032' THEN 0  ELSE  NULL END)" + Environment.NewLine;
                sql += ",DEVRÖVNEV =NULL" + Environment.NewLine;
                sql += ",t.ALLAPOT" + Environment.NewLine;
                sql += ",t.PARTNERID" + Environment.NewLine;
                sql += "FROM [K_ELSO_2015].[dbo].[kartetell] t join [k_MAIN_2012].[dbo].[kartet] p on t.PARTNERID = p.PARTNERID WHERE (t.ALLAPOT = 1 OR t.ALLAPOT = 3) AND t.PARTNERID = @partnerid" + Environment.NewLine;
                sql += ")as z JOIN [k_MAIN_2012].[dbo].[kartet] u ON z.PARTNERID = u.PARTNERID" + Environment.NewLine;
                sql += "WHERE" + Environment.NewLine;
                // Rows whose slot did not match have a NULL number and are removed here, along
                // with numbers other than @bsz.
                sql += "(BIZONYLAT_SZAMA =@bsz AND BIZONYLAT_SZAMA IS NOT NULL)" + Environment.NewLine;
                // Only kartet rows whose Helyell is 0 or NULL are kept.
                sql += "AND (u.Helyell = 0 or u.Helyell IS NULL)" + Environment.NewLine;
                sql += "AND(ALLAPOT != 5)" + Environment.NewLine;
                // Grouping merges duplicates, as when one kartetell row has the number in several
                // slots and therefore appears from more than one branch.
                sql += "GROUP BY BIZONYLAT_SZAMA, BIZONYLAT_DATUMA, BIZONYLAT_BRUTTO, DEVIZA_BRUTTO, DEVRÖVNEV ";
                #endregion
                // Parameters are bound by name to @partnerid and @bsz. The query runs when the
                // foreach enumerates it, and its columns are mapped to bizonylatx properties by
                // name.
                IEnumerable<bizonylatx> query = context.Database.SqlQuery<bizonylatx>(sql, new SqlParameter("partnerid", partnerid), new SqlParameter("bsz", bsz));
                List<HivDisplay> result = new List<HivDisplay>();
                foreach (bizonylatx item in query)
                {
                    // Null amounts become 0 and a null date becomes today, matching the defaults
                    // of the LINQ variant.
                    HivDisplay data = new HivDisplay
                    {
                        br = item.bizonylat_brutto ?? 0,
                        bsz = item.bizonylat_szama,
                        dat = item.bizonylat_datuma ?? DateTime.Today,
                        dbr = item.deviza_brutto ?? 0,
                        devrovnev = item.devrovnev,
                        hore = context.kapcsf.Where(v => v.s35_1 == item.bizonylat_szama).Count() > 0 ? "Igen" : string.Empty,
                    };
                    result.Add(data);
                }
                return result;
            }
        }
    }
}
