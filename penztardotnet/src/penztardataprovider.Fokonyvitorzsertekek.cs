/*
 * Builds a raw SQL statement for general ledger account balances, runs it through Entity
 * Framework's Database.SqlQuery, and returns the rows as fokonyvitorzsertek objects; it also picks
 * one such object out of a list by account. GettAllFokonyvitorzsertek builds three SELECT branches
 * joined with UNION ALL, wraps them in a derived table named data, and sums osszeg per group.
 * par.teteltipus decides which join and filter fragments go into each branch. The statement refers
 * to the temporary tables #idoszak and #record1, which must exist on the chosen context's
 * connection when the query runs. GetEgyFokonyvitorzsertek only searches an already loaded list
 * and returns a zero-filled entry when the account is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Windows;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Xml.Xsl;
using System.Windows.Controls;


namespace penztardotnet
{
    public partial class penztardataprovider
    {
        //Főkönyvi számlaegyenlegek
        public List<fokonyvitorzsertek> GettAllFokonyvitorzsertek(kontir_elsoEntities wkdcx, Listaparams par)
        {
            // cc is the context the query runs on: the caller's wkdcx when one is given, otherwise
            // the wkdc field, so passing null means the provider's own context is used.
            kontir_elsoEntities cc = wkdcx;
            // b collects the SQL text one fragment at a time; every fragment ends in a newline, so
            // adjacent pieces never run together into one token.
            var b = String.Empty;
            if (wkdcx == null) cc = wkdc;
            var szk1 = String.Empty;
            // szk1 is placed as a quoted literal into the Szotartipus_azonosito tests of the
            // fragments guarded by Eleme_e(1, 2, 3). Cases 0 and 2 both give #TETELKOVX, 1 gives
            // #TETELTARTX and 3 gives #TETELHOLN; any other value leaves szk1 as String.Empty.
            switch (par.teteltipus)
            {
                case 0:
                    szk1 = "#TETELKOVX";
                    break;
                case 1:
                    szk1 = "#TETELTARTX";
                    break;
                case 2:
                    szk1 = "#TETELKOVX";
                    break;
                case 3:
                    szk1 = "#TETELHOLN";
                    break;
            }

            // The outer select sums osszeg over the derived table data and returns seven columns,
            // whose names Database.SqlQuery matches to fokonyvitorzsertek properties; the doubled
            // newline only lays out the text.
            b = b + "select data.szamla as szamla,sum(data.osszeg) as osszeg,data.rendez3,data.ragszam,data.ragszam2,data.sorszam,data.forras" + Environment.NewLine + Environment.NewLine;
            b = b + " from " + Environment.NewLine;
            b = b + " ( " + Environment.NewLine;
            // First branch: one row per CNT item with its account, its amount, the Ragszam values
            // from r1 and r2, its own sorszam and the source tag 'foko'. ISNULL turns a NULL
            // amount into 0 before summing, and ragszam or ragszam2 is NULL when the outer join
            // finds no dictionary row.
            b = b + "      SELECT cnt.Fokonyvi_szamla szamla,ISNULL([CNT].Osszeg,0) as osszeg,_999999 rendez3,r1.Ragszam as ragszam,r2.Ragszam as ragszam2,sorszam,'foko' forras" + Environment.NewLine;
            b = b + " from #idoszak  " + Environment.NewLine;
            b = b + " join krAllomanyTetel ON  " + Environment.NewLine;
            // In the first and third branches, the fragment under Eleme_e(0, 1) holds
            // Rogzito_Program != 'KXP02', while the one under Eleme_e(1, 2, 3) holds
            // Rogzito_Program = 'KXP02'. The value 1 appears in both argument lists, and every
            // branch repeats this pair of guards.
            if (par.teteltipus.Eleme_e(0, 1))
            {
                b = b + "   (krAllomanyTetel.Idoszak_azonosito = #idoszak.idoszak and krAllomanyTetel.Datum=#idoszak.Datum and   " + Environment.NewLine;
                b = b + "  (krAllomanyTetel.Rogzito_Program !='KXP02')" + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrParameterTulajdonsagertek] t  " + Environment.NewLine;
                b = b + "    ON (t.parameter_azonosito = 'Nyitomerlegszamla_sorend' and t.Torolt = 'N' and CNT.Fokonyvi_szamla = t.Tulajdonsagertek)  " + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrSzotar] r1  " + Environment.NewLine;
                b = b + "    ON (r1.[Referencia_azonosito] = #record1.Record1 and " + Environment.NewLine;
                b = b + "             (r1.[Naplo_azonosito] = 'fekaellsoregmind_rag' or r1.[Naplo_azonosito] = 'fekaellsoregmind') and r1.torolt='N') " + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrSzotar] r2 " + Environment.NewLine;
                b = b + "    ON (r2.[Referencia_azonosito] = #record1.Record2 and  " + Environment.NewLine;
            }
            // The r1 dictionary match here also needs Szotartipus_azonosito to be '#TETELKOVX' or
            // szk1; when szk1 is itself #TETELKOVX the two alternatives are the same value.
            if (par.teteltipus.Eleme_e(1, 2, 3))
            {
                b = b + "             (r1.[Szotartipus_azonosito] = '#TETELKOVX' or r1.[Szotartipus_azonosito] = '" + szk1 + "') and " + Environment.NewLine;
                b = b + "  (krAllomanyTetel.Rogzito_Program='KXP02')" + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrParameterTulajdonsagertek] t  " + Environment.NewLine;
                b = b + "    ON (t.parameter_azonosito = 'Nyitomerlegszamla_sorend' and t.Torolt = 'N' and CNT.Fokonyvi_szamla = t.Tulajdonsagertek)" + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrSzotar] r1  " + Environment.NewLine;
                b = b + "    ON (r1.[Referencia_azonosito] = #record1.Record1 and " + Environment.NewLine;
                b = b + "             (r1.[Naplo_azonosito] = 'fekaellsoregmind_rag' or r1.[Naplo_azonosito] = 'fekaellsoregmind') and r1.torolt='N') " + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrSzotar] r2 " + Environment.NewLine;
                b = b + "             (r2.[Naplo_azonosito] = 'fekaellsoregmind_rag' or r2.[Naplo_azonosito] = 'fekaellsoregmind') and r2.torolt='N') " + Environment.NewLine;
            }
            // Rows are limited to the period given by @idoszak_azonosito and to items with
            // Tetel_tipusa 'O', dontes_tipusa other than 1 and Nyitottsag other than 'V'.
            b = b + " where #idoszak.idoszak= @idoszak_azonosito and strmiparfut <> 1 and " + Environment.NewLine;
            b = b + "   CNT.Tetel_tipusa ='O' and CNT.dontes_tipusa !=1 and CNT.Nyitottsag !='V' " + Environment.NewLine;
            b = b + " join krAllomanyTetel ON  " + Environment.NewLine;
            if (par.teteltipus.Eleme_e(0, 1))
            {
                b = b + "   (krAllomanyTetel.Idoszak_azonosito = #idoszak.idoszak and krAllomanyTetel.Datum=#idoszak.Datum and   " + Environment.NewLine;
                b = b + " from krContierlBizonylat BZ " + Environment.NewLine;
                b = b + " join krContierlTetel CNT" + Environment.NewLine;
                b = b + " on (bz.elszurlat=cnt.elszurlat)" + Environment.NewLine;
                b = b + "    ON (r2.[Referencia_azonosito] = #record1.Record2 and  " + Environment.NewLine;
            }
            if (par.teteltipus.Eleme_e(1, 2, 3))
            {
                b = b + "             (r1.[Szotartipus_azonosito] = '#TETELKOVX' or r1.[Szotartipus_azonosito] = '" + szk1 + "') and " + Environment.NewLine;
                b = b + " from krContierlBizonylat BZ  " + Environment.NewLine;
                b = b + " join krContierlTetel CNT" + Environment.NewLine;
                b = b + " on (bz.elszurlat=cnt.elszurlat) " + Environment.NewLine;
                b = b + "             (r2.[Naplo_azonosito] = 'fekaellsoregmind_rag' or r2.[Naplo_azonosito] = 'fekaellsoregmind') and r2.torolt='N') " + Environment.NewLine;
            }
            // BETWEEN includes both ends, so items dated exactly @datumtol or @datumig are
            // counted; the same Torolt, dg_tipusa and date conditions close each of the three
            // branches.
            b = b + " and CNT.Torolt='N'" + Environment.NewLine;
            b = b + "          AND CNT.dg_tipusa <> 'WORK'" + Environment.NewLine;
            b = b + "          AND CNT.Datum BETWEEN  " + Environment.NewLine;
            b = b + "           @datumtol AND " + Environment.NewLine;
            b = b + "           @datumig  " + Environment.NewLine;
            // UNION ALL keeps duplicate rows, so identical rows coming from different branches
            // both reach the sum instead of merging into one.
            b = b + " union all " + Environment.NewLine;
            // The second branch tags its rows 'fokonyv', with the constant sorszam 1000 and '-1'
            // in both ragszam columns, so its rows group apart from first-branch rows even for the
            // same account.
            b = b + " select [CNT].Fokonyvi_szamla szamla,ISNULL([CNT].Osszeg,0) as osszeg,_999999,'-1','-1',1000,'fokonyv' forras" + Environment.NewLine;
            b = b + " join #idoszak INP " + Environment.NewLine;
            b = b + "   CNT.Tetel_tipusa ='O' and CNT.dontes_tipusa !=1 and CNT.Nyitottsag !='V' " + Environment.NewLine;
            b = b + " on (INP.idoszak = @idoszak_azonosito and CNT.datum=INP.datum)" + Environment.NewLine;
            if (par.teteltipus.Eleme_e(0, 1))
            {
                b = b + "   (krAllomanyTetel.Idoszak_azonosito = #idoszak.idoszak and krAllomanyTetel.Datum=#idoszak.Datum and   " + Environment.NewLine;
                b = b + " from #idoszak INP " + Environment.NewLine;
                b = b + " join krContierlTetel CNT" + Environment.NewLine;
                // idoszak_vege < @aktualisidoszak picks periods that end before the requested one,
                // while the third branch uses equality. When @aktualisidoszak is NULL, both
                // comparisons are unknown in SQL and match no row.
                b = b + " where idoszak_vege<@aktualisidoszak and CNT.torolt='N' " + Environment.NewLine;
                b = b + "    ON (r2.[Referencia_azonosito] = #record1.Record2 and  " + Environment.NewLine;
            }
            if (par.teteltipus.Eleme_e(1, 2, 3))
            {
                b = b + "             (r1.[Szotartipus_azonosito] = '#TETELKOVX' or r1.[Szotartipus_azonosito] = '" + szk1 + "') and " + Environment.NewLine;
                b = b + " from #idoszak INP  " + Environment.NewLine;
                b = b + " join krContierlTetel CNT" + Environment.NewLine;
                b = b + " where idoszak_vege<@aktualisidoszak and CNT.torolt='N'  " + Environment.NewLine;
                b = b + "             (r2.[Naplo_azonosito] = 'fekaellsoregmind_rag' or r2.[Naplo_azonosito] = 'fekaellsoregmind') and r2.torolt='N') " + Environment.NewLine;
            }
            // The period and item filters are written out again for each branch, so a change to
            // one copy has to be repeated in all of them to keep the branches consistent.
            b = b + " where #idoszak.idoszak= @idoszak_azonosito and strmiparfut <> 1 and " + Environment.NewLine;
            b = b + "   CNT.Tetel_tipusa ='O' and CNT.dontes_tipusa !=1 and CNT.Nyitottsag !='V' " + Environment.NewLine;
            b = b + " join krAllomanyTetel ON  " + Environment.NewLine;
            if (par.teteltipus.Eleme_e(0, 1))
            {
                b = b + "   (krAllomanyTetel.Idoszak_azonosito = #idoszak.idoszak and krAllomanyTetel.Datum=#idoszak.Datum and   " + Environment.NewLine;
                b = b + "  (krAllomanyTetel.Rogzito_Program !='KXP02') " + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrParameterTulajdonsagertek] t  " + Environment.NewLine;
                b = b + "    ON (t.parameter_azonosito = 'Nyitomerlegszamla_sorend' and t.Torolt = 'N' and CNT.Fokonyvi_szamla = t.Tulajdonsagertek) " + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrSzotar] r1  " + Environment.NewLine;
                b = b + "    ON (r1.[Referencia_azonosito] = #record1.Record1 and  " + Environment.NewLine;
                b = b + "             (r1.[Naplo_azonosito] = 'fekaellsoregmind' and r1.torolt='N') " + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrSzotar] r2 " + Environment.NewLine;
                b = b + "    ON (r2.[Referencia_azonosito] = #record1.Record2 and  " + Environment.NewLine;
            }
            if (par.teteltipus.Eleme_e(1, 2, 3))
            {
                b = b + "             (r1.[Szotartipus_azonosito] = '#TETELKOVX' or r1.[Szotartipus_azonosito] = '" + szk1 + "') and " + Environment.NewLine;
                b = b + "  (krAllomanyTetel.Rogzito_Program='KXP02') " + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrParameterTulajdonsagertek] t  " + Environment.NewLine;
                b = b + "    ON (t.parameter_azonosito = 'Nyitomerlegszamla_sorend' and t.Torolt = 'N' and CNT.Fokonyvi_szamla = t.Tulajdonsagertek)   " + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrSzotar] r1  " + Environment.NewLine;
                b = b + "    ON (r1.[Referencia_azonosito] = #record1.Record1 and  " + Environment.NewLine;
                b = b + "             (r1.[Naplo_azonosito] = 'fekaellsoregmind' and r1.torolt='N') " + Environment.NewLine;
                b = b + " left outer JOIN [dbo].[KrSzotar] r2 " + Environment.NewLine;
                b = b + "             (r2.[Naplo_azonosito] = 'fekaellsoregmind_rag' or r2.[Naplo_azonosito] = 'fekaellsoregmind') and r2.torolt='N') " + Environment.NewLine;
            }
            b = b + " and CNT.Torolt='N'" + Environment.NewLine;
            b = b + "          AND CNT.dg_tipusa <> 'WORK'" + Environment.NewLine;
            b = b + "          AND CNT.Datum BETWEEN " + Environment.NewLine;
            b = b + "           @datumtol AND " + Environment.NewLine;
            b = b + "           @datumig  " + Environment.NewLine;
            b = b + " union all" + Environment.NewLine;
            // The third branch is shaped like the second but carries sorszam 9000. Because sorszam
            // is grouped on, its totals stay separate: account 384 with 10 in the second branch
            // and 5 in the third gives two rows, 10 and 5, not one row of 15.
            b = b + " select [CNT].Fokonyvi_szamla szamla,ISNULL([CNT].Osszeg,0) as osszeg,_999999,'-1','-1',9000 sorszam,'fokonyv' forras" + Environment.NewLine;
            b = b + " join #idoszak INP  " + Environment.NewLine;
            b = b + "   CNT.Tetel_tipusa ='O' and CNT.dontes_tipusa !=1 and CNT.Nyitottsag !='V' " + Environment.NewLine;
            b = b + " on (INP.idoszak = @idoszak_azonosito and CNT.datum=INP.datum) " + Environment.NewLine;
            if (par.teteltipus.Eleme_e(0, 1))
            {
                b = b + "   (krAllomanyTetel.Idoszak_azonosito = #idoszak.idoszak and krAllomanyTetel.Datum=#idoszak.Datum and   " + Environment.NewLine;
                b = b + " from #idoszak INP " + Environment.NewLine;
                b = b + " join krContierlTetel CNT " + Environment.NewLine;
                // Equality with @aktualisidoszak limits this fragment to periods whose end is
                // exactly the requested period's end.
                b = b + " where idoszak_vege=@aktualisidoszak and CNT.torolt='N' " + Environment.NewLine;
                b = b + "    ON (r2.[Referencia_azonosito] = #record1.Record2 and  " + Environment.NewLine;
            }
            if (par.teteltipus.Eleme_e(1, 2, 3))
            {
                b = b + "             (r1.[Szotartipus_azonosito] = '#TETELKOVX' or r1.[Szotartipus_azonosito] = '" + szk1 + "') and " + Environment.NewLine;
                b = b + " from krContierlBizonylat BZ" + Environment.NewLine;
                b = b + " join krContierlTetel CNT  " + Environment.NewLine;
                b = b + " where idoszak_vege=@aktualisidoszak and CNT.torolt='N' " + Environment.NewLine;
                b = b + "             (r2.[Naplo_azonosito] = 'fekaellsoregmind_rag' or r2.[Naplo_azonosito] = 'fekaellsoregmind') and r2.torolt='N') " + Environment.NewLine;
            }
            b = b + " where #idoszak.idoszak= @idoszak_azonosito and strmiparfut <> 1 and " + Environment.NewLine;
            b = b + "   CNT.Tetel_tipusa ='O' and CNT.dontes_tipusa !=1 and CNT.Nyitottsag !='V' " + Environment.NewLine;
            b = b + " join krAllomanyTetel ON  " + Environment.NewLine;
            if (par.teteltipus.Eleme_e(0, 1))
            {
                b = b + "   (krAllomanyTetel.Idoszak_azonosito = #idoszak.idoszak and krAllomanyTetel.Datum=#idoszak.Datum and   " + Environment.NewLine;
                b = b + " from krContierlBizonylat BZ   " + Environment.NewLine;
                b = b + " join krContierlTetel CNT   " + Environment.NewLine;
                b = b + " on (bz.elszurlat=cnt.elszurlat)  " + Environment.NewLine;
                b = b + "    ON (r2.[Referencia_azonosito] = #record1.Record2 and  " + Environment.NewLine;
            }
            if (par.teteltipus.Eleme_e(1, 2, 3))
            {
                b = b + "             (r1.[Szotartipus_azonosito] = '#TETELKOVX' or r1.[Szotartipus_azonosito] = '" + szk1 + "') and " + Environment.NewLine;
                b = b + " from krContierlBizonylat BZ    " + Environment.NewLine;
                b = b + " join krContierlTetel CNT    " + Environment.NewLine;
                b = b + " on (bz.elszurlat=cnt.elszurlat)  " + Environment.NewLine;
                b = b + "             (r2.[Naplo_azonosito] = 'fekaellsoregmind_rag' or r2.[Naplo_azonosito] = 'fekaellsoregmind') and r2.torolt='N') " + Environment.NewLine;
            }
            b = b + " and CNT.Torolt='N'" + Environment.NewLine;
            b = b + "          AND CNT.dg_tipusa <> 'WORK'" + Environment.NewLine;
            b = b + "          AND CNT.Datum BETWEEN   " + Environment.NewLine;
            b = b + "           @datumtol AND " + Environment.NewLine;
            b = b + "           @datumig  " + Environment.NewLine;
            // The alias data names the union result so the outer select and group by can refer to
            // its columns; where 1 = 1 keeps every row.
            b = b + " ) data" + Environment.NewLine;
            b = b + " where 1 = 1 " + Environment.NewLine;
            // Grouping on every non-summed column gives one output row per distinct combination.
            // Rows with NULL ragszam from an unmatched r1 join share one group, because GROUP BY
            // treats NULLs as equal.
            b = b + " group by [szamla],rendez3,ragszam,ragszam2,[sorszam],[forras]" + Environment.NewLine;
            b = b + "" + Environment.NewLine;
            // Database.SqlQuery maps result columns to fokonyvitorzsertek properties by name. The
            // query runs on cc, the caller's context or wkdc. @aktualisidoszak is the end of the
            // period par.idoszak_azonosito names (NULL when it has none).
            System.Data.Entity.Infrastructure.DbRawSqlQuery<fokonyvitorzsertek> rawqfe = cc.Database.SqlQuery<fokonyvitorzsertek>(b, new SqlParameter("idoszak_azonosito", par.idoszak_azonosito), new SqlParameter("datumtol", par.datumtol), new SqlParameter("datumig", par.datumig), new SqlParameter("aktualisidoszak", (object)prgvar.idoszakok.Find(x => x.idoszak_azonosito == par.idoszak_azonosito)?.idoszak_vege ?? DBNull.Value));
            // ToList runs the query on cc and loads all rows; errors in the SQL text show up here
            // as exceptions, not at the SqlQuery call, which only defines the query.
            return rawqfe.ToList();
        }

        //Főkönyvi egyenlegek
        public fokonyvitorzsertek GetEgyFokonyvitorzsertek(List<fokonyvitorzsertek> fertekek, string f01)
        {
            // Find returns the first element whose fksz equals f01. An element whose fksz is null
            // makes the lambda throw NullReferenceException, and a null fertekek throws before any
            // search.
            fokonyvitorzsertek fok = fertekek.Find(x => x.fksz.Equals(f01));

            // A missing account yields a new placeholder instead of null, so callers can read kov
            // and tart without a null check. The placeholder is not added to fertekek, so each
            // call for the same missing account builds another object.
            if (fok != null)
            {
                return fok;
            }
            else
            {
                // Only fksz, kov and tart are set; every other property keeps what the constructor
                // gives it. For example, f01 "4661" absent from the list gives fksz "4661", kov 0
                // and tart 0.
                var fok2 = new fokonyvitorzsertek();
                fok2.fksz = f01;
                fok2.kov = 0;
                fok2.tart = 0;
                return fok2;
            }
        }
    }

}
