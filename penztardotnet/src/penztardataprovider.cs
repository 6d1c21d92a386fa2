using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data.Entity.Validation;



namespace penztardotnet
{
    public partial class penztardataprovider
    {
        public kontir_elsoEntities wkdc;
        private string ConnString;

        public penztardataprovider()
        {
            wkdc = null;
            // stringből csinálunk connectionstringot
            ConnString = prgvar.EFConnectionString;

            if (wkdc == null)
                wkdc = new kontir_elsoEntities(!string.IsNullOrEmpty(prgvar.EFConnectionString) ? prgvar.EFConnectionString : string.Empty);
        }

        #region Common
        /// <summary>
        /// Visszaadja null-ként, ha string null vagy whitespace.
        /// Ha csak üres stringről van szó (""), akkor azt null-ként adja vissza
        /// </summary>
        public string IsNull(string s)
        {
            // A string of only spaces or tabs also becomes null, not just "".
            return !string.IsNullOrWhiteSpace(s) ? s : null;
        }

        /// <summary>
        /// Visszaadja null-ként, ha Nullable DateTime null vagy DateTime.MinValue.
        /// </summary>
        public DateTime? IsNull(DateTime? s)
        {
            // DateTime.MinValue is treated as "no date" and returns null.
            return s == null || s == DateTime.MinValue ? (DateTime?)null : s;
        }

        /// <summary>
        /// Visszaadja a mai dátumot, ha null-ból jön
        /// </summary>
        public DateTime IsNull(DateTime s)
        {
            // Today carries no time part, so an unset date becomes today at 00:00.
            return s == DateTime.MinValue ? DateTime.Today : s;
        }

        /// <summary>
        /// After a failed save, drops its added, changed and deleted entries from the shared wkdc,
        /// so the next SaveChanges does not try them again.
        /// </summary>
        private void Elvet()
        {
            foreach (var e in wkdc.ChangeTracker.Entries().Where(x => x.State != EntityState.Unchanged).ToList()) e.State = EntityState.Detached;
        }


        /// <summary>
        /// Visszaadja egy tábla valamely attribútumának
        /// a különböző értékeit (DISTINCT jelleggel), amely érték nem egyezik a kiveve értékével.
        /// Felhasználja többek közt a combobox-okba kiteendő adatok előállításának.
        /// </summary>
        private List<string> GetTablabanattributumkiveveegy(kontir_elsoEntities _wkdc, string attr, string kiveve)
        {
            kontir_elsoEntities wkdcx = _wkdc ?? wkdc;

            string sqlstring = string.Empty;

            // The column name cannot be a query parameter, so it is spliced in with every "]"
            // doubled to keep it inside the bracketed identifier. The value is bound through {1},
            // and attr is passed as argument 0 so that {1} refers to kiveve. Rows where the column
            // is NULL are dropped too, since NOT (NULL = x) is not true in SQL.
            sqlstring = "Select distinct ([" + attr.Replace("]", "]]") + "]) as Col1 from penztar where (not [" + attr.Replace("]", "]]") + "]={1})";

            return wkdcx.Database.SqlQuery<string>(sqlstring, attr, kiveve).ToList();
        }

        /// <summary>
        /// Egy adott táblanév létezését vizsgálja.
        /// </summary>
        private bool TableExist(kontir_elsoEntities _wkdc, string tablename)
        {
            // A null name is sent as an empty string, so the parameter always has a value.
            int numberoftable = _wkdc.Database.SqlQuery<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME={0}",
                tablename ?? string.Empty).SingleOrDefault();

            // Only exactly one match counts as existing. The same name in two schemas gives 2,
            // which returns false.
            return numberoftable == 1 ? true : false;
        }

        #endregion Common

        #region devizatip
        /// <summary>
        /// Egy devizatip objektumokat tartalmazó List-tel tér vissza, amely minden
        /// devizatip-ját tartalmazza.
        /// </summary>
        public List<devizatip> GetAllDevizatip()
        {
            List<devizatip> adatok = new List<devizatip>();
            adatok = (from a in wkdc.devizatip
                      where a.devrovnev != null
                      orderby a.devrovnev
                      select a).ToList();
            return adatok;
        }

