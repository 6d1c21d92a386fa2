/*
 * Reads and writes users, user groups and their rights through the Entity Framework context
 * kontir_elsoEntities, as part of penztardataprovider. Some methods open a short-lived context
 * from ConnString, while others share the class's wkdc context, so their SaveChanges also saves
 * whatever else that context is tracking. The rights methods build the list of selectable rights
 * from the ujogok.Jogok table and mark the ones a group or user holds. They write an edited list
 * back by deleting every stored right and inserting the checked ones inside one transaction. User
 * profiles are XML text, and a default document with Kiadas set to false stands in when one is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data.SqlClient;
using System.Data;
using System.Data.Sql;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Windows;
using System.Windows.Controls;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /******************************************CSOPORTMŰVELETEK*******************************************/
        public List<kruser> GaetAllGroupInUser(int grid)
        {
            List<kruser> Alista = new List<kruser>();
            using (kontir_elsoEntities wkdc = new kontir_elsoEntities(ConnString))
            {
                // ToList runs the query while the context is still open, so the returned list
                // stays usable after the using block disposes it; an unknown grid gives an empty
                // list.
                Alista = wkdc.kruser.Where(kr => kr.krusergroupid == grid).OrderBy(kr => kr.krusernev).ToList();
            }
            return Alista;
        }

        public List<kruser> GaetAllUser()
        {
            List<kruser> Alista = new List<kruser>();
            using (kontir_elsoEntities wkdc = new kontir_elsoEntities(ConnString))
            {
                // Every user of every group, ordered by krusernev.
                Alista = wkdc.kruser.OrderBy(kr => kr.krusernev).ToList();
            }
            return Alista;
        }

        /********************************CSOPORT INSERT UPDATE DELETE*****************************************/

        public int UserGroupMuv(krusergroup adat, short newormodi)
        {
            // Any exception, whether from the stored procedure or from SaveChanges, ends in -1, so
            // callers cannot tell the failing step apart.
            try
            {
                short? WRet = 0;
                // For New and Modi the changes go into the shared wkdc context and are saved
                // together with anything else it holds pending.
                if (newormodi == (short)MuvFajta.New) wkdc.krusergroup.Add(adat);
                if (newormodi == (short)MuvFajta.Modi)
                {
                    // Only ugnev, ugprofile and ervveg are copied; the other columns of the stored
                    // group keep their values, and a missing id changes nothing yet still returns
                    // that id.
                    var wlista = wkdc.krusergroup.Where(k => k.krusergroupid == adat.krusergroupid);
                    foreach (var item in wlista)
                    {
                        item.ugnev = adat.ugnev;
                        item.ugprofile = adat.ugprofile;
                        item.ervveg = adat.ervveg;
                    }
                }
                if (newormodi == (short)MuvFajta.Torol)
                {

                    // The stored procedure reports its result through the output parameter ret,
                    // read back as a short once the call returns.
                    ObjectParameter w1 = new ObjectParameter("ret", typeof(short));
                    wkdc.usergroup_torol(adat.krusergroupid, w1);
                    WRet = Convert.ToInt16(w1.Value);
                }
                wkdc.SaveChanges();
                // Delete returns the procedure's ret value; New and Modi return
                // adat.krusergroupid, read after SaveChanges so a key the store sets on insert is
                // what comes back.
                if (newormodi == (short)MuvFajta.Torol) return Convert.ToInt32(WRet); else return adat.krusergroupid;
            }
            catch
            {
                return -1;
            }
        }

        /*******************************CSOPORT JOGOSULTSÁGOK KEZELÉSE*******************************************/
        public List<UserJog> GroupJogokKiolvas(int guid)
        {
            List<UserJog> WRet = new List<UserJog>();
            string Wflag = string.Empty;
            // Jogok is indexed by row; column 0 holds the right's name, 1 its code, 2 the pager
            // value and 3 a flag string.
            for (int i = 0; i < ujogok.Jogok.GetLength(0); i++)
            {
                Wflag = ujogok.Jogok[i, 3].Trim();
                // A row is listed only when its flag string contains at least one of 'e', 'a' or
                // 'd'; for example "e" is kept and "x" is skipped.
                if (Wflag.IndexOf('e') == -1 && Wflag.IndexOf('a') == -1 && Wflag.IndexOf('d') == -1)
                {
                    continue;
                }
                UserJog wrow = new UserJog();
                wrow.jognev = ujogok.Jogok[i, 0].Trim();
                wrow.jogkod = Convert.ToInt16(ujogok.Jogok[i, 1].Trim());
                wrow.pager = Convert.ToInt16(ujogok.Jogok[i, 2].Trim());
                WRet.Add(wrow);
            }
            // Group 1 gets every listed right marked as held without reading krgrjog; any other
            // group is matched against its stored rows by jog code.
            if (guid != 1)
            {
                List<krgrjog> WLista = new List<krgrjog>();
                WLista = wkdc.krgrjog.Where(kj => kj.krusergroupid == guid).ToList();
                foreach (krgrjog item in WLista)
                {
                    foreach (UserJog vitem in WRet)
                    {
                        // Stored codes that match no listed right are ignored, so they never show
                        // up in the returned list.
                        if (vitem.jogkod == item.jog) vitem.van = true;
                    }
                }
            }
            else
            {
                foreach (UserJog vitem in WRet)
                {
                    vitem.van = true;
                }
            }
            WRet = WRet.OrderBy(x => x.jognev).ToList();
            return WRet;
        }

        public bool GroupJogokWrite(List<UserJog> jogok, int guid)
        {

            // Opening the connection before BeginTransaction keeps the delete, the inserts and
            // SaveChanges on one connection inside one transaction.
            kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString);
            DbContextTransaction Wtranz = null;
            try
            {
                _wkdc.Database.Connection.Open();
                Wtranz = _wkdc.Database.BeginTransaction();
                // Old rows are removed and only items with van set are added back, so passing an
                // empty list or all-unchecked items clears every right of the group.
                var Wregijogok = _wkdc.krgrjog.Where(x => x.krusergroupid == guid);
                foreach (var item in Wregijogok)
                {
                    _wkdc.krgrjog.Remove(item);
                }

                foreach (UserJog item in jogok)
                {
                    if (item.van)
                    {
                        krgrjog Wujog = new krgrjog();
                        Wujog.krusergroupid = guid;
                        Wujog.jog = item.jogkod;
                        _wkdc.krgrjog.Add(Wujog);
                    }
                }
                _wkdc.SaveChanges();
                Wtranz.Commit();
                return true;
            }
            catch
            {
                // Wtranz is still null when opening the connection or starting the transaction
                // failed, so there is nothing to roll back.
                if (Wtranz != null) Wtranz.Rollback();
                return false;
            }
            finally
            {
                // The connection was opened explicitly, so it is closed here whether the write
                // succeeded or not.
                if (_wkdc.Database.Connection.State == ConnectionState.Open) _wkdc.Database.Connection.Close();
            }
        }

        /*********************************************USER KEZELÉS******************************************************/
        public int UserMuv(kruser adat, short newormodi)
        {
            try
            {
                short? WRet = 0;
                using kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString);
                if (newormodi == (short)MuvFajta.New)
                {
                    // New and modified users both store the password through IsNull, the same step
                    // PasswordModi applies to the new password.
                    adat.jelszo = IsNull(adat.jelszo);
                    _wkdc.kruser.Add(adat);
                }
                if (newormodi == (short)MuvFajta.Modi)
                {
                    // Modi overwrites every listed column from adat, password included, so the
                    // caller has to pass the complete user and not just the changed fields.
                    var wlista = _wkdc.kruser.Where(k => k.kruserid == adat.kruserid);
                    foreach (var item in wlista)
                    {
                        item.accnev = adat.accnev;
                        item.biztszint = adat.biztszint;
                        item.email = adat.email;
                        item.jelszo = IsNull(adat.jelszo);
                        item.krusergroupid = adat.krusergroupid;
                        item.krusernev = adat.krusernev;
                        item.mobilszam = adat.mobilszam;
                        item.userprofile = adat.userprofile;
                        item.ervveg = adat.ervveg;
                    }
                }
                if (newormodi == (short)MuvFajta.Torol)
                {
                    WRet = 0;
                    // Every table with a kruserid column but the user table itself.
                    var WStr = "SELECT name FROM sys.Tables WHERE name <> 'kruser' AND COL_LENGTH(name, 'kruserid') IS NOT NULL";
                    // The table names come from sys.Tables at run time, so tables added later that
                    // carry a kruserid column join the check without code changes.
                    var WTablak = _wkdc.Database.SqlQuery<string>(WStr);
                    int? WDarab = 0;
                    foreach (var item in WTablak)
                    {
                        // Sums the matching-row counts over those tables. The
                        // user row is removed only when that sum is 0, and the method then returns
                        // 1; otherwise it returns 0 and nothing is deleted.
                        var WStr1 = @"SELECT CAST( COUNT(*) as int) from " + item + @" Where kruserid= " + adat.kruserid.ToString();
                        var WDb = _wkdc.Database.SqlQuery<int>(WStr1);
                        foreach (var item1 in WDb)
                        {
                            WDarab = WDarab + item1;
                        }
                    }
                    if (WDarab == 0)
                    {
                        var wlista = _wkdc.kruser.Where(k => k.kruserid == adat.kruserid);
                        foreach (var item in wlista)
                        {
                            _wkdc.kruser.Remove(item);
                        }
                        WRet = 1;
                    }
                }
                _wkdc.SaveChanges();
                // Delete returns 1 or 0 as set above; New and Modi return adat.kruserid, and any
                // exception gives -1.
                if (newormodi == (short)MuvFajta.Torol) return Convert.ToInt32(WRet); else return adat.kruserid;
            }
            catch
            {
                return -1;
            }
        }

        /******************************************** USERJOGOK ***************************************************/

        public List<UserJog> UserJogokKiolvas(int uid)
        {
            List<UserJog> WRet = new List<UserJog>();
            string Wflag = string.Empty;
            // The list of rights is built the same way as in GroupJogokKiolvas, from the rows of
            // Jogok whose flag contains 'e', 'a' or 'd'.
            for (int i = 0; i < ujogok.Jogok.GetLength(0); i++)
            {
                Wflag = ujogok.Jogok[i, 3].Trim();
                if (Wflag.IndexOf('e') == -1 && Wflag.IndexOf('a') == -1 && Wflag.IndexOf('d') == -1)
                {
                    continue;
                }
                UserJog wrow = new UserJog();
                wrow.jognev = ujogok.Jogok[i, 0].Trim();
                wrow.jogkod = Convert.ToInt16(ujogok.Jogok[i, 1].Trim());
                wrow.pager = Convert.ToInt16(ujogok.Jogok[i, 2].Trim());
                WRet.Add(wrow);
            }
            if (uid != 1)
            {
                List<kruserjog> WLista = new List<kruserjog>();
                WLista = wkdc.kruserjog.Where(kj => kj.kruserid == uid).ToList();
                foreach (kruserjog item in WLista)
                {
                    foreach (UserJog vitem in WRet)
                    {
                        if (vitem.jogkod == item.jog)
                        {
                            vitem.van = true;
                            vitem.ervkezd = item.ervkezd;
                            // When the stored end date is null it comes out of Convert.ToDateTime
                            // as DateTime.MinValue; JogokWrite then leaves such a value unwritten.
                            vitem.ervveg = Convert.ToDateTime(item.ervveg);
                        }
                    }
                }
                foreach (UserJog vitem in WRet)
                {
                    // Rights without a stored start date are shown starting today; the date is
                    // formatted as year.month.day text and converted back, which leaves no time of
                    // day.
                    if (vitem.ervkezd == DateTime.MinValue)
                    {
                        vitem.ervkezd = Convert.ToDateTime(DateTime.Now.ToString("yyyy.MM.dd"));
                    }
                }
            }
            else
            {
                // User 1 gets every right marked as held, and its dates keep their unset values.
                foreach (UserJog vitem in WRet)
                {
                    vitem.van = true;
                }
            }
            WRet = WRet.OrderBy(x => x.jognev).ToList();
            return WRet;
        }

        public bool JogokWrite(List<UserJog> jogok, int uid)
        {

            kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString);
            DbContextTransaction Wtranz = null;
            try
            {
                _wkdc.Database.Connection.Open();
                Wtranz = _wkdc.Database.BeginTransaction();
                // Same replace-all pattern as GroupJogokWrite, but keyed on kruserid and carrying
                // validity dates.
                var Wregijogok = _wkdc.kruserjog.Where(x => x.kruserid == uid);
                foreach (var item in Wregijogok)
                {
                    _wkdc.kruserjog.Remove(item);
                }

                foreach (UserJog item in jogok)
                {
                    if (item.van)
                    {
                        kruserjog Wujog = new kruserjog();
                        Wujog.kruserid = uid;
                        Wujog.jog = item.jogkod;
                        // A start date of DateTime.MinValue counts as unset and is not written, so
                        // the new row keeps its default start value.
                        if (item.ervkezd != DateTime.MinValue) Wujog.ervkezd = item.ervkezd;
                        // An end date is copied when it is null or a real date; MinValue, which
                        // UserJogokKiolvas produces for a missing end date, is skipped, so a
                        // read-and-write round trip leaves the end date unset.
                        if (item.ervveg == null || item.ervveg != DateTime.MinValue) Wujog.ervveg = item.ervveg;
                        _wkdc.kruserjog.Add(Wujog);
                    }
                }
                _wkdc.SaveChanges();
                Wtranz.Commit();
                return true;
            }
            catch
            {
                if (Wtranz != null) Wtranz.Rollback();
                return false;
            }
            finally
            {
                if (_wkdc.Database.Connection.State == ConnectionState.Open) _wkdc.Database.Connection.Close();
            }
        }

        public bool PasswordModi(int uid, string passwold, string passwnew)
        {
            Int16 ret = 0;
            ObjectParameter w1 = new ObjectParameter("ret", typeof(short));
            // The old password is passed as given and the new one through IsNull; the procedure
            // decides the outcome and reports it in ret.
            wkdc.passwordmodi(uid, passwold, IsNull(passwnew), w1);
            ret = Convert.ToInt16(w1.Value);
            // Only a ret of exactly 1 counts as success; any other value gives false.
            return ret == 1;
        }

        public string UserParamKiolvas(kontir_elsoEntities _wkdc, int uid)
        {
            try
            {
                // A null argument falls back to the shared wkdc context, which is what
                // UserParamModi relies on when it reads back through its own context.
                kontir_elsoEntities wkdc = _wkdc == null ? this.wkdc : _wkdc;
                string WRet = "<?xml version=\"1.0\" encoding=\"utf-16\"?><BizFeladParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><Kiadas>false</Kiadas></BizFeladParams>";
                List<kruser> krl = new List<kruser>();
                krl = wkdc.kruser.Where(kr => kr.kruserid == uid).ToList();
                // A missing user, an empty or null profile and any exception all give the same
                // default XML.
                if (krl.Count() > 0) WRet = krl[0].userprofile;
                if (string.IsNullOrEmpty(WRet)) WRet = "<?xml version=\"1.0\" encoding=\"utf-16\"?><BizFeladParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><Kiadas>false</Kiadas></BizFeladParams>";
                return WRet;
            }
            catch
            {
                return "<?xml version=\"1.0\" encoding=\"utf-16\"?><BizFeladParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><Kiadas>false</Kiadas></BizFeladParams>";
            }
        }

        public string UserParamModi(int uid, string param)
        {
            var wlista = wkdc.kruser.Where(k => k.kruserid == uid);
            foreach (var item in wlista)
            {
                item.userprofile = param;
            }
            // Reading back through UserParamKiolvas means an empty param comes back as the default
            // XML and not as an empty string.
            wkdc.SaveChanges();
            return UserParamKiolvas(wkdc, uid);
        }

        public void BizFeladParamModi(Boolean kiadas, bool chk, int penztar)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                // Always works on the logged-in user taken from prgvar.Aktuseradat, not on a user
                // passed by the caller.
                kruser adat = _wkdc.kruser.FirstOrDefault(kr => kr.kruserid == prgvar.Aktuseradat.kruserid);
                string ortsz = string.IsNullOrWhiteSpace(adat.userprofile) ? "<?xml version=\"1.0\" encoding=\"utf-16\"?><BizFeladParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><Kiadas>false</Kiadas></BizFeladParams>" : adat.userprofile;
                // The parameter name is built from the direction and the cash desk number, for
                // example kiadas true with penztar 3 gives "Kiadas3" and kiadas false gives
                // "Bevetel3".
                strproc.SetBooleanParam(ref ortsz, kiadas ? "Kiadas" + penztar.ToString() : "Bevetel" + penztar.ToString(), chk);
                adat.userprofile = ortsz;
                // Marking the entry Modified makes SaveChanges write the whole user row back, not
                // just the profile column.
                _wkdc.Entry(adat).State = EntityState.Modified;
                _wkdc.SaveChanges();
            }
        }

        public bool GetBizFeladParam(Boolean kiadas, int penztar)
        {
            using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(ConnString))
            {
                kruser adat = _wkdc.kruser.FirstOrDefault(kr => kr.kruserid == prgvar.Aktuseradat.kruserid);
                string ortsz = string.IsNullOrWhiteSpace(adat.userprofile) ? "<?xml version=\"1.0\" encoding=\"utf-16\"?><BizFeladParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><Kiadas>false</Kiadas></BizFeladParams>" : adat.userprofile;
                // Reads the same "Kiadas" or "Bevetel" name plus the penztar number that
                // BizFeladParamModi writes, with true passed as the third argument.
                return strproc.FindBooleanParam(ortsz, kiadas ? "Kiadas" + penztar.ToString() : "Bevetel" + penztar.ToString(), true);
            }
        }

        public bool UserbiztkodModi(int uid)
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
