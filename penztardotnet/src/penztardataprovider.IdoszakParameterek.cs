/*
 * Keeps period rows (idoszak) and their hpparam XML in the database, and exports period data to an
 * XML file. IdoszakMuv inserts, edits or deletes a period inside one transaction on its own
 * context. IdoszakParam2Xml copies the rows of the named tables for one period into an XML file.
 * IdoszakToDrpdown fills a WPF combo box and keeps prgvar.Aktidoszak_id in line with the item it
 * selects. The hpparam readers and writer and the two document queries share the wkdc context,
 * while IdoszakMuv, Vanelozoidoszak and the export each build a context of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Controls;
using System.Windows;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Transactions;
using System.Collections.Concurrent;
using System.Data.Entity.SqlServer;


namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// newormodi picks the operation. A value that matches none of the three still saves an
        /// empty change set, commits and returns true. On any exception the transaction is rolled
        /// back, err is filled and false is returned.
        /// </summary>
        public bool IdoszakMuv(idoszak adat, sablon sb, Int16 newormodi, ref string err)
        {
            // Read before the transaction and before the new row exists, and its id is passed to
            // IdoszakParamFeldolgoz as the second id next to the new row's id.
            idoszak Aktidoszakadat = UtolsoIdoszak();

            kontir_elsoEntities context = new kontir_elsoEntities(ConnString);
            DbContextTransaction transaction = null;

            try
            {
                // The connection is opened by hand so it stays open across every SaveChanges call,
                // and all of them run under the one transaction; the finally block closes it.
                context.Database.Connection.Open();
                transaction = context.Database.BeginTransaction();
                if (newormodi == (short)MuvFajta.New) //new
                {
                    context.idoszak.Add(adat);
                    // This first save sets the new row's key on adat, which IdoszakParamFeldolgoz
                    // needs before the final save at the end.
                    context.SaveChanges();
                    IdoszakParamFeldolgoz(context, sb, adat.idoszak_azonosito, Aktidoszakadat.idoszak_azonosito);
                }
                if (newormodi == (short)MuvFajta.Modi) //edit
                {
                    // Only idoszak_nev and idoszak_vege are copied from adat; the start date and
                    // every other field keep their stored values. The change is written by the
                    // common SaveChanges below.
                    var lista = (from a in context.idoszak
                                where a.idoszak_azonosito == adat.idoszak_azonosito
                                select a);
                    foreach (var rekord in lista)
                    {
                        rekord.idoszak_nev = adat.idoszak_nev;
                        rekord.idoszak_vege = adat.idoszak_vege;
                    }
                }
                if (newormodi == (short)MuvFajta.Torol) //delete
                {
                    // Dependent data is deleted through the same context before the period row, so
                    // both deletions commit or roll back together.
                    DeleteIdoszakAdatok(context, adat.idoszak_azonosito);
                    var lista = context.idoszak.Where(a => a.idoszak_azonosito == adat.idoszak_azonosito);
                    foreach (var rekord in lista)
                    {
                        context.idoszak.Remove(rekord);
                    }
                }
                context.SaveChanges();
                transaction.Commit();
                return true;
            }
            catch (Exception e)
            {
                // transaction is still null if opening the connection or starting the transaction
                // failed, so there is nothing to roll back.
                if (transaction != null) { transaction.Rollback(); }
                // Concatenating a null InnerException adds nothing, so err holds just the message
                // and a trailing newline when there is no inner exception.
                err = e.Message + Environment.NewLine + e.InnerException;
                return false;
            }
            finally
            {
                if (context.Database.Connection.State == System.Data.ConnectionState.Open) { context.Database.Connection.Close(); }
            }


        }

        /// <summary>
        /// Builds a Tablaparameterek root with Editable set to Display and exceptedField set to
        /// ertek. Each name in tablak gives one Tabla element, each row with idoszak_id equal to id
        /// gives one Rekord, and each column gives one Mezo. Any exception returns false, and
        /// because Save comes last, no file is written in that case.
        /// </summary>
        public bool IdoszakParam2Xml(string[] tablak, string filenev, string Display, short id)
        {

            try
            {

                XmlDocument xdoc = new XmlDocument();

                // Create XML Declaration:
                // "<?xml version="1.0" encoding="UTF-8" ?>
                XmlNode xmldecl = xdoc.CreateXmlDeclaration("1.0", "UTF-8", null);

                // Append it before the root element.
                // It goes before document!
                xdoc.AppendChild(xmldecl);

                // Create root element 
                XmlNode root = xdoc.CreateElement("Tablaparameterek");
                XmlAttribute Atrrditle = xdoc.CreateAttribute("Editable");
                Atrrditle.Value = Display;
                root.Attributes.Append(Atrrditle);
                // The attribute object is appended before it gets its value, which works because
                // the root holds that same object.
                XmlAttribute FieldAtrrditle2 = xdoc.CreateAttribute("exceptedField");
                root.Attributes.Append(FieldAtrrditle2);
                FieldAtrrditle2.Value = "ertek";
                xdoc.AppendChild(root);
                using (kontir_elsoEntities ctx = new kontir_elsoEntities(prgvar.EFConnectionString))
                {
                    foreach (var item in tablak)
                    {
                        XmlNode TableRootNode = xdoc.CreateElement("Tabla");
                        XmlAttribute TableAtrrditle = xdoc.CreateAttribute("neve");
                        TableAtrrditle.Value = item;
                        TableRootNode.Attributes.Append(TableAtrrditle);
                        root.AppendChild(TableRootNode);
                        // Returns one entry per column of the table: its bare name.
                        var mezok = ctx.Database.SqlQuery<string>("select [COLUMN_NAME] as a from [INFORMATION_SCHEMA].[COLUMNS]  WHERE TABLE_NAME=@tablanev", new SqlParameter("@tablanev", item));
                        string kapcsos = string.Empty;
                        foreach (var mezo in mezok)
                        {
                            // Every column is converted to nvarchar(2000), so longer values are
                            // cut to 2000 characters, and keeps its own name as alias. Columns id and
                            // nev give "convert(nvarchar(2000),id) as id,convert(nvarchar(2000),nev) as nev,".
                            kapcsos = kapcsos + "convert(nvarchar(2000)," + mezo + ") as " + mezo + ",";
                        }
                        // Drops the trailing comma. For columns id and nev the list ends in "as
                        // nev," and becomes a valid select list.
                        kapcsos = kapcsos.Substring(0, kapcsos.Length - 1);
                        
                        // The statement is T-SQL, so it runs on the store connection; the reader
                        // closes the connection once it has been read to its end.
                        DbCommand lista = ctx.Database.Connection.CreateCommand();
                        // Every table in tablak must have an idoszak_id column; otherwise the
                        // command throws and the whole export returns false.
                        lista.CommandText = "Select " + kapcsos + " from " + item + " where idoszak_id=@idoszak_id";
                        lista.Parameters.Add(new SqlParameter("@idoszak_id", id));
                        ctx.Database.Connection.Open();
                        foreach (DbDataRecord rekord in lista.ExecuteReader(System.Data.CommandBehavior.CloseConnection))
                        {
                                XmlNode recordRootNode = xdoc.CreateElement("Rekord");
                                TableRootNode.AppendChild(recordRootNode);
                            // For the adatforras table only the hpparam column is written, and it
                            // is always parsed as XML. For every other table all columns are
                            // written.
                            if (item != "adatforras")
                            {
                                for (int i = 0; i < rekord.FieldCount; i++)
                                {
                                    var mezoNev = rekord.GetName(i);
                                    // A database NULL gives an empty string here, so the Mezo
                                    // element is empty rather than missing.
                                    var mezoSzoveg = Convert.ToString(rekord.GetValue(i));
                                    XmlNode FieldNode = xdoc.CreateElement("Mezo");
                                    XmlAttribute FieldAtrrditle = xdoc.CreateAttribute("neve");
                                    FieldAtrrditle.Value = mezoNev;
                                    FieldNode.Attributes.Append(FieldAtrrditle);
                                    // The ertek column is inserted as markup, so a value of <a/>
                                    // becomes a child element, and text that is not well-formed
                                    // XML throws and fails the export. All other columns are
                                    // escaped, so <a/> is stored as &lt;a/&gt;.
                                    if (mezoNev == "ertek")
                                    {
                                        FieldNode.InnerXml = mezoSzoveg;
                                    }
                                    else
                                    {
                                        FieldNode.InnerText = mezoSzoveg;
                                    }

                                    recordRootNode.AppendChild(FieldNode);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < rekord.FieldCount; i++)
                                {
                                    var mezoNev = rekord.GetName(i);
                                    if (mezoNev=="hpparam")
                                    {
                                        var mezoSzoveg = Convert.ToString(rekord.GetValue(i));
                                        XmlNode FieldNode = xdoc.CreateElement("Mezo");
                                        XmlAttribute FieldAtrrditle = xdoc.CreateAttribute("neve");
                                        FieldAtrrditle.Value = mezoNev;
                                        FieldNode.Attributes.Append(FieldAtrrditle);
                                        FieldNode.InnerXml = mezoSzoveg;
                                        recordRootNode.AppendChild(FieldNode);
                                    }
                                    
                                }
                            }
                        }
                    }
                }

                // Saving only after all tables have been read means a failure part way through
                // leaves any existing file untouched.
                xdoc.Save(filenev);
                return true;
            }
            catch 
            {

                return false;
            }
        }
        /// <summary>
        /// Clearing ItemsSource first makes the combo box drop its old items. Reassigning the same
        /// list reference would otherwise not refresh it.
        /// </summary>
        public void IdoszakToDrpdown(ref ComboBox comboBoxidoszak)
        {
            comboBoxidoszak.ItemsSource = null;
            GetAllIdoszakWidthParams();
            comboBoxidoszak.ItemsSource = prgvar.idoszakok;
            comboBoxidoszak.DisplayMemberPath = "idoszak_nev";
            // Selection rule: an Aktidoszak_id of 0 selects the first item, a matching id selects
            // that period, and an id that is not found falls back to the first item. With ids 5
            // and 7 and Aktidoszak_id 9, index 0 is chosen and Aktidoszak_id becomes 5.
            if ((comboBoxidoszak.ItemsSource as List<idoszakwidthparams>).Count > 0)
            {
                if (prgvar.Aktidoszak_id == 0)
                {
                    comboBoxidoszak.SelectedIndex = 0;
                }
                else
                {
                    var contains = prgvar.idoszakok.Find(x => x.idoszak_azonosito == prgvar.Aktidoszak_id);
                    if (contains != null)
                    {
                        comboBoxidoszak.SelectedItem = contains;
                    }
                    else
                    {
                        comboBoxidoszak.SelectedIndex = 0;
                    }
                }
                prgvar.Aktidoszak_id = (comboBoxidoszak.SelectedItem as idoszakwidthparams).idoszak_azonosito;
            }
            else
            {
                // An empty list leaves nothing selected, and the current period id is reset to 0.
                prgvar.Aktidoszak_id = 0;
            }
        }
        /// <summary>
        /// Looks for the period whose end date is exactly one day before akt's start. A period
        /// starting on the 1st of a month therefore matches one ending on the last day of the month
        /// before. The match is exact equality, so an end value that carries a time of day never
        /// matches. When nothing matches, a new object with default fields is returned. When
        /// several rows match, the last one read wins.
        /// </summary>
        public idoszakwidthparams Vanelozoidoszak(idoszakwidthparams akt)
        {
            idoszakwidthparams aktfelvett = new idoszakwidthparams();
            using (kontir_elsoEntities ctx = new kontir_elsoEntities(ConnString))
            {
                var d0 = akt.idoszak_kezdete.AddDays(-1);
                var lista = ctx.idoszak.Where(x => x.idoszak_vege == d0);
                foreach (var rekord in lista)
                {
                    aktfelvett.hasznalt = rekord.hasznalt.GetValueOrDefault();
                    aktfelvett.hpparam = rekord.hpparam;
                    aktfelvett.idoszak_azonosito = rekord.idoszak_azonosito;
                    // A missing start date is replaced by today's date.
                    aktfelvett.idoszak_kezdete = rekord.idoszak_kezdete.GetValueOrDefault(DateTime.Today);
                    aktfelvett.idoszak_nev = rekord.idoszak_nev;
                    aktfelvett.idoszak_vege = rekord.idoszak_vege;
                }
            }
            return aktfelvett;
        }
        /// <summary>
        /// The raw SQL runs on the shared wkdc context, and its result columns map onto HivDisplay
        /// by name. telj is compared with 1 when valos is true and 0 otherwise, and ptipus with 1
        /// for vevok and -1 otherwise. fsz goes into a LIKE, so the caller adds any wildcards, as
        /// in A%. The inner joins drop hiv rows that have no hivfej header or szlaalanyok entry.
        /// The left join to partnerek filters nothing.
        /// </summary>
        public List<HivDisplay> GetAllHivbizonylat(int partnerid, string fsz, bool vevok,bool valos)
        {

            string q = string.Empty;

            q += "SELECT  hiv.id, hiv.hivszam, convert(nvarchar(100), dbo.fXmlValueOfruzitas(N'' + hiv.leiras + ''  + hiv.utalvanyszam, 'nev'),1) as ugyfel, hfej.erk_ datum,";
            q += "dbo.fSumSzalliXml(hfej.xml) as ertek,";
            q += "hiv.leiras + ' ' + hiv.utalvanyszam as leiras,";
            q += "dbo.fNevJelentes(hiv.hivtipus, hiv.partner_id, hiv.alegyseg_id, hiv.utalvanyszam, 0) as nevjel_export,";
            q += "hiv.idoszak_id as fk_idoszak,";
            q += "hiv.hivtipus as fk_hivatal,";
            q += "hiv.utalvanyszam as fk_utsz,";
            q += "hiv.arfoly_id as fk_arfoly,";
            q += "hiv.partner_id as fk_partner,";
            q += "hiv.alegyseg_id as fk_alegyseg,";
            q += "0 as nyomtatva,";
            q += "hiv.nev, ";
            q += "hiv.fizmod_id as fizmod ,";
            q += "hiv.szallszam as szallszam ,";
            q += "hiv.hatarid as hatarid";
            q += " FROM  dbo.hiv INNER JOIN ";
            q += "dbo.hivfej hfej ON dbo.hiv.hivtipus = hfej.fk_hivatal AND dbo.hiv.utalvanyszam = hfej.fk_utsz  INNER JOIN ";
            q += "dbo.szlaalanyok sz ON dbo.hiv.partner_id = sz.partner_id LEFT JOIN ";
            q += "dbo.partnerek p ON sz.szlap=p.partner_id";
            q += " WHERE";
            q += "  (hiv.partner_id = @p0) AND ";
            q += "  (hiv.telj = @p1) AND (hiv.ptipus = @p2) ";
            q += "  AND (hiv.hivszam like @p3)";

            return this.wkdc.Database.SqlQuery<HivDisplay>(q, new SqlParameter("@p0", partnerid), new SqlParameter("@p1", Convert.ToInt16(valos)), new SqlParameter("@p2", vevok ? 1 : -1), new SqlParameter("@p3", fsz)).ToList();
        }
        /// <summary>
        /// Same joins, filters and parameters as GetAllHivbizonylat. Here ugyfel is the plain
        /// description with the voucher number appended, and nevjel_export is computed from the
        /// header's xml by fNevJelentesxml.
        /// </summary>
        public List<HivDisplay> GetAllHivbizonylatS40hez(int partnerid, string fsz, bool vevok, bool valos)
        {

            string q = string.Empty;

            q += "SELECT  hiv.id, hiv.hivszam, hiv.leiras + ' ' + hiv.utalvanyszam as ugyfel, hfej.erk_ datum,";
            q += "dbo.fSumSzalliXml(hfej.xml) as ertek,";
            q += "hiv.leiras + ' ' + hiv.utalvanyszam as leiras,";
            q += "dbo.fNevJelentesxml(hiv.hivtipus,hfej.xml) as nevjel_export,";
            q += "hiv.idoszak_id as fk_idoszak,";
            q += "hiv.hivtipus as fk_hivatal,";
            q += "hiv.utalvanyszam as fk_utsz,";
            q += "hiv.arfoly_id as fk_arfoly,";
            q += "hiv.partner_id as fk_partner,";
            q += "hiv.alegyseg_id as fk_alegyseg,";
            q += "0 as nyomtatva,";
            q += "hiv.nev, ";
            q += "hiv.fizmod_id as fizmod ,";
            q += "hiv.szallszam as szallszam ,";
            q += "hiv.hatarid as hatarid";
            q += " FROM  dbo.hiv INNER JOIN ";
            q += "dbo.hivfej hfej ON dbo.hiv.hivtipus = hfej.fk_hivatal AND dbo.hiv.utalvanyszam = hfej.fk_utsz INNER JOIN ";
            q += "dbo.szlaalanyok sz ON dbo.hiv.partner_id = sz.partner_id LEFT JOIN ";
            q += "dbo.partnerek p ON sz.szlap=p.partner_id";
            q += " WHERE";
            q += "  (hiv.partner_id = @p0) AND ";
            q += "  (hiv.telj = @p1) AND (hiv.ptipus = @p2) ";
            q += "  AND (hiv.hivszam like @p3)";

            return this.wkdc.Database.SqlQuery<HivDisplay>(q, new SqlParameter("@p0", partnerid), new SqlParameter("@p1", Convert.ToInt16(valos)), new SqlParameter("@p2", vevok ? 1 : -1), new SqlParameter("@p3", fsz)).ToList();
        }
        /// <summary>
        /// Returns &lt;hpparameterek/&gt; when no period has this id. A matching row whose hpparam
        /// is null returns null.
        /// </summary>
        public string GetIdoszakParam(int idoszak_id)
        {
            string param = "<hpparameterek/>";
            foreach (var item in wkdc.idoszak.Where(x => x.idoszak_azonosito == idoszak_id).Select(x => x.hpparam))
            {
                param = item;
            }
            return param;
        }

        /// <summary>
        /// Finds the period whose start and end both enclose d0, with both ends inclusive. A
        /// missing end date counts as open-ended through DateTime.MaxValue. If periods overlap, the
        /// last row the query returns wins, in an order the query does not fix.
        /// </summary>
        public string GetIdoszakParam(DateTime d0 )
        {
            string param = "<hpparameterek/>";
            foreach (var item in wkdc.idoszak.Where(x => x.idoszak_kezdete <= d0 && d0 <= (x.idoszak_vege??DateTime.MaxValue)).Select(x => x.hpparam))
            {
                param = item;
            }
            return param;
        }

        /// <summary>
        /// Returns true even when no row has this id, because saving no changes succeeds. On
        /// failure the new values stay tracked in wkdc, so a later SaveChanges on that context
        /// tries them again.
        /// </summary>
        public bool SaveParam(int idoszak_id, string hpparam)
        {

            try
            {
                var lista = wkdc.idoszak.Where(a => a.idoszak_azonosito == idoszak_id);
                foreach (var rekord in lista)
                {
                    rekord.hpparam = hpparam;
                }
                wkdc.SaveChanges();
                return true;
                
            }
            catch 
            {
                return false;
            }
        }
    }
}
