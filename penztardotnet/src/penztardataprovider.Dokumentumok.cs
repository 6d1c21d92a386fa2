/*
 * Provides the document operations of the data provider. It looks up partners by tax number and
 * creates, modifies or deletes document rows together with their category links inside one
 * database transaction. It also shows a stored document file, found by its GUID, either in its own
 * viewer window or inside a given grid, and it chooses the icon for a tree level or file
 * extension. DokumentumNewOrModi builds the entity and calls DokumentumMuv and DokKatMuv on the
 * same context, so their SaveChanges calls all fall inside its transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Xml.Serialization;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Xceed.Wpf.Toolkit;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        public string GetEUadoszam(kontir_elsoEntities _wkdcx, int pid)
        {
            // Stays empty when no partner has this id; if several rows match, the value of the
            // last one is returned.
            string result = string.Empty;
            foreach (var item in _wkdcx.partner.Where(x => x.partnerid == pid))
            {
                result = item.euadoszam;
            }
            return result;
        }

        public bool Partnerexistadoszamalapjan(string asz)
        {
            // Only the first eight characters take part in the match, so input like
            // "12345678-2-42" is looked up as "12345678".
            asz = asz.SafeSubstring(0, 8);
            // Shorter input returns false before any context is created.
            if (asz.Length < 8) return false;
            using (kontir_elsoEntities _wkdcx = new kontir_elsoEntities(ConnString))
            {
                // This is a prefix match, so any partner whose tax number begins with these eight
                // characters counts as existing.
                partner pa = _wkdcx.partner.FirstOrDefault(x => x.adoszam.StartsWith(asz));
                return pa != null;
            }
        }

        /// <summary>
        /// Applies one New, Modi or Torol operation to the given context and saves it. It returns
        /// the document id for New and Modi, 0 for Torol (mainkat is never changed) and -1 if
        /// anything throws.
        /// </summary>
        public int DokumentumMuv(kontir_elsoEntities _wkdc, dokumentumok adat, short newormodi)
        {
            try
            {
                short mainkat = 0;
                if (newormodi == (short)MuvFajta.New)
                {
                    // An empty note is stored as null rather than as an empty string; the Modi
                    // branch does the same.
                    if (string.IsNullOrEmpty(adat.dokmegjegyzes)) adat.dokmegjegyzes = null;
                    _wkdc.dokumentumok.Add(adat);
                }
                if (newormodi == (short)MuvFajta.Modi)
                {
                    foreach (var item in _wkdc.dokumentumok.Where(x => x.dokid == adat.dokid))
                    {
                        item.biztipid = adat.biztipid;
                        item.bszam = adat.bszam;
                        item.ev = adat.ev;
                        item.dokguid = adat.dokguid;
                        item.dokmegjegyzes = string.IsNullOrEmpty(adat.dokmegjegyzes) ? null : adat.dokmegjegyzes;
                        item.doknev = adat.doknev;
                        item.partnerid = adat.partnerid;
                    }
                }
                if (newormodi == (short)MuvFajta.Torol)
                {
                    foreach (var item in _wkdc.dokumentumok.Where(x => x.dokid == adat.dokid))
                    {
                        // The category links of the document are removed before the document
                        // itself, and both removals are saved by the single SaveChanges below.
                        foreach (var item2 in _wkdc.dockat.Where(x => x.dokid == item.dokid))
                        {
                            _wkdc.dockat.Remove(item2);
                        }
                        _wkdc.dokumentumok.Remove(item);
                    }
                }
                _wkdc.SaveChanges();
                if (newormodi == (short)MuvFajta.Torol) return mainkat;
                // For New this is the id the entity holds after SaveChanges, which the caller
                // treats as the new document id when it is positive.
                return adat.dokid;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Copies the display object into a new entity and runs the chosen operation in one
        /// transaction. For New it writes the created id back into dadat through the ref parameter.
        /// It returns the DokKatMuv result when a category link was written, 0 when none was, and
        /// -1 after a rollback.
        /// </summary>
        public int DokumentumNewOrModi(ref dokdisplayseged dadat, short newormodi)
        {
            int dokid = 0;
            kontir_elsoEntities _wkdc = new kontir_elsoEntities(prgvar.EFConnectionString);
            System.Data.Entity.DbContextTransaction dbtran = null;
            int retval = 0;
            try
            {
                // The connection is opened explicitly so that it stays open across the several
                // SaveChanges calls and the transaction covers all of them.
                _wkdc.Database.Connection.Open();
                dbtran = _wkdc.Database.BeginTransaction();
                dokumentumok dok = new dokumentumok();
                dockat dokkat = new dockat();
                dok.biztipid = dadat.biztipid;
                dok.bszam = dadat.bszam;
                dok.dokguid = dadat.dokguid;
                dok.dokid = dadat.dokid;
                dok.dokmegjegyzes = dadat.dokmegjegyzes;
                dok.doknev = dadat.doknev;
                dok.ev = dadat.ev;
                dok.partnerid = dadat.partnerid;
                if (newormodi == (short)MuvFajta.New)
                {
                    dokid = DokumentumMuv(_wkdc, dok, newormodi);
                    // A non-positive id, including the -1 that DokumentumMuv returns on failure,
                    // skips creating the category link.
                    if (dokid > 0)
                    {
                        dadat.dokid = dokid;
                        dokkat.dokid = dokid;
                        dokkat.kategoriaid = dadat.kategoriaid;
                        retval = DokKatMuv(_wkdc, dokkat, newormodi);
                    }
                }
                if (newormodi == (short)MuvFajta.Modi)
                {
                    // Modi changes only the note and the name of the stored document; the other
                    // copied fields are not written here. Unlike DokumentumMuv, an empty note is
                    // stored as given and not turned into null.
                    dokid = dadat.dokid;
                    foreach(var item in _wkdc.dokumentumok.Where(x=>x.dokid==dokid))
                    {
                        item.dokmegjegyzes = dadat.dokmegjegyzes;
                        item.doknev = dadat.doknev;
                    }
                    // The link rows are touched only when the category has changed; otherwise
                    // retval stays 0.
                    if (dadat.kategoriaid_old != dadat.kategoriaid)
                    {
                        int oldkat = dadat.kategoriaid_old;
                        foreach (var item in _wkdc.dockat.Where(x => x.dokid == dokid && x.kategoriaid == oldkat))
                        {
                            _wkdc.dockat.Remove(item);
                        }
                        dadat.dokid = dokid;
                        dokkat.dokid = dokid;
                        dokkat.kategoriaid = dadat.kategoriaid;
                        // MuvFajta.New is passed on purpose: after the old link is removed, the new
                        // category is added as a fresh link rather than updated.
                        retval = DokKatMuv(_wkdc, dokkat, (short)MuvFajta.New);
                    }
                }
                // The document and all its category links are removed and then saved together
                // below.
                if (newormodi == (short)MuvFajta.Torol)
                {
                    dokid = dadat.dokid;
                    foreach (var item in _wkdc.dokumentumok.Where(x => x.dokid == dokid))
                    {
                        _wkdc.dokumentumok.Remove(item);
                    }
                    foreach (var item in _wkdc.dockat.Where(x => x.dokid == dokid))
                    {
                        _wkdc.dockat.Remove(item);
                    }
                }
                _wkdc.SaveChanges();
                dbtran.Commit();

                return retval;
            }
            catch
            {
                if (dbtran != null) dbtran.Rollback();
                return -1;
            }
            finally
            {
                // Runs on success and on failure, so the explicitly opened connection is closed in
                // both cases.
                if (_wkdc.Database.Connection.State == System.Data.ConnectionState.Open) _wkdc.Database.Connection.Close();
            }
        }

        public void DokView(Guid guid, Grid own = null)
        {
            // Every file named with this GUID and any extension is listed; the loop keeps only the
            // last one and its lowercase extension.
            string[] docs = Directory.GetFiles(prgvar.DokDirCeg, guid.ToString() + ".*");
            string dokfajl = string.Empty;
            string ext = string.Empty;
            foreach (string item in docs)
            {
                ext = System.IO.Path.GetExtension(item).ToLower();
                dokfajl = item;
            }
            // The grid is cleared even when no file is found, so it is left empty in that case.
            if (own != null) own.Children.Clear();
            if (!string.IsNullOrEmpty(dokfajl))
            {
                switch (ext)
                {
                    case ".pdf":
                        if (own == null)
                        {
                            prgvar.PdfView(dokfajl, false);
                        }
                        else
                        {
                            // The WinForms PDF control is placed in a WindowsFormsHost so that it
                            // can sit in the WPF grid.
                            WindowsFormsHost host = new WindowsFormsHost();
                            tools.PdfUserControl pdf = new tools.PdfUserControl();
                            own.Children.Add(host);
                            host.Child = pdf;
                            pdf.LoadPdf(dokfajl);
                        }
                        return;
                    case ".tif":
                    case ".tiff":
                    case ".jpg":
                    case ".jpeg":
                    case ".jpe":
                    case ".png":
                    case ".bmp":
                    case ".gif":
                    case ".wmf":
                    case ".ico":
                        if (own == null)
                        {
                            prgvar.ImageView(dokfajl);
                        }
                        else
                        {
                            tools.imageviewusercontrol image = new tools.imageviewusercontrol();
                            own.Children.Add(image);
                            image.ImageLoad(dokfajl);
                        }
                        return;
                    default:
                        // Other file types open in the CSV viewer only when no grid is given; with
                        // a grid, nothing is shown.
                        if (own == null) prgvar.CsvView(dokfajl);
                        break;
                }
            }
        }

        /// <summary>
        /// Level 100 means a file entry, whose icon comes from the shell for the extension; it
        /// returns null if ext is blank or no icon is found. Levels 0 to 5 map to fixed images, and
        /// any other level gets the level-0 image.
        /// </summary>
        public static BitmapSource GetMainIcon(short szint, string ext = "")
        {
            BitmapSource bms = null;
            if (szint == 100)
            {
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    System.Drawing.Icon iconres = tools.Icons.IconFromExtensionShell(ext, tools.Icons.SystemIconSize.Small);
                    if (iconres != null)
                    {
                        System.IO.MemoryStream strm = new System.IO.MemoryStream();
                        iconres.Save(strm);
                        // Icon.Save leaves the stream at its end, so it is rewound before the
                        // decoder reads it.
                        strm.Position = 0;
                        IconBitmapDecoder dc = new IconBitmapDecoder(strm, BitmapCreateOptions.None, BitmapCacheOption.Default);
                        // The first decoded frame is used as the bitmap.
                        bms = dc.Frames[0];
                    }
                }
            }
            else
            { 
                Uri u = null;
                switch (szint)
                {
                    case 0:
                        u = new Uri("qrc:/images/images/base.png", UriKind.Relative);
                        break;
                    case 1:
                        u = new Uri("qrc:/images/images/strategy32.png", UriKind.Relative);
                        break;
                    case 2:
                        u = new Uri("qrc:/images/images/kefe.png", UriKind.Relative);
                        break;
                    case 3:
                        u = new Uri("qrc:/images/images/mssitemanager.png", UriKind.Relative);
                        break;
                    case 4:
                        u = new Uri("qrc:/images/images/wechat.png", UriKind.Relative);
                        break;
                    case 5:
                        u = new Uri("qrc:/images/images/attach2.png", UriKind.Relative);
                        break;
                    default:
                        u = new Uri("qrc:/images/images/base.png", UriKind.Relative);
                        break;
                }
                bms = new BitmapImage(u);
            }
            return bms;
        }
    }
}