        /// <summary>
        /// Egy devizatipdispl objektumokat tartalmazó List-tel tér vissza, amely minden
        /// devizatip-ját tartalmazza.
        /// </summary>
        public List<devizatipdispl> GetAllDevizatipII()
        {
            List<devizatipdispl> adatok = new List<devizatipdispl>();

            // Rows with a null devrovnev are left out and never appear in the list.
            var next = (from a in wkdc.devizatip
                        where a.devrovnev != null
                        orderby a.devrovnev
                        select a);

            foreach (var row in next)
            {
                devizatipdispl celem = new devizatipdispl();
                celem.displ = row.devnev + " - " + row.devrovnev + "       ";
                celem.devrovnev = row.devrovnev;
                celem.dt.devnev = row.devnev;
                celem.dt.devrovnev = row.devrovnev;
                celem.dt.hasznalt = row.hasznalt;
                adatok.Add(celem);
            }
            return adatok;
        }

        /// <summary>
        /// newormodi==0: A DEVIZATIP táblába beír egy új devizatipot, 
        /// amelynek értéke a paraméterként kapott objektum-változó (DEVIZATIP típusú) értékei.
        /// newormodi==1: A DEVIZATIP tábla paraméterként kapott objektum-változóban (DEVIZATIP típusú) megadott
        /// devrovnev sorában lévő DEVNEV értékét a HASZNALT-ot frissíti a
        /// paraméterként kapott objektum-változóban (DEVIZATIP típusú) megadott értékre.
        /// Visszaadja rendre a true/false értéket attól függően, hogy sikerült-e a művelet.
        /// newormodi==2: A DEVIZATIP tábla paraméterként kapott objektum-változóban (DEVIZATIP típusú) megadott
        /// devrovnev sort törli, és az ARFOLYAM tábla ugyanezzel a devrovnev-vel rendelkező sorait is törli.
        /// </summary>
        public bool DevizatipMuv(devizatip adat, short newormodi)
        {
            try
            {
                if (newormodi == (short)MuvFajta.New)
                {
                    wkdc.devizatip.Add(adat);
                }

                if (newormodi == (short)MuvFajta.Modi)
                {
                    // Every row with the given code is updated. If none matches, nothing changes
                    // and the call still returns true.
                    foreach (devizatip o in wkdc.devizatip.Where(h => h.devrovnev == adat.devrovnev))
                    {
                        o.devnev = adat.devnev;
                        o.hasznalt = adat.hasznalt;
                    }
                }
                if (newormodi == (short)MuvFajta.Torol)
                {
                    //levesszük az ARFOLYAM táblából is a megfelelő sorokat
                    foreach (arfolyam o in wkdc.arfolyam.Where(h => h.devrovnev == adat.devrovnev))
                    {
                        wkdc.arfolyam.Remove(o);
                    }

                    foreach (devizatip o in wkdc.devizatip.Where(h => h.devrovnev == adat.devrovnev))
                    {
                        wkdc.devizatip.Remove(o);
                    }
                }
                // This saves every pending change on the shared wkdc context, not only this
                // call's. An unknown newormodi saves without changing anything and returns true.
                wkdc.SaveChanges();
                return true;
            }
            catch
            {
                Elvet();
                return false;
            }
        }

