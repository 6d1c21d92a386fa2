/*
 * Loads, saves, imports and deletes partner records and their partner-group (pcsop) links through
 * the Entity Framework context kontir_elsoEntities. GetPartnerModiAdat prepares a PartnerModiAdat
 * for editing. It holds either a detached copy of a stored partner or a blank new one, plus the
 * group list. PartnerMuv and PartnerImport both save through PartnerInsertModi, which picks insert
 * or update from partnerid, normalizes empty values and calls SaveChanges itself. PartnerImport
 * reads an XML or XLS file into one transaction on its own context, while PartnerMuv falls back to
 * the shared wkdc field and PartnerCsoportModi always uses it.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Data.Entity;
using System.Windows;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// Partner adatok lekérése
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        public PartnerModiAdat GetPartnerModiAdat(int pid)
        {
            // The group list is read from the shared wkdc context and sorted by pcsnev for
            // display.
            PartnerModiAdat adat = new PartnerModiAdat
            {
                cs = wkdc.pcsoptip.OrderBy(c => c.pcsnev).ToList()
            };
            // The placeholder with pcstipid 0 is inserted after sorting, so it stays first
            // whatever its name and is present even when pcsoptip has no rows.
            pcsoptip elso = new pcsoptip { pcsnev = "-- Nincs csoport --", pcstipid = 0 };
            adat.cs.Insert(0, elso);

            // pid 0 means a new partner, with artipid, fizmodtip and csodjelzo preset to 0, recorded
            // by the signed-in user as PartnerImport records it.
            if (pid == 0)
            {
                adat.p = new partner();
                adat.p.artipid = 0;
                adat.p.fizmodtip = 0;
                adat.p.csodjelzo = 0;
                adat.p.kruserid = prgvar.Aktuseradat.kruserid;
            }
            else
            {
                // Existing partners are read on a separate context built from ConnString, not on
                // wkdc.
                kontir_elsoEntities wdc = new kontir_elsoEntities(ConnString);
                var lek = wdc.partner.Where(a => a.partnerid == pid);
                // Fields are copied one by one into a fresh partner that no context tracks, so
                // edits to adat.p reach the database only when passed to PartnerMuv. If no row has
                // this pid, the loop never runs and the caller gets a blank partner with partnerid
                // 0, which PartnerInsertModi would treat as a new record.
                partner rekord = new partner();
                foreach (var k in lek)
                {
                    rekord.partnerid = k.partnerid;
                    rekord.pidregi = k.pidregi;
                    rekord.nev1 = k.nev1;
                    rekord.nev2 = k.nev2;
                    rekord.orszag = k.orszag;
                    rekord.irsz = k.irsz;
                    rekord.telepules = k.telepules;
                    rekord.utca = k.utca;
                    rekord.megjegyzes = k.megjegyzes;
                    rekord.vevofszam = k.vevofszam;
                    rekord.szallitofszam = k.szallitofszam;
                    rekord.engtermek = k.engtermek;
                    rekord.engforg = k.engforg;
                    rekord.engpartcsoport = k.engpartcsoport;
                    rekord.megjelenik = k.megjelenik;
                    rekord.fizmodtip = k.fizmodtip;
                    rekord.csodjelzo = k.csodjelzo;
                    rekord.csjelzoindok = k.csjelzoindok;
                    rekord.ugyintezo = k.ugyintezo;
                    rekord.telefon = k.telefon;
                    rekord.fax = k.fax;
                    rekord.email = k.email;
                    rekord.adoszam = k.adoszam;
                    rekord.euadoszam = k.euadoszam;
                    rekord.bankszam = k.bankszam;
                    rekord.artipid = k.artipid;
                    rekord.atutalasnap = k.atutalasnap;
                    rekord.kruserid = k.kruserid;
                    rekord.hasznalt = k.hasznalt;
                    rekord.kulsoid = k.kulsoid;
                    rekord.kozterjell = k.kozterjell;
                    rekord.hazszam = k.hazszam;
                    rekord.epulet = k.epulet;
                    rekord.lepcsohaz = k.lepcsohaz;
                    rekord.emelet = k.emelet;
                    rekord.ajto = k.ajto;
                    rekord.engi = k.engi;
                    rekord.jovengszam = k.jovengszam;
                    rekord.mukengszam = k.mukengszam;
                    rekord.idegenid = k.idegenid;
                    rekord.param = k.param;
                }

                adat.p = rekord;
            }
            return adat;
        }

        /// <summary>
        /// Partner adatok felvitele modositása, amennyiben a partner.partnerid =0 felviteli módban fut,
        /// egyéb esetben módosítja a rekordot.
        /// A visszatérési érték a partner.partnerid tárolt értéke, hiba esetén 0
        /// </summary>
        /// <param name="_wkdc"></param>
        /// <param name="adat"></param>
        /// <returns></returns>
        private int PartnerInsertModi(kontir_elsoEntities _wkdc, partner adat)
        {
            // Any exception, including one from SaveChanges, is swallowed and reported as 0, so
            // callers must test the result for 0 rather than catch.
            try
            {
                // partnerid 0 selects insert mode. The passed entity itself is normalized before
                // Add: empty strings become null, null engtermek, engforg, engpartcsoport and
                // megjelenik become 1, and the other null numeric fields become 0. kruserid and
                // idegenid are kept as given.
                if (adat.partnerid == 0)
                {
                    adat.pidregi = adat.pidregi ?? 0;
                    adat.nev1 = string.IsNullOrEmpty(adat.nev1) ? null : adat.nev1;
                    adat.nev2 = string.IsNullOrEmpty(adat.nev2) ? null : adat.nev2;
                    adat.orszag = string.IsNullOrEmpty(adat.orszag) ? null : adat.orszag;
                    adat.irsz = string.IsNullOrEmpty(adat.irsz) ? null : adat.irsz;
                    adat.telepules = string.IsNullOrEmpty(adat.telepules) ? null : adat.telepules;
                    adat.utca = string.IsNullOrEmpty(adat.utca) ? null : adat.utca;
                    adat.megjegyzes = string.IsNullOrEmpty(adat.megjegyzes) ? null : adat.megjegyzes;
                    adat.vevofszam = string.IsNullOrEmpty(adat.vevofszam) ? null : adat.vevofszam;
                    adat.szallitofszam = string.IsNullOrEmpty(adat.szallitofszam) ? null : adat.szallitofszam;
                    adat.engtermek = adat.engtermek ?? 1;
                    adat.engforg = adat.engforg ?? 1;
                    adat.engpartcsoport = adat.engpartcsoport ?? 1;
                    adat.megjelenik = adat.megjelenik ?? 1;
                    adat.fizmodtip = adat.fizmodtip ?? 0;
                    adat.csodjelzo = adat.csodjelzo ?? 0;
                    adat.csjelzoindok = string.IsNullOrEmpty(adat.csjelzoindok) ? null : adat.csjelzoindok;
                    adat.ugyintezo = string.IsNullOrEmpty(adat.ugyintezo) ? null : adat.ugyintezo;
                    adat.telefon = string.IsNullOrEmpty(adat.telefon) ? null : adat.telefon;
                    adat.fax = string.IsNullOrEmpty(adat.fax) ? null : adat.fax;
                    adat.email = string.IsNullOrEmpty(adat.email) ? null : adat.email;
                    adat.adoszam = string.IsNullOrEmpty(adat.adoszam) ? null : adat.adoszam;
                    adat.euadoszam = string.IsNullOrEmpty(adat.euadoszam) ? null : adat.euadoszam;
                    adat.bankszam = string.IsNullOrEmpty(adat.bankszam) ? null : adat.bankszam;
                    adat.artipid = adat.artipid ?? 0;
                    adat.atutalasnap = adat.atutalasnap ?? 0;
                    adat.hasznalt = adat.hasznalt ?? 0;
                    adat.kulsoid = string.IsNullOrEmpty(adat.kulsoid) ? null : adat.kulsoid;
                    adat.kozterjell = string.IsNullOrEmpty(adat.kozterjell) ? null : adat.kozterjell;
                    adat.hazszam = string.IsNullOrEmpty(adat.hazszam) ? null : adat.hazszam;
                    adat.epulet = string.IsNullOrEmpty(adat.epulet) ? null : adat.epulet;
                    adat.lepcsohaz = string.IsNullOrEmpty(adat.lepcsohaz) ? null : adat.lepcsohaz;
                    adat.emelet = string.IsNullOrEmpty(adat.emelet) ? null : adat.emelet;
                    adat.ajto = string.IsNullOrEmpty(adat.ajto) ? null : adat.ajto;
                    adat.engi = adat.engi ?? 0;
                    adat.jovengszam = string.IsNullOrEmpty(adat.jovengszam) ? null : adat.jovengszam;
                    adat.mukengszam = string.IsNullOrEmpty(adat.mukengszam) ? null : adat.mukengszam;
                    adat.idegenid = adat.idegenid;
                    // The passed object itself is added, and after SaveChanges its partnerid is
                    // returned as the result; PartnerMuv and PartnerImport use that value as the
                    // new partner's id.
                    _wkdc.partner.Add(adat);
                }
                else
                {
                    // Update mode loads the tracked row with this id and overwrites every field,
                    // using the same normalization as insert plus kruserid. If no row matches,
                    // nothing changes but the given id is still returned, so a nonzero result does
                    // not prove an update happened.
                    var lek = _wkdc.partner.Where(a => a.partnerid == adat.partnerid);
                    foreach (partner k in lek)
                    {
                        k.partnerid = adat.partnerid;
                        k.pidregi = adat.pidregi ?? 0;
                        k.nev1 = string.IsNullOrEmpty(adat.nev1) ? null : adat.nev1;
                        k.nev2 = string.IsNullOrEmpty(adat.nev2) ? null : adat.nev2;
                        k.orszag = string.IsNullOrEmpty(adat.orszag) ? null : adat.orszag;
                        k.irsz = string.IsNullOrEmpty(adat.irsz) ? null : adat.irsz;
                        k.telepules = string.IsNullOrEmpty(adat.telepules) ? null : adat.telepules;
                        k.utca = string.IsNullOrEmpty(adat.utca) ? null : adat.utca;
                        k.megjegyzes = string.IsNullOrEmpty(adat.megjegyzes) ? null : adat.megjegyzes;
                        k.vevofszam = string.IsNullOrEmpty(adat.vevofszam) ? null : adat.vevofszam;
                        k.szallitofszam = string.IsNullOrEmpty(adat.szallitofszam) ? null : adat.szallitofszam;
                        k.engtermek = adat.engtermek ?? 1;
                        k.engforg = adat.engforg ?? 1;
                        k.engpartcsoport = adat.engpartcsoport ?? 1;
                        k.megjelenik = adat.megjelenik ?? 1;
                        k.fizmodtip = adat.fizmodtip ?? 0;
                        k.csodjelzo = adat.csodjelzo ?? 0;
                        k.csjelzoindok = string.IsNullOrEmpty(adat.csjelzoindok) ? null : adat.csjelzoindok;
                        k.ugyintezo = string.IsNullOrEmpty(adat.ugyintezo) ? null : adat.ugyintezo;
                        k.telefon = string.IsNullOrEmpty(adat.telefon) ? null : adat.telefon;
                        k.fax = string.IsNullOrEmpty(adat.fax) ? null : adat.fax;
                        k.email = string.IsNullOrEmpty(adat.email) ? null : adat.email;
                        k.adoszam = string.IsNullOrEmpty(adat.adoszam) ? null : adat.adoszam;
                        k.euadoszam = string.IsNullOrEmpty(adat.euadoszam) ? null : adat.euadoszam;
                        k.bankszam = string.IsNullOrEmpty(adat.bankszam) ? null : adat.bankszam;
                        k.artipid = adat.artipid ?? 0;
                        k.atutalasnap = adat.atutalasnap ?? 0;
                        k.kruserid = adat.kruserid;
                        k.hasznalt = adat.hasznalt ?? 0;
                        k.kulsoid = string.IsNullOrEmpty(adat.kulsoid) ? null : adat.kulsoid;
                        k.kozterjell = string.IsNullOrEmpty(adat.kozterjell) ? null : adat.kozterjell;
                        k.hazszam = string.IsNullOrEmpty(adat.hazszam) ? null : adat.hazszam;
                        k.epulet = string.IsNullOrEmpty(adat.epulet) ? null : adat.epulet;
                        k.lepcsohaz = string.IsNullOrEmpty(adat.lepcsohaz) ? null : adat.lepcsohaz;
                        k.emelet = string.IsNullOrEmpty(adat.emelet) ? null : adat.emelet;
                        k.ajto = string.IsNullOrEmpty(adat.ajto) ? null : adat.ajto;
                        k.engi = adat.engi ?? 0;
                        k.jovengszam = string.IsNullOrEmpty(adat.jovengszam) ? null : adat.jovengszam;
                        k.mukengszam = string.IsNullOrEmpty(adat.mukengszam) ? null : adat.mukengszam;
                        k.idegenid = adat.idegenid;
                    }
                }
                // Both branches end in this one SaveChanges. Each call therefore writes at once,
                // together with any other pending changes on the same context, such as pcsop rows
                // added earlier during PartnerImport.
                _wkdc.SaveChanges();
                return adat.partnerid;
            }
            catch
            {
                return 0;
            }
        }


        /// <summary>
        /// Muvelt (olvasni) egy string típusú cellát excelből
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private string ExcelStringAdatOlvas(Spire.Xls.Worksheet oSheet, int row, int col)
        {
            // An empty cell (Value null) reads as an empty string rather than null, so callers can
            // chain string methods without a null check; any other value is turned into text with
            // ToString.
            return oSheet.Range[row, col].Value == null ? string.Empty : oSheet.Range[row, col].Value.ToString();
        }

        /// <summary>
        /// Muvelt (olvasni) egy int típusú cellát excelből
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private int ExcelIntAdatOlvas(Spire.Xls.Worksheet oSheet, int row, int col)
        {
            // Parses the cell's text, not its numeric value. An empty cell gives "", which
            // Convert.ToInt32 rejects, so the catch returns 0. "12.5" or "abc" also give 0, while
            // "42" gives 42.
            string tmp = ExcelStringAdatOlvas(oSheet, row, col);
            try
            {
                return Convert.ToInt32(tmp);
            }
            catch
            {
                return 0;
            }
        }


        /// <summary>
        /// Muvelt (olvasni) egy double típusú cellát excelből
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private double ExceldoubleAdatOlvas(Spire.Xls.Worksheet oSheet, int row, int col)
        {
            try
            {
                // Reads NumberValue directly instead of parsing text; if reading it throws, 0.0
                // comes back, so 0.0 cannot tell a real zero from a failure.
                return oSheet.Range[row, col].NumberValue;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// a neuben nevezett xml vagy xls file-ból betölt partnereket
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool PartnerImport(string file)
        {
            // The import runs on its own context, not on wkdc, so its pending changes and
            // transaction stay apart from the rest of the class.
            kontir_elsoEntities wdc = new kontir_elsoEntities(ConnString);
            System.Data.Entity.DbContextTransaction tran = null;
            try
            {
                // vissza starts true and is ANDed with each row's result. One failed row makes the
                // whole import return false, while the loop still goes on through the remaining
                // rows.
                bool vissza = true;
                // The connection is opened explicitly so that BeginTransaction and every
                // SaveChanges inside PartnerInsertModi share it. Entity Framework leaves an
                // explicitly opened connection open, so the finally block closes it.
                wdc.Database.Connection.Open();
                tran = wdc.Database.BeginTransaction();

                // Only the lowercased extensions .xml and .xls are handled. Any other extension,
                // including .xlsx, runs neither branch, and the empty transaction is committed
                // with a result of true.
                string fileTipus = System.IO.Path.GetExtension(file).ToLower();
                int pcsid = 0;

                if (fileTipus == ".xml")
                {
                    // Expects Partner elements directly under the root, each with an id attribute
                    // and the child elements nev, orszag, telepules, irsz, utca, bankszam,
                    // adoszam, megjegyzes, euadoszam and email. A missing one makes .Value throw
                    // on null, and the catch block then rolls back the whole import.
                    XElement xdoc = XElement.Load(file);
                    var reg = xdoc.Elements("Partner").Select(xe => xe);
                    foreach (XElement r in reg)
                    {
                        partner rekord = new partner();
                        rekord.partnerid = 0;
                        // The id attribute is stored twice, as kulsoid and idegenid. XML values
                        // are stored at full length, unlike the XLS columns, which pass through
                        // SafeSubstring.
                        rekord.kulsoid = r.Attribute("id").Value;
                        rekord.idegenid = r.Attribute("id").Value;
                        rekord.nev1 = r.Element("nev").Value;
                        rekord.orszag = r.Element("orszag").Value;
                        rekord.telepules = r.Element("telepules").Value;
                        rekord.irsz = r.Element("irsz").Value;
                        rekord.utca = r.Element("utca").Value;
                        rekord.bankszam = r.Element("bankszam").Value;
                        rekord.adoszam = r.Element("adoszam").Value;
                        rekord.megjegyzes = r.Element("megjegyzes").Value;
                        rekord.euadoszam = r.Element("euadoszam").Value;
                        rekord.email = r.Element("email").Value;
                        if (rekord.partnerid != 1)
                        {
                            rekord.partnerid = 0;
                            // These values equal the defaults PartnerInsertModi would give null
                            // fields. kruserid, which it does not default, is taken from the
                            // signed-in user.
                            rekord.artipid = 0;
                            rekord.atutalasnap = 0;
                            rekord.csodjelzo = 0;
                            rekord.engforg = 1;
                            rekord.engi = 0;
                            rekord.engpartcsoport = 1;
                            rekord.engtermek = 1;
                            rekord.fizmodtip = 0;
                            rekord.hasznalt = 0;
                            rekord.kruserid = prgvar.Aktuseradat.kruserid;
                            rekord.megjelenik = 1;
                            rekord.pidregi = 0;
                            // Each partner is saved at once by PartnerInsertModi inside the open
                            // transaction, so its id is available here; a failure comes back as 0.
                            rekord.partnerid = PartnerInsertModi(wdc, rekord);
                            vissza &= rekord.partnerid != 0;

                            if (pcsid != 0 && rekord.partnerid > 0)
                            {
                                pcsop p = new pcsop();
                                p.partnerid = rekord.partnerid;
                                p.pcstipid = pcsid;
                                p.prim = 1;
                                wdc.pcsop.Add(p);
                            }
                        }
                    }
                }
                if (fileTipus == ".xls")
                {
                    int vevozipcount = 0;
                    int fartav = 0;
                    int utolsoid = 0;
                    var workbook = new Spire.Xls.Workbook();
                    // Spire.Xls loads the workbook, and only the first worksheet is read.
                    workbook.LoadFromFile(file);  //the file path

                    Spire.Xls.Worksheet sheet = workbook.Worksheets[0];
                    int colc = 1;
                    int rowc = 1;
                    var val = sheet.Range[colc, rowc].Value;

                    // Row 1 is treated as a header and skipped, and rows 2 through LastRow are
                    // imported. A sheet with only a header row imports nothing and still commits
                    // with true.
                    for (int utolsosor = sheet.LastRow, sor = 2; sor <= utolsosor; sor++)
                    {
                        rowc = 1;
                        partner rekord = new partner();
                        rekord.partnerid = 0;
                        // Columns are fixed by position from 1 to 21; column 4 is irsz and column
                        // 5 is telepules. Each text cell passes through SafeSubstring with its own
                        // limit, from 5 for address parts up to 50 for email.
                        rekord.nev1 = ExcelStringAdatOlvas(sheet, sor, 1).SafeSubstring(0, 40);
                        rekord.nev2 = ExcelStringAdatOlvas(sheet, sor, 2).SafeSubstring(0, 40);
                        rekord.orszag = ExcelStringAdatOlvas(sheet, sor, 3).SafeSubstring(0, 20);
                        rekord.telepules = ExcelStringAdatOlvas(sheet, sor, 5).SafeSubstring(0, 30);
                        rekord.irsz = ExcelStringAdatOlvas(sheet, sor, 4).SafeSubstring(0, 8);
                        rekord.utca = ExcelStringAdatOlvas(sheet, sor, 6).SafeSubstring(0, 30);
                        rekord.kozterjell = ExcelStringAdatOlvas(sheet, sor, 7).SafeSubstring(0, 10);
                        rekord.hazszam = ExcelStringAdatOlvas(sheet, sor, 8).SafeSubstring(0, 5);
                        rekord.epulet = ExcelStringAdatOlvas(sheet, sor, 9).SafeSubstring(0, 5);
                        rekord.lepcsohaz = ExcelStringAdatOlvas(sheet, sor, 10).SafeSubstring(0, 5);
                        rekord.emelet = ExcelStringAdatOlvas(sheet, sor, 11).SafeSubstring(0, 5);
                        rekord.ajto = ExcelStringAdatOlvas(sheet, sor, 12).SafeSubstring(0, 5);
                        rekord.bankszam = ExcelStringAdatOlvas(sheet, sor, 13).SafeSubstring(0, 40);
                        rekord.adoszam = ExcelStringAdatOlvas(sheet, sor, 14).SafeSubstring(0, 20);
                        rekord.euadoszam = ExcelStringAdatOlvas(sheet, sor, 15).SafeSubstring(0, 20);
                        rekord.ugyintezo = ExcelStringAdatOlvas(sheet, sor, 16).SafeSubstring(0, 40);
                        rekord.telefon = ExcelStringAdatOlvas(sheet, sor, 17).SafeSubstring(0, 20);
                        rekord.fax = ExcelStringAdatOlvas(sheet, sor, 18).SafeSubstring(0, 20);
                        rekord.email = ExcelStringAdatOlvas(sheet, sor, 19).SafeSubstring(0, 50);
                        short tmpvege = 0;
                        // TryParse leaves 0 in tmpvege when the text is empty, not a whole number
                        // or out of short range. For example, "30" gives 30, while "abc" or
                        // "40000" give 0.
                        short.TryParse(ExcelStringAdatOlvas(sheet, sor, 20), out tmpvege);
                        rekord.atutalasnap = tmpvege;
                        rekord.kulsoid = ExcelStringAdatOlvas(sheet, sor, 21).SafeSubstring(0, 20);
                        // Column 21 fills both kulsoid and idegenid. idegenid falls back to an
                        // empty string, so the Length check below never meets null.
                        rekord.idegenid = (ExcelStringAdatOlvas(sheet, sor, 21).SafeSubstring(0, 20)) ?? string.Empty;
                        // Only ids of at most 9 characters update vevozipcount. A longer id leaves
                        // the previous row's value in place, and that value is compared against
                        // fartav again.
                        if (rekord.idegenid.Length <= 9)
                            vevozipcount = rekord.idegenid.strzeroreverse();

                        // fartav keeps the largest vevozipcount seen over all rows so far.
                        if (vevozipcount > fartav)
                            fartav = vevozipcount;

                        if (rekord.partnerid != 1)
                        {
                            rekord.partnerid = 0;
                            // Same defaults as in the XML branch, except atutalasnap, which here
                            // comes from column 20.
                            rekord.artipid = 0;
                            rekord.csodjelzo = 0;
                            rekord.engforg = 1;
                            rekord.engi = 0;
                            rekord.engpartcsoport = 1;
                            rekord.engtermek = 1;
                            rekord.fizmodtip = 0;
                            rekord.hasznalt = 0;
                            rekord.kruserid = prgvar.Aktuseradat.kruserid;
                            rekord.megjelenik = 1;
                            rekord.pidregi = 0;
                            rekord.partnerid = PartnerInsertModi(wdc, rekord);
                            // utolsoid ends up holding the id returned for the last row, or 0
                            // if that row failed.
                            utolsoid = rekord.partnerid;
                            vissza &= rekord.partnerid != 0;
                            if (pcsid != 0 && rekord.partnerid > 0)
                            {
                                pcsop p = new pcsop();
                                p.partnerid = rekord.partnerid;
                                p.pcstipid = pcsid;
                                p.prim = 1;
                                wdc.pcsop.Add(p);
                            }
                        }
                    }
                    // sp_addvevozipaging runs with fartav only when fartav exceeds the id returned
                    // for the last row. For example, with a largest vevozipcount of 500 and a last
                    // id of 120, it runs with 500. If the last row failed, utolsoid is 0 and any
                    // positive fartav triggers it. The call joins the same transaction as the
                    // rows.
                    if (utolsoid < fartav)
                    {
                        wdc.Database.ExecuteSqlCommand("sp_addvevozipaging @ipvevozip", new System.Data.SqlClient.SqlParameter("ipvevozip", fartav));
                    }
                }
                // The final SaveChanges writes whatever is still pending, such as group rows, and
                // commit happens only if every row succeeded. Otherwise the rows already written
                // by PartnerInsertModi stay uncommitted and false is returned.
                if (vissza)
                {
                    wdc.SaveChanges();
                    tran.Commit();
                }
                return vissza;
            }
            catch
            {
                // tran is null only if opening the connection or starting the transaction threw,
                // and then there is nothing to roll back.
                if (tran != null) tran.Rollback();
                return false;
            }
            finally
            {
                // Closes the connection opened above on every exit path, including the return
                // after a rollback.
                if (wdc.Database.Connection.State == System.Data.ConnectionState.Open)
                    wdc.Database.Connection.Close();
            }
        }

        /// <summary>
        /// partner felvétele modositása
        /// newormodi == 0 új, newormodi == 1 módosítás
        /// newormodi == 2 torol (old row value)
        /// </summary>
        /// <param name="adat"></param>
        /// <param name="newormodi"></param>
        /// <param name="_wkdc"></param>
        /// <returns></returns>
        public int PartnerMuv(kontir_elsoEntities _wkdc, PartnerModiAdat adat, short newormodi)
        {
            try
            {
                // A null context falls back to the shared wkdc field, so callers can pass null to
                // work on the class's own context.
                if (_wkdc == null) _wkdc = wkdc;
                short retVal = 0;
                // Results are the saved partnerid for New and Modi (0 if PartnerInsertModi
                // failed), the rval output of partner_torol for Torol, and -1 when anything
                // throws.
                if (newormodi == (short)MuvFajta.New)
                {
                    // Clearing the id forces insert mode in PartnerInsertModi even when adat.p
                    // still carries an existing partner's id, so New on a loaded partner stores a
                    // copy.
                    adat.p.partnerid = 0;
                    adat.p.partnerid = PartnerInsertModi(_wkdc, adat.p);
                }
                if (newormodi == (short)MuvFajta.Modi)
                {
                    // The id is passed through unchanged. With partnerid 0 this still inserts,
                    // because PartnerInsertModi picks the mode from the id alone.
                    adat.p.partnerid = PartnerInsertModi(_wkdc, adat.p);
                }
                if (newormodi == (short)MuvFajta.Torol)
                {
                    // partner_torol reports its outcome through the output parameter rval, which
                    // is read back after the call.
                    System.Data.Entity.Core.Objects.ObjectParameter rval = new System.Data.Entity.Core.Objects.ObjectParameter("rval", 0);
                    rval.Value = 0;
                    // The delete runs through the wkdc field even when a different _wkdc was
                    // passed in.
                    wkdc.partner_torol(adat.p.partnerid, rval);
                    retVal = Convert.ToInt16(rval.Value);
                }
                // Saves anything else pending on _wkdc. For New and Modi, PartnerInsertModi has
                // already saved the partner itself.
                _wkdc.SaveChanges();
                // pcstipid 0 is the "-- Nincs csoport --" entry from GetPartnerModiAdat, so
                // choosing it adds no group row; nor does a delete or a save that failed (id 0).
                if (adat.pcstipid != 0 && newormodi != (short)MuvFajta.Torol && adat.p.partnerid != 0)
                {
                    // Each qualifying call adds one new pcsop row marked prim 1 and saves it at
                    // once; existing group rows for the partner are not read here.
                    pcsop p = new pcsop();
                    p.partnerid = adat.p.partnerid;
                    p.pcstipid = adat.pcstipid;
                    p.prim = 1;
                    _wkdc.pcsop.Add(p);
                    _wkdc.SaveChanges();
                }
                if (newormodi == (short)MuvFajta.Torol) return Convert.ToInt32(retVal);
                return adat.p.partnerid;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// adott pid partnerhez csoport beté v csoportot töröl
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="pcsid"></param>
        /// <param name="prim"></param>
        /// <returns></returns>
        public bool PartnerCsoportModi(int pid, int pcsid, short prim, short add)
        {
            // tool (in ppartnerid Int,in ppcstipid Int, in pprim SmallInt, in padd SmallInt, out rval SmallInt)
            short ret = 0;
            // rval starts at 0, so the result is false unless pcsop_tool sets it to exactly 1.
            System.Data.Entity.Core.Objects.ObjectParameter rval = new System.Data.Entity.Core.Objects.ObjectParameter("rval", ret);
            // The arguments go to pcsop_tool on the shared wkdc context unchanged. Unlike the
            // other methods here, exceptions are not caught and reach the caller.
            wkdc.pcsop_tool(pid, pcsid, prim, add, rval);
            return (Convert.ToInt16(rval.Value) == 1);
        }


    }
}
