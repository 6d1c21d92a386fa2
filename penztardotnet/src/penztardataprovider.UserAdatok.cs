/*
 * Loads a user and their access rights from the database into the shared program state `prgvar`,
 * or into a returned `UserParams`, and saves parts of the user's XML profile back. The login
 * method `UserAdatKiolvasUj` matches name and password, copies the row into `prgvar.Aktuseradat`,
 * checks group and user expiry, then builds the rights list with `UserJogokKiolvas` and reads the
 * profile with `UserParamsKiolvas`. A failed login is marked by `kruserid` being 0, not by an
 * exception. The profile is XML stored in `userprofile`, holding `ido_azonosito` and
 * `defpenztarid` elements. `UserParamWrite` writes the current values of these elements back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Data;

namespace penztardotnet
{
    public partial class penztardataprovider
    {

        /// <summary>
        /// felhasználó adatainak kiolvasása id alpáni user = 0 ha nem talál
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public UserParams UserAdatKiolvas(int uid,bool aktjogok)
        {
            // Looks the user up by id. If no row matches, it keeps the default `User` and sets its
            // id to 0. Rights are loaded only when `aktjogok` is true, and that same flag also
            // limits the user's own rights to those valid now.
            UserParams itt = new UserParams();

            List<kruser> userek = new List<kruser>();
            userek = wkdc.kruser.Where(a => a.kruserid == uid).ToList();
            if (userek.Count > 0)
            {
                itt.User = userek[0];
                if (aktjogok)
                { itt.userjogok = UserJogokKiolvas(itt.User.kruserid, itt.User.krusergroupid, aktjogok); }
            }
            else
            {
                itt.User.kruserid = 0;
            }
            // An empty profile is replaced by an empty root element so later `XElement.Parse`
            // calls get valid XML.
            if (string.IsNullOrEmpty(itt.User.userprofile)) { itt.User.userprofile = "<muveletek />"; }
            return itt;
        }

        /// <summary>
        /// Has no body, so its call during login has no effect.
        /// </summary>
        public void prgvar_altpar_feltolt()
        {
        }


        /// <summary>
        /// Userprofil bejelentkezéskor a saját készülékről
        /// </summary>
        public void UserParamsKiolvas()
        {
            // The foreach below keeps the profile of the last matching row. If no row matches, the
            // profile already in `prgvar.Aktuseradat` is kept.
            var noparams = wkdc.kruser.Where(a => a.kruserid == prgvar.Aktuseradat.kruserid).Select(a => a.userprofile).ToList();

            foreach (string noparam in noparams)
            { prgvar.Aktuseradat.userprofile = noparam; }
            if (string.IsNullOrEmpty(prgvar.Aktuseradat.userprofile)) { prgvar.Aktuseradat.userprofile = "<muveletek />"; }
            XElement elsoszint = XElement.Parse(prgvar.Aktuseradat.userprofile);
            // A missing or empty `ido_azonosito` element gives period 0. A non-numeric value or
            // one outside the Int16 range throws.
            if (elsoszint.Element("ido_azonosito") != null && !string.IsNullOrEmpty(elsoszint.Element("ido_azonosito").Value))
            { prgvar.Aktidoszak_id = Convert.ToInt16(elsoszint.Element("ido_azonosito").Value); }
            else
            { prgvar.Aktidoszak_id = 0; }
            // Without a `defpenztarid` element the default cash desk id is 1. The chosen desk is
            // then loaded into `prgvar.defpenztar`.
            if (elsoszint.Element("defpenztarid") != null)
            { prgvar.defpenztar.hppenztarid = Convert.ToInt32(elsoszint.Element("defpenztarid").Value); }
            else
            { prgvar.defpenztar.hppenztarid = 1; }
            EgyPenztarkiolvas(prgvar.defpenztar.hppenztarid,prgvar.defpenztar);       
        }

        /// <summary>
        /// Userprofil visszaírása
        /// </summary>
        public void UserParamWrite()
        {
            string noparams = string.Empty;
            // Each matching row's profile is parsed and updated in place. Other elements already
            // in the XML are kept. For example, `<muveletek />` with period 3 and desk 2 becomes
            // `<muveletek>` holding `<ido_azonosito>3</ido_azonosito>` and
            // `<defpenztarid>2</defpenztarid>`.
            var noparams0 = wkdc.kruser.Where(a => a.kruserid == prgvar.Aktuseradat.kruserid).ToList();
            foreach (var noparam in noparams0)
            {
                noparams = noparam.userprofile;
                if (string.IsNullOrEmpty(noparams)) { noparams = "<muveletek />"; }
                XElement doc = XElement.Parse(noparams);
                XElement el = doc.Element("ido_azonosito");
                if (el == null)
                {
                    el = new XElement("ido_azonosito");
                    doc.Add(el);
                }
                XElement el1 = doc.Element("defpenztarid");
                if (el1 == null)
                {
                    el1 = new XElement("defpenztarid");
                    doc.Add(el1);
                }
                el1.Value = prgvar.defpenztar.hppenztarid.ToString();
                // The period written here comes from `prgvar.Aktidoszak.idoszak_azonosito`, while
                // `UserParamsKiolvas` stores the read value in `prgvar.Aktidoszak_id`.
                el.Value = prgvar.Aktidoszak.idoszak_azonosito.ToString();
                noparams = doc.ToString();
                noparam.userprofile = noparams;              
            }
            // One save covers all rows changed in the loop, through the shared `wkdc` context.
            wkdc.SaveChanges();
        }


        /// <summary>
        /// felhasználó adatainak kiolvasása azonosítópár alpáni user -...... ha nem talál
        /// </summary>
        /// <param name="unev"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        public bool UserAdatKiolvasUj(string unev, string pass)
        {
            // The return value only tells whether an exception occurred. A wrong name or password
            // still returns true, with `prgvar.Aktuseradat.kruserid` set to 0.
            bool ki = false;
            try
            {

                using kontir_elsoEntities wkdc = new kontir_elsoEntities(ConnString);
                List<kruser> userek = new List<kruser>();
                // An empty or null password matches only rows whose stored password is null.
                if (!string.IsNullOrEmpty(pass))
                { userek = wkdc.kruser.Where(a => a.accnev == unev && a.jelszo == pass).ToList(); } else
                { userek = wkdc.kruser.Where(a => a.accnev == unev && a.jelszo == null).ToList(); }
                
                if (userek.Count > 0)
                {

                    prgvar.Aktuseradat.accnev = userek[0].accnev;
                    prgvar.Aktuseradat.biztkod = userek[0].biztkod;
                    prgvar.Aktuseradat.biztszint = userek[0].biztszint;
                    prgvar.Aktuseradat.email = userek[0].email;
                    prgvar.Aktuseradat.ervveg = userek[0].ervveg;
                    prgvar.Aktuseradat.generalva = userek[0].generalva;
                    prgvar.Aktuseradat.jelszo = userek[0].jelszo;
                    prgvar.Aktuseradat.krusergroupid = userek[0].krusergroupid;
                    prgvar.Aktuseradat.kruserid = userek[0].kruserid;
                    prgvar.Aktuseradat.krusernev = userek[0].krusernev;
                    prgvar.Aktuseradat.mobilszam = userek[0].mobilszam;
                    prgvar.Aktuseradat.userprofile = userek[0].userprofile;
                    if (string.IsNullOrEmpty(prgvar.Aktuseradat.userprofile)) { prgvar.Aktuseradat.userprofile = "<muveletek />"; }
                    // `GaetUsergroup`, `UserJogokKiolvas` and `UserParamsKiolvas` query through
                    // the class's `wkdc` field, not the local context declared in the using
                    // statement above.
                    var akt_usergroup = GaetUsergroup(prgvar.Aktuseradat.krusergroupid);
                    // A group with no end date is always accepted. Otherwise its end is compared
                    // with the current moment, so a group ending at midnight today is already
                    // rejected after midnight.
                    if (akt_usergroup != null && (!akt_usergroup.ervveg.HasValue || akt_usergroup.ervveg >= DateTime.Now))
                    {
                        prgvar.Userjogok = UserJogokKiolvas(prgvar.Aktuseradat.kruserid, prgvar.Aktuseradat.krusergroupid, true);
                        prgvar_altpar_feltolt();
                        UserParamsKiolvas();
                    }
                    else
                    {
                        prgvar.Aktuseradat.kruserid = 0;
                        prgvar.Aktuseradat.jelszo = "";
                        prgvar.Aktuseradat.accnev = "";
                    }
                    // The user's own end date is compared with today's date. An `ervveg` of today
                    // at midnight still passes, while yesterday's fails. This check runs after
                    // rights and profile are already loaded into `prgvar`, and it only clears the
                    // id and credentials.
                    if (prgvar.Aktuseradat.ervveg.HasValue && prgvar.Aktuseradat.ervveg < DateTime.Today)
                    {
                        prgvar.Aktuseradat.kruserid = 0;
                        prgvar.Aktuseradat.jelszo = "";
                        prgvar.Aktuseradat.accnev = "";
                    }
                }
                else
                {
                    prgvar.Aktuseradat.kruserid = 0;
                    prgvar.Aktuseradat.jelszo = "";
                    prgvar.Aktuseradat.accnev = "";
                }
                ki = true;
            }
            catch (Exception)
            {
                ki = false;
            }
            return ki;
        }

        /// <summary>
        ///  felhasználó adatainak kiolvasása azonosítópár alapján
        /// </summary>
        /// <param name="unev"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        public UserParams UserAdatKiolvas(string unev, string pass)
        {
            // Replaces the shared `wkdc` context with a new one on every call, so all later
            // queries through `wkdc` use this context.
            wkdc = null;
            wkdc = new kontir_elsoEntities(ConnString);
            UserParams ki = new UserParams();
            List<kruser> userek = new List<kruser>();
            // Unlike `UserAdatKiolvasUj`, a null password is compared directly, and the result
            // goes into the returned `UserParams`, not `prgvar`.
            userek = wkdc.kruser.Where(a => a.accnev == unev && a.jelszo == pass).ToList();
            if (userek.Count > 0)
            {
                ki.User = userek[0];
                var akt_usergroup = GaetUsergroup(ki.User.krusergroupid);
                if (akt_usergroup != null && (!akt_usergroup.ervveg.HasValue || akt_usergroup.ervveg >= DateTime.Now))
                {
                    ki.userjogok = UserJogokKiolvas(ki.User.kruserid, ki.User.krusergroupid, true);
                }
                else
                {
                    ki.User.kruserid = 0;
                    ki.User.jelszo = "";
                    ki.User.accnev = "";
                }
                // As in the login method, the user's end date is checked against today's date
                // after rights are loaded, and failure zeroes the id and clears name and password.
                if (ki.User.ervveg.HasValue && ki.User.ervveg < DateTime.Today)
                {
                    ki.User.kruserid = 0;
                    ki.User.jelszo = "";
                    ki.User.accnev = "";
                }
            }
            else
            {
                ki.User.kruserid = 0;
                ki.User.jelszo = "";
                ki.User.accnev = "";
            }
            return ki;
        }

        /// <summary>
        /// user jogosultságok lekérdezése UJOG  konstans alapján
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="guid"></param>
        /// <param name="aktjogok"></param>
        /// <returns></returns>
        public List<UserJog> UserJogokKiolvas(int uid, int guid, bool aktjogok)
        {
            List<UserJog> ki = new List<UserJog>();
            string keresendo = string.Empty;
            // Each row of `ujogok.Jogok` is one right: column 0 is its name, 1 its code and 2 its
            // page, and column 3 holds flags. Only rows whose flags contain 'e', 'a' or 'd' enter
            // the list. For example, "ea" is included and "x" is skipped. Each entry starts with
            // `van` false.
            for (int i = 0; i < ujogok.Jogok.GetLength(0); i++)
            {
                keresendo = ujogok.Jogok[i,3].Trim();
                if (keresendo.IndexOf('e') != -1 || keresendo.IndexOf('a') != -1 || keresendo.IndexOf('d') != -1)
                { 
                  UserJog akt = new UserJog();
                  akt.jognev = ujogok.Jogok[i,0].Trim();
                  akt.jogkod =  Convert.ToInt16(ujogok.Jogok[i, 1].Trim());
                  akt.pager=Convert.ToInt16(ujogok.Jogok[i, 2].Trim());
                  ki.Add(akt);
                }
            }
            // Group 1 receives every listed right. Any other group first gets the rights granted
            // to the group, then the user's own rights on top.
            if (guid != 1)
            {
                // Inside this branch the name `ujogok` refers to the group's right rows, not the
                // table read above.
                List<krgrjog> ujogok = new List<krgrjog>();
                ujogok = wkdc.krgrjog.Where(a => a.krusergroupid == guid).ToList();
                foreach (krgrjog ujog in ujogok)
                {
                    foreach (UserJog jog in ki)
                    {
                        if (jog.jogkod == ujog.jog)
                            jog.van = true;
                    }
                }
                List<kruserjog> akjogok = new List<kruserjog>();
                if (aktjogok)
                {
                    // When `aktjogok` is true, only user rights valid at the current moment count.
                    // A null end date means open-ended.
                    akjogok = wkdc.kruserjog.Where(a => a.kruserid == uid && a.ervkezd <= DateTime.Now && (a.ervveg >= DateTime.Now || a.ervveg == null)).ToList();
                }
                else
                {
                    akjogok = wkdc.kruserjog.Where(a => a.kruserid == uid).ToList();
                }

                foreach (kruserjog akjog in akjogok)
                {
                    foreach (UserJog jog in ki)
                    {
                        if (jog.jogkod == akjog.jog)
                        {
                            jog.van = true;
                            // A null `ervveg` is converted to `DateTime.MinValue`. If several rows
                            // share a code, the dates of the last one win.
                            jog.ervkezd = Convert.ToDateTime(akjog.ervkezd);
                            jog.ervveg = Convert.ToDateTime(akjog.ervveg);
                        }
                    }
                }
            }
            else
            {
                foreach (UserJog jog in ki)
                {
                    jog.van = true;
                }
            }
            return ki;
        }

        /// <summary>
        /// usergropok
        /// </summary>
        /// <returns></returns>
        public List<krusergroup> GaetAllUsergroup()
        {
            List<krusergroup> ki = new List<krusergroup>();
            // Groups without a name are left out, and the rest are sorted by name.
            ki = wkdc.krusergroup.Where(a => a.ugnev != null).OrderBy(a => a.ugnev).ToList();
            return ki;
        }

        /// <summary>
        /// Ugroup lekérése
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public krusergroup GaetUsergroup(int guid)
        {
            List<krusergroup> ki = new List<krusergroup>();
            ki = wkdc.krusergroup.Where(a => a.krusergroupid == guid).ToList();
            // Returns null when no group has this id. The login methods treat that as a rejected
            // login.
            return ki.FirstOrDefault();
        }





    }
}