        /// <summary>
        /// Egy deviza egy bankjának árfolyamai, a legújabb elöl.
        /// </summary>
        public List<arfolyam> GetAllArfolyam(string devrovnev, int bankid)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
                return _wkdc.arfolyam.Where(h => h.devrovnev == devrovnev && h.bankid == bankid).OrderByDescending(h => h.devdat).ToList();
        }

        /// <summary>
        /// Az árfolyamokat devrovnev, bankid és devdat szerint beírja, a meglévőknél a három árfolyamot
        /// frissíti. Egyetlen mentés, hiba esetén false.
        /// </summary>
        public bool ArfolyamMuv(params arfolyam[] adatok)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                try
                {
                    foreach (arfolyam adat in adatok)
                    {
                        arfolyam o = _wkdc.arfolyam.Find(adat.devrovnev, adat.bankid, adat.devdat);
                        if (o == null) { _wkdc.arfolyam.Add(adat); continue; }
                        o.devertv = adat.devertv;
                        o.devertk = adat.devertk;
                        o.deverte = adat.deverte;
                    }
                    _wkdc.SaveChanges();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Egy adott devizatip - wdevrovnev - teljes adatsorát adja vissza devizatip típusú objektumként
        /// wdevrovnev nem üres, a kiolvasás az adatbázisból soros
        /// </summary>
        private bool EgyDevizaadatkiolvas(kontir_elsoEntities _wkdcx, string devrovnev, ref devizatip adat)
        {
            kontir_elsoEntities wkdcx = _wkdcx ?? wkdc;
            try
            {
                // An empty devrovnev afterwards means no row was found. The other fields keep
                // their earlier values then. If several rows match, the last one read wins.
                adat.devrovnev = "";
                if (!string.IsNullOrEmpty(devrovnev))
                {
                    foreach (devizatip row in wkdcx.devizatip.Where(h => h.devrovnev == devrovnev))
                    {
                        adat.devnev = row.devnev;
                        adat.devrovnev = row.devrovnev;
                        adat.hasznalt = row.hasznalt;
                    }
                }
                // This returns true whether or not a row was found. Only an exception, including a
                // null adat, gives false.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// wdevrovnev nem üres, a keresés az adatbázisból soros
        /// igazzal tér vissza, ha bent van
        /// Csak igazat-hamisat adaggreg
        /// </summary>
        private bool EgyDevizaadatkeres(kontir_elsoEntities _wkdcx, string devrovnev)
        {
            kontir_elsoEntities wkdcx = _wkdcx ?? wkdc;
            try
            {
                int db = 0;
                // An empty code counts as found without querying the database.
                if (devrovnev != "")
                {
                    db = wkdcx.devizatip.Where(h => h.devrovnev == devrovnev).Count();
                }
                else db = 1;
                return db > 0;
            }
            catch
            {
                // A failed query is reported the same way as a missing code.
                return false;
            }
        }
        #endregion devizatip

        #region banktip
        /// <summary>
        /// Egy banktipdispl objektumokat tartalmazó List-tel tér vissza, amely minden
        /// banktip-ját tartalmazza.
        /// </summary>
        public List<banktipdispl> GetAllBanktip()
        {
            List<banktipdispl> adatok = new List<banktipdispl>();
            // The filter is on banknev, but the list is sorted by rnev.
            var next = (from a in wkdc.bank
                        where a.banknev != null
                        orderby a.rnev
                        select a);

            foreach (var row in next)
            {
                banktipdispl celem = new banktipdispl();
                // Example display: name "X", rnev "Y", bankid 5 gives "X - Y (5) ".
                celem.displ = row.banknev + " - " + row.rnev + " (" + row.bankid.ToString() + ") "; ;
                celem.dt.bankid = row.bankid;
                celem.dt.rnev = row.rnev;
                celem.dt.banknev = row.banknev;
                celem.dt.hasznalt = row.hasznalt;
                adatok.Add(celem);
            }
            return adatok;
        }

        /// <summary>
        /// newormodi==0: A BANK táblába beír egy új bank-ot, 
        /// amelynek értéke a paraméterként kapott objektum-változó (bank típusú) értékei.
        /// newormodi==1: A BANK tábla paraméterként kapott objektum-változóban (bank típusú - csak banknev vagy hasznalt változtatható . nem!) megadott
        /// bankid sorában lévő BANKNEV értékét a HASZNALT-ot frissíti a
        /// paraméterként kapott objektum-változóban (bank típusú) megadott értékre.
        /// newormodi==2: A BANK tábla paraméterként kapott objektum-változóban (bank típusú) megadott
        /// BANKID sort törli, és az ARFOLYAM tábla ugyanezzel a bankid-vel rendelkező sorait is törli.
        /// newormodi==2 esetén 0-t, egyébként a bankid-ot adja vissza, hiba esetén -1-et.
        /// </summary>
        public int BanktipMuv(bank adat, short newormodi)
        {
            try
            {
                if (newormodi == (short)MuvFajta.New)
                {
                    wkdc.bank.Add(adat);
                }

                if (newormodi == (short)MuvFajta.Modi)
                {
                    // Only banknev and hasznalt are copied, so rnev cannot be changed through an
                    // update.
                    foreach (bank o in wkdc.bank.Where(h => h.bankid == adat.bankid))
                    {
                        o.banknev = adat.banknev;
                        o.hasznalt = adat.hasznalt;
                    }
                }
                if (newormodi == (short)MuvFajta.Torol)
                {
                    //levesszük az ARFOLYAM táblából is a megfelelő sorokat
                    foreach (arfolyam o in wkdc.arfolyam.Where(h => h.bankid == adat.bankid))
                    {
                        wkdc.arfolyam.Remove(o);
                    }

                    foreach (bank o in wkdc.bank.Where(h => h.bankid == adat.bankid))
                    {
                        wkdc.bank.Remove(o);
                    }
                }

                wkdc.SaveChanges();

                // Delete returns 0 and add or update returns adat.bankid as it stands after
                // SaveChanges. For example, an update of bankid 5 gives 5, and any exception gives
                // -1.
                return newormodi == (short)MuvFajta.Torol ? 0 : adat.bankid;

             }
            catch
            {
                Elvet();
                return -1;
            }
        }

        /// <summary>
        /// Egy adott bankid-vel rendelkező bankcél teljes adatsorát adja vissza banktip típusú objektumként.
        /// wbankid nem üres, a kiolvasás az adatbázisból soros
        /// </summary>
        private bool EgyBankadatkiolvas(kontir_elsoEntities _wkdcx, int bankid, ref bank adat)
        {
            kontir_elsoEntities wkdcx = _wkdcx ?? wkdc;

            try
            {
                // A bankid of 0 afterwards means no row matched. The other fields are left
                // unchanged in that case.
                adat.bankid = 0;
                foreach (bank row in wkdcx.bank.Where(h => h.bankid == bankid))
                {
                    adat.bankid = row.bankid;
                    adat.banknev = row.banknev;
                    adat.hasznalt = row.hasznalt;
                    adat.rnev = row.rnev;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Egy adott bank.rnev-vel rendelkező bankcél teljes adatsorát adja vissza banktip típusú objektumként.
        /// rnev nem üres, a kiolvasás az adatbázisból soros
        /// </summary>
        private bool EgyBankadatkiolvas(kontir_elsoEntities _wkdcx, string rnev, ref bank adat)
        {
            kontir_elsoEntities wkdcx = _wkdcx ?? wkdc;

            try
            {
                adat.bankid = 0;
                // With several rows of the same rnev, the values of the last one read are kept.
                foreach (bank row in wkdcx.bank.Where(h => h.rnev == rnev))
                {
                    adat.bankid = row.bankid;
                    adat.banknev = row.banknev;
                    adat.hasznalt = row.hasznalt;
                    adat.rnev = row.rnev;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// igazzal tér vissza, ha létezik a paraméterként kapott bank.rnev érték a BANK táblában.
        /// Csak igazat-hamisat adaggreg.
        /// rnev nem üres, a keresés az adatbázisból soros
        /// </summary>
        private bool EgyBankadatkeres(kontir_elsoEntities _wkdcx, string rnev)
        {
            kontir_elsoEntities wkdcx = _wkdcx ?? wkdc;

            try
            {
                // Unlike the currency check, an empty rnev is looked up like any other value.
                int db = wkdcx.bank.Where(h => h.rnev == rnev).Count();
                return db > 0;
            }
            catch
            {
                return false;
            }
        }
        #endregion banktip
    }
}
