/*
 * Manages accounting periods (idoszak) and the data tied to them. It imports exchange rates from a
 * spreadsheet into arfolyam inside one transaction and lists template files. It loads periods
 * through the shared wkdc context, either as entities or into the shared prgvar.idoszakok list. It
 * rewrites XML definition files, fills a new period's rows either from a template file or by
 * copying rows with SQL, deletes a period's rows from every table that carries idoszak_azonosito,
 * and checks whether a period may be deleted. IdoszakParamFeldolgoz and DeleteIdoszakAdatok take
 * the context as a parameter, so the caller decides which connection and transaction their SQL
 * runs in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Data.Entity;
using Spire.Xls;
using Spire.Xls.Core.Spreadsheet;
using System.Data.Entity.Infrastructure;
namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// Reads the first worksheet. Row 1, from column 3 on, holds currency headers, and column
        /// 1, from row 3 on, holds dates. Each cell at a date row and currency column becomes one
        /// rate row with bankid 1 when its date falls within d0..d1, both ends inclusive. Returns
        /// true after commit, or false after rollback if anything throws.
        /// </summary>
        public bool MnbExcelimport (DateTime d0, DateTime d1, string file)
        {
            // A local context, separate from the shared wkdc field, so this import's transaction
            // does not touch other work.
            kontir_elsoEntities wkdc = new kontir_elsoEntities();
            DbContextTransaction tr=null;
            try
            {
                dp r=new dp();
                // Opening the connection explicitly keeps it open for every query and SaveChanges,
                // so the transaction covers them all; the finally block closes it.
                wkdc.Database.Connection.Open();
                tr = wkdc.Database.BeginTransaction();
                
                
                Workbook workbook = new Workbook();
                workbook.LoadFromFile(file);
                Worksheet sheet = workbook.Worksheets[0];
                var range = sheet.Range[1,1];
                var cim=((XlsRange)range).Value;
                int rc=sheet.LastRow;
                int cc=sheet.LastColumn;
                r.dnem=string.Empty;
                for(int i=3;i<=cc;i++)
                {
                    // Only the first three characters of the header count, so "EUR rate" gives
                    // "EUR". A column whose code is not found in devizatip is skipped entirely.
                    r.dnem=ExcelStringAdatOlvas(sheet,1,i).SafeSubstring(0,3);
                    if(wkdc.devizatip.FirstOrDefault(p=>p.devrovnev==r.dnem)!=null)
                    {
                        for(int j=3;j<=rc;j++)
                        {
                            range = sheet.Range[j,1];
                            
                            // A cell that cannot be converted to a date throws, which lands in the
                            // catch block and rolls back the whole import.
                            var dato=Convert.ToDateTime(((XlsRange)range).Value);
                            if(dato>= d0 && dato<=d1)
                            {
                                dq rgl=new dq();  
                                range = sheet.Range[j,i];
                                
                                rgl.arf=new arfolyam();
                                rgl.arf.bankid=1;
                                rgl.arf.devrovnev=r.dnem;
                                rgl.arf.devdat=dato;
                                // The single cell value fills all three rate fields: devertk,
                                // deverte and devertv.
                                rgl.arf.devertk=Convert.ToDecimal(((XlsRange)range).Value);
                                rgl.arf.deverte=rgl.arf.devertk;
                                rgl.arf.devertv=rgl.arf.devertk;
                                // This query runs against the database, so entities added earlier
                                // in this loop and not yet saved are not matched here.
                                arfolyam akt=wkdc.arfolyam.Where(p=>p.devrovnev==rgl.arf.devrovnev && p.bankid==rgl.arf.bankid && p.devdat==rgl.arf.devdat).FirstOrDefault();
                                if(akt!=null)
                                {
                                    akt.deverte=rgl.arf.devertk;
                                    akt.devertk=rgl.arf.devertk;
                                    akt.devertv=rgl.arf.devertk;
                                    // When an existing row is updated, its euro-based columns are
                                    // reset to zero.
                                    akt.deverteure = akt.deverteurk = akt.deverteurv = 0;
                                }
                                else
                                {
                                    wkdc.arfolyam.Add(rgl.arf);
                                }
                                
                            }
                            
                        }    
                    }
                    
                }
                workbook.Dispose();
                // All inserts and updates are written in one SaveChanges call and made permanent
                // only by the Commit that follows.
                wkdc.SaveChanges();
                tr.Commit();
                return true;
        
        
            }
            catch
            {
                // tr is still null if the failure came before BeginTransaction, for example while
                // opening the connection.
                if(tr!=null)tr.Rollback();
                return false;
            }
            finally
            {
                if (wkdc.Database.Connection.State==ConnectionState.Open)wkdc.Database.Connection.Close();
                
            }
        }
        /// <summary>
        /// Searches the template folder and all its subfolders for files ending in "_Sablon.xml".
        /// Each file whose root element has a displnev attribute yields a sablon holding that
        /// display name and the file's full path. A file that fails to load is skipped without
        /// notice.
        /// </summary>
        public List<sablon> GetAllSablon(Int16 tipus)
        {
             var result=new List<sablon>();
             string[] dirs = Directory.GetFiles(prgvar.TemplatePath(), "*_Sablon.xml", SearchOption.AllDirectories);
             foreach(var item in dirs)
             {
                 
                 try
                 {
                     XElement root =XElement.Load(item);

                     if (root.Attribute("displnev")!=null)
                     {
                       
                        result.Add(new sablon(){displnev=root.Attribute("displnev").Value,
                                                filenev=item}
                                                );

                     }
                 }
             
                 catch
                 {
                 }
             }

            return result;

        }
        /// <summary>
        /// Reads through the shared wkdc context and returns the periods with the most recent start
        /// date first.
        /// </summary>
        public List<idoszak> GetAllIdoszak()
        {
            return (from u in wkdc.idoszak
                    orderby u.idoszak_kezdete descending
                    select u).ToList();
        }
        /// <summary>
        /// Rebuilds prgvar.idoszakok from the database in descending start-date order, copying each
        /// entity into an idoszakwidthparams.
        /// </summary>
        public void GetAllIdoszakWidthParams()
        {
            var query = from u in wkdc.idoszak
                    orderby u.idoszak_kezdete descending
                    select u;

          // The list is cleared first, so repeated calls replace its contents instead of appending
          // duplicates.
          prgvar.idoszakok.Clear();
          foreach(idoszak item in query)
          {
              idoszakwidthparams ip=new idoszakwidthparams();
              // A null hasznalt becomes the default value of its type.
              ip.hasznalt=item.hasznalt.GetValueOrDefault();
              ip.hpparam=item.hpparam;
              ip.idoszak_azonosito=item.idoszak_azonosito;
              // A null start date converts to DateTime.MinValue.
              ip.idoszak_kezdete=Convert.ToDateTime(item.idoszak_kezdete);
              ip.idoszak_nev=item.idoszak_nev;
              ip.idoszak_vege=item.idoszak_vege;
              prgvar.idoszakok.Add(ip);
          }          
        }

        /// <summary>
        /// Returns the period with the highest idoszak_azonosito, which is not necessarily the
        /// latest by date. If the table is empty, it returns a new unsaved idoszak whose end date
        /// is December 31 of the previous year.
        /// </summary>
        public idoszak UtolsoIdoszak()
        {
           
            idoszak utolso=new idoszak();
            utolso.idoszak_vege=new DateTime(DateTime.Today.Year-1,12,31);

            var query= (from u in wkdc.idoszak
                        orderby u.idoszak_azonosito descending
                        select u).Take(1);
           
            foreach (var item in query)
            {
                 utolso=item;
            }
           return utolso;
        }


        /// <summary>
        /// Writes a converted copy of the file next to it, named filename + "XX". Tags are
        /// lowercased, a few names are renamed, and the result is saved in ISO-8859-2. Depending on
        /// the extension, it is then reloaded and restructured further.
        /// </summary>
        public void KixConvert(string filename)
        {
            string newfilename=filename+"XX";
            XmlDocument doc = new XmlDocument();
            doc.Load(filename);
            string result=doc.InnerXml;
            result=strproc.LowerCaseTags(result);
            // These replacements run after lowercasing, so they match only lowercase forms. The
            // last two restore mixed case for two specific identifiers.
            result = result.Replace(@"<modelinvlift>", "<modelinvlista>");
            result = result.Replace(@"</modelinvlift>", "</modelinvlista>");
            result = result.Replace(@"strfeltoltesvize",@"strFeltoltesVize");
            result = result.Replace(@"funceladatolvasas", "funcEladatOlvasas");
            StringReader sr = new StringReader(result);
            XmlTextReader reader = new XmlTextReader(sr);
            // With no resolver set, the reparse does not load external DTDs or entities.
            reader.XmlResolver = null;
            doc.Load(reader);           

            // FileMode.Create overwrites any earlier XX file.
            Stream s=File.Open(newfilename, FileMode.Create, FileAccess.Write,FileShare.None);
            XmlWriterSettings w = new XmlWriterSettings();           
            w.Encoding=Encoding.GetEncoding("ISO-8859-2");
            XmlWriter wr= XmlWriter.Create(s,w);
            doc.Save(wr);
            s.Close();
            // Files with the configured list extension: in rowsets whose tipus is "VISSZA", each
            // mezo's text is converted by Kontirfbparam2xmlparam and stored as a child element in
            // place of that text. A rowset without a tipus attribute throws here.
            if(Path.GetExtension(filename)==Properties.Settings.Default.LvwXmlExtension)
            {
                XElement root = XElement.Load(newfilename);
                if(root!=null)
                {
                    root.Add(new XAttribute("eszlelemkod","UTF-8"));
                    
                }
                var rowsetek=root.Elements("rowset").Where(p=>p.Attribute("tipus").Value=="VISSZA");
                if (rowsetek!=null)
                {
                    var query = from d in rowsetek.Elements("sor")
                                select d;

                    foreach (var sor in query)
                    {
                        var query2 = from d in sor.Elements("mezo")
                                    select d;
                        foreach (var mezo in query2)
                        {
                            string funkcion=mezo.Value;
                            funkcion=strproc.Kontirfbparam2xmlparam(funkcion);
                            // Setting Value to empty removes the old text, so afterwards the mezo
                            // holds only the parsed element.
                            mezo.Value=string.Empty;
                            // The converted string must parse as one well-formed element.
                            // Otherwise the method throws after the XX file has already been
                            // written in its intermediate form.
                            XElement newmezo=XElement.Parse(funkcion);
                            mezo.Add(newmezo);
                        }
                    }
                }
                root.Save(newfilename);
            }
            // Files with the configured ops extension: each oszlop's nev and eredmenyfeltoltese
            // attributes are turned into child elements, then all of its attributes are removed.
            if(Path.GetExtension(filename)==Properties.Settings.Default.OpsXmlExtension)
            {
                
                XElement root = XElement.Load(newfilename);
                if(root!=null)
                {
                    root.Add(new XAttribute("eszlelemkod","UTF-8"));
                    
                }
                var oszlopok=root.Elements("oszlop").Select(p=>p);
                if (oszlopok!=null)
                {
                    
                    foreach (var oszlop in oszlopok)
                    {
                            XAttribute nev=oszlop.Attribute("nev");
                            if (nev!=null)
                            {
                                string funkcio=nev.Value;
                                XElement newnev=XElement.Parse(strproc.Kontirfbparam2xmlparam(funkcio));
                                // AddFirst puts each new element at the front. When both
                                // attributes exist, the eredmenyfeltoltese element is added second
                                // and so ends up before the nev element.
                                oszlop.AddFirst(newnev);
                            }
                            XAttribute nev2=oszlop.Attribute("eredmenyfeltoltese");
                            if (nev2!=null)
                            {
                                string funkcio=nev2.Value;
                                // The value's first letter is uppercased and the result is wrapped
                                // in an eredmenyfeltoltese element built by string concatenation.
                                XElement newnev=XElement.Parse("<eredmenyfeltoltese>"+StringExtensions.UppercaseFirst(funkcio)+"</eredmenyfeltoltese>");
                                oszlop.AddFirst(newnev);
                            }
                            oszlop.RemoveAttributes();

                    }
                }
                root.Save(newfilename);
            }
        }
       
        /// <summary>
        /// Runs in one of two modes. For a template file, each rowset whose tipus names an existing
        /// table has its sor rows inserted under period id, and USU is then seeded from
        /// USRsettings. When filenev is "IDO", the idoszak row and the USU, UPN, UXP and UXZ rows
        /// for period id and entity eid are copied from source rows. Each of those copies is
        /// guarded by "not exists", so running it again adds no duplicates.
        /// </summary>
        public void IdoszakParamFeldolgoz(kontir_elsoEntities _wkdc,sablon sb, Int16 id, Int16 eid)
        {
            if(sb.filenev!="IDO")
            {
                XElement root = XElement.Load(sb.filenev);


                if (root != null)
                {
                    var query = from d in root.Elements("rowset")
                                select d;
                    string mytable=string.Empty;
                    string str_ins=string.Empty;
                    foreach (var rowset in query)
                    {
                        // The tipus attribute is used directly as the table name, and TableExist
                        // decides whether the rowset is processed.
                        mytable=rowset.Attribute("tipus").Value;
                        if(TableExist(_wkdc,mytable))
                        {
                            if(mytable!="USU")
                            {
                                // For ordinary tables the column list begins with
                                // idoszak_azonosito and the values begin with id. USU instead uses
                                // a fixed column list.
                                str_ins="INSERT into " + mytable + "(idoszak_azonosito,";
                            }
                            else
                            {
                                str_ins="INSERT into USU (idoszak_azonosito,ent_azon,ufelhazon,uftipview,utlevnev,utel) values (";
                            }
                            var query2 = from d in rowset.Elements("sor")
                                        select d;
                        
                            foreach(var row in query2)
                            {
                                string strmezonev=string.Empty;
                                string strmezovalues=string.Empty;
                                string strvalues=string.Empty;
                                List<object> parameters=new List<object>();
                                var query3 = from d in row.Elements("mezo")
                                            select d;
                                foreach(var mezo in query3)
                                {
                                    var mezonev=mezo.Attribute("nev").Value;
                                    var mezoval=mezo.Value;      
                                        
                                    // Each column name is bracketed with any "]" doubled, which
                                    // makes it a quoted SQL Server identifier.
                                    strmezonev=strmezonev + "[" + mezonev.Replace("]", "]]") + "]" +",";
                                    // For ent_azon and eid the value is the first child node's
                                    // string form rather than mezo.Value. A mezo with no child
                                    // node throws here.
                                    if(mezonev=="ent_azon" || mezonev=="eid")
                                    {
                                       // Placeholders are numbered from the list's current length,
                                       // so @p0, @p1 and so on line up with the positional
                                       // parameters passed to ExecuteSqlCommand.
                                       strmezovalues=strmezovalues+"@p"+parameters.Count.ToString()+",";
                                       parameters.Add(mezo.FirstNode.ToString());
                                    }
                                    else if(mezonev=="idoszak_azonosito")
                                    {
                                        // A template field named idoszak_azonosito takes the
                                        // target period id instead of its own text.
                                        strmezovalues=strmezovalues+id.ToString() +@",";
                                    }
                                    else
                                    {
                                        if(!String.IsNullOrEmpty(mezoval))
                                        {
                                            strmezovalues+="@p"+parameters.Count.ToString()+",";
                                            parameters.Add(mezoval);
                                        }
                                        else
                                        {
                                            // An empty field value becomes a SQL NULL literal and
                                            // uses no parameter.
                                            strmezovalues+=@"NULL,";
                                        }
                                    }                                 
                                }
                                // Drops the trailing comma. A sor with no mezo leaves both strings
                                // empty, and Substring(0,-1) throws.
                                strmezonev = strmezonev.Substring(0,strmezonev.Length-1);
                                strmezovalues = strmezovalues.Substring(0,strmezovalues.Length-1);
                                if(mytable!="USU")
                                {
                                    // For example, table ABC with fields a="x" and b="" under id 5
                                    // gives "INSERT into ABC(idoszak_azonosito,[a],[b]) values
                                    // (5,@p0,NULL)".
                                    strvalues = str_ins + strmezonev +") values  (" + id.ToString() + "," + strmezovalues +")";
                                }
                                else
                                {
                                    // USU values are placed in the mezo order given, so the
                                    // template must list them to match ent_azon, ufelhazon,
                                    // uftipview, utlevnev, utel.
                                    strvalues=  str_ins + id.ToString() + ", " + strmezovalues + ")";
                                }
                                _wkdc.Database.ExecuteSqlCommand(strvalues, parameters.ToArray());
                            }

                        }
                        
                        
                    }
                }
                        
                // After the template rows, USU is also given one row per USRsettings entry of
                // entity '0', with empty utlevnev and utel.
                _wkdc.Database.ExecuteSqlCommand(@"INSERT into USU (idoszak_azonosito,ent_azon,ufelhazon,uftipview,utlevnev,utel) select " + id.ToString() +
                     @" , 0,felhazon,tipus,'','' from USRsettings where ent_azon='0'");
                
            }
            else
            {
                string parstring=string.Empty;
                // The period row is created only when no idoszak row with this id exists yet.
                parstring=@"INSERT into idoszak (idoszak_azonosito,idoszak_nev,kiiktatott) select "   + id.ToString() + @",'Banki exportból létrehozott idoszakok','0' 
                            where not exists ( select 1 from idoszak where idoszak_azonosito= "   + id.ToString() +	") ";
                _wkdc.Database.ExecuteSqlCommand(parstring);

                // Copies the user settings of the entity prgvar.Kontir_kod from brUSRsettings to
                // entity eid, setting masajatos to '-1' and skipping users already present for
                // this period and entity.
                parstring=@"INSERT into USU (idoszak_azonosito,ent_azon,ufelhazon,uftipview,utlevnev,utel,masajatos)
                select "   + id.ToString() + ",'" + eid.ToString() +	@"',bu.felhazon,bu.tipus,'','' ,'-1' from brUSRsettings bu 	where ent_azon='" + prgvar.Kontir_kod +	@"'  
	                and not exists (select 1 from USU where idoszak_azonosito="   + id.ToString() +	
							" and ent_azon="   + eid.ToString() +	" and ufelhazon=bu.felhazon)";
                _wkdc.Database.ExecuteSqlCommand(parstring);

                // Copies the UPN rows of entity prgvar.Kontir_kod to entity eid. The duplicate
                // check compares uzlet_tip.
                parstring=@"INSERT into UPN (idoszak_azonosito,ent_azon,upnev,upkezdozarlet, upvegzarlet,updt)
                select "   + id.ToString() + ", '"   + eid.ToString() + @"' , bu.upnev,bu.upkezdozarlet,bu.upvegzarlet,bu.updt from UPN bu
                where ent_azon='"   + prgvar.Kontir_kod +	@"'  and not exists (select 1 from UPN where idoszak_azonosito="   + id.ToString() +	" and ent_azon='" + eid.ToString() +	"' and uzlet_tip=bu.uzlet_tip)";
                _wkdc.Database.ExecuteSqlCommand(parstring);

                // UXP and UXZ are addressed by three-part names in the database prgvar.Kontir_db,
                // and rows are copied from entity '0'.
                parstring=@"INSERT into " + prgvar.Kontir_db + @".dbo.UXP (idoszak_azonosito,ent_azon,upaz,feladat_kod)
                select " + id.ToString() + @",
		                '"   + eid.ToString() +	@"',
		                upaz,feladat_kod
                from " + prgvar.Kontir_db +	@".dbo.UXP bu where ent_azon='0' and not exists (select 1 from UXP where idoszak_azonosito="   + id.ToString() +	
			                 @" and ent_azon="   + eid.ToString() +	" and upaz=bu.upaz and feladat_kod=bu.feladat_kod)";

                _wkdc.Database.ExecuteSqlCommand(parstring);
                parstring=@"INSERT into " + prgvar.Kontir_db + @".dbo.UXZ (idoszak_azonosito,ent_azon, upzaz,nyitozar,zartzar,zlezar,uzemi) 
		                select " + id.ToString() + @",'" +  eid.ToString() + @"',upzaz,nyitozar,zartzar,zlezar,uzemi
                from " + prgvar.Kontir_db +	@".dbo.UXZ bu where ent_azon='0'  and not exists (select 1 from UXZ where idoszak_azonosito="   + id.ToString() +@" and ent_azon='" + eid.ToString() +	"' and upzaz=bu.upzaz)";
                _wkdc.Database.ExecuteSqlCommand(parstring);

            }


        }

        /// <summary>
        /// Lists every user table (xtype 'U') that has an idoszak_azonosito column, except INTERF
        /// and Report_customparam, and deletes period id's rows from each, in the order the query
        /// returns them.
        /// </summary>
        public void DeleteIdoszakAdatok(kontir_elsoEntities _wkdc,Int16 id)
        {
            string parstring=@"select name from dbo.sysobjects, dbo.syscolumns
                                where sysobjects.id = syscolumns.id and xtype = 'U' 
                                and COL_NAME(syscolumns.id, syscolumns.colid)='idoszak_azonosito' and sysobjects.name not in('INTERF','Report_customparam')";
            DbRawSqlQuery<string> ujadat=_wkdc.Database.SqlQuery<string>(parstring);
            foreach (string item in ujadat)
            {
                string str_dele=@"delete from " + item + " where idoszak_azonosito="+id.ToString();
                _wkdc.Database.ExecuteSqlCommand(str_dele);
            }
        }

        /// <summary>
        /// Returns true only when none of the branches returns a row. Each branch yields 1 if its
        /// table has a row, and UNION collapses the results to at most one row, so n ends as 0 or
        /// 1.
        /// </summary>
        public bool Idoszaktorolheto(Int16 id)
        {
            // The myTabj branch has no period filter, so any row in that table makes every period
            // count as non-deletable.
            string parstring=@"
                            select top 1 1 from dbo.myTabj
                            union
	                            select top 1 1 from INTERF	where idoszak_azonosito=@p0
                            union 
	                            select top 1 1 from VEVOSZ where idoszak_azonosito=@p0
                            union
	                            select top 1 1 from partnerek	where idoszak_azonosito=@p0
	                            union 
	                            select top 1 1 from szamlaf where idoszak_azonosito=@p0
	                            union
	                            select top 1 1 from  szamlaf_h where idoszak_azonosito=@p0
	                            union
	                            select top 1 1 from szamlaf_u where idoszak_azonosito=@p0
                                union
	                            select top 1 1 from szamlaf_u_o where idoszak_azonosito=@p0
                                ";
            // The single @p0 placeholder, used in each filtered branch, is bound to id.
            DbRawSqlQuery<int> vizsg=wkdc.Database.SqlQuery<int>(parstring,id);
            int n=0;
            foreach(int item in vizsg)
            {
                n+=item;
            }
            if(n==0)
            {
                return true;
            }
            else
            {
                return false;
            }



        }
    }
}
