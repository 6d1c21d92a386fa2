/*
 * Checks, saves and deletes breakdown types (felbonttipkhp rows, keyed by felbonttipid and split
 * by a fbonttip kind of 0, 1 or 2). FelbonttipLetezik works on a context the caller passes in.
 * FelbontastipkMuv changes rows through the shared wkdc and saves them in one SaveChanges call.
 * FelbontastipTorolheto runs a raw SQL count on rft_5 in a short-lived context of its own to see
 * whether the id is still used there. The delete path in FelbontastipkMuv does its own reference
 * check against felbontas_kont before removing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        public bool FelbonttipLetezik(kontir_elsoEntities wkdcx, Int16 tipus, int id)
        {
            // Counts rows in the passed-in context that match both the kind and the id; any count
            // above zero means the type exists.
            int result = wkdcx.felbonttipkhp.Where(t => t.fbonttip.Equals(tipus) && t.felbonttipid.Equals(id)).Count();
            if (result > 0)
                return true;
            return false;
        }

        public int FelbontastipkMuv(felbonttipkhp adat, Int16 newormodi)
        {
            try
            {
                // A null or empty description is stored as null, and anything else is trimmed, so
                // "  abc " becomes "abc"; a description of only spaces ends up as "", not null.
                adat.fbontleiras = string.IsNullOrEmpty(adat.fbontleiras) ? null : adat.fbontleiras.Trim();
                // Stays 0 unless the delete branch removes a row, and it is only returned for a
                // Torol call.
                Int16 result = 0;
                if (newormodi == (short)MuvFajta.New)
                {
                    wkdc.felbonttipkhp.Add(adat);
                }
                if (newormodi == (short)MuvFajta.Modi)
                {
                    // Copies the three editable fields onto every row with this id; fbonttip
                    // itself is never changed here.
                    var felbke = wkdc.felbonttipkhp.Where(t => t.felbonttipid == adat.felbonttipid);
                    foreach (var item in felbke)
                    {
                        item.fbontleiras = adat.fbontleiras;
                        item.fbontnev = adat.fbontnev;
                        item.felbaktiv = adat.felbaktiv;
                    }
                }
                if (newormodi == (short)MuvFajta.Torol)
                {
                    // The column that references this type depends on its kind: kind 0 is checked
                    // against m01, kind 1 against kh_kod, and any other kind against kv_kod;
                    // Take(1) is enough because only existence matters.
                    var felbkv = wkdc.felbontas_kont.Where(t => adat.fbonttip == 0 ? t.m01 == adat.felbonttipid :
                    (adat.fbonttip == 1 ? t.kh_kod == adat.felbonttipid : t.kv_kod == adat.felbonttipid)).Take(1);
                    // The row is deleted only when no felbontas_kont row references it; otherwise
                    // nothing is removed and 0 is returned.
                    if (felbkv.Count() == 0)
                    {
                        var felbke = wkdc.felbonttipkhp.Where(t => t.felbonttipid == adat.felbonttipid);
                        foreach (var item in felbke)
                        {
                            wkdc.felbonttipkhp.Remove(item);
                            result = 1;
                        }
                    }
                }
                wkdc.SaveChanges();
                // Return values: for Torol, 1 if a row was removed, else 0; for other operations,
                // adat.felbonttipid read after saving; -1 if anything threw.
                if (newormodi == (short)MuvFajta.Torol)
                    return Convert.ToInt32(result);
                else
                    return adat.felbonttipid;
            }
            catch
            {
                // Elvet runs on any exception before the -1 failure value is returned.
                Elvet();
                return -1;
            }
        }

        /// <summary>
        /// Returns true when no rft_5 row has this id in any of the six felbontNft slots whose
        /// matching felbontertekNft equals 1.
        /// </summary>
        public bool FelbontastipTorolheto(felbonttipkhp adat)
        {
            string s = string.Empty;

            //Konyvelési adatok között van feljegyzés!!!
            if (adat.fbonttip == 0)
            {
                // The query text is the same for kinds 0, 1 and 2; for any other kind s stays
                // empty.
                s += "SELECT count(*) as darab FROM rft_5 ";
                s += "WHERE ";
                s += "(";
                s += "(felbont1ft=@id and felbontertek1ft=1) ";
                s += "or (felbont2ft=@id and felbontertek2ft=1) ";
                s += "or (felbont3ft=@id and felbontertek3ft=1) ";
                s += "or (felbont4ft=@id and felbontertek4ft=1) ";
                s += "or (felbont5ft=@id and felbontertek5ft=1) ";
                s += "or (felbont6ft=@id and felbontertek6ft=1) ";
                s += ")";
            }
            if (adat.fbonttip == 1)
            {
                s += "SELECT count(*) as darab FROM rft_5 ";
                s += "WHERE ";
                s += "(";
                s += "(felbont1ft=@id and felbontertek1ft=1) ";
                s += "or (felbont2ft=@id and felbontertek2ft=1) ";
                s += "or (felbont3ft=@id and felbontertek3ft=1) ";
                s += "or (felbont4ft=@id and felbontertek4ft=1) ";
                s += "or (felbont5ft=@id and felbontertek5ft=1) ";
                s += "or (felbont6ft=@id and felbontertek6ft=1) ";
                s += ")";
            }
            if (adat.fbonttip == 2)
            {
                s += "SELECT count(*) as darab FROM rft_5 ";
                s += "WHERE ";
                s += "(";
                s += "(felbont1ft=@id and felbontertek1ft=1) ";
                s += "or (felbont2ft=@id and felbontertek2ft=1) ";
                s += "or (felbont3ft=@id and felbontertek3ft=1) ";
                s += "or (felbont4ft=@id and felbontertek4ft=1) ";
                s += "or (felbont5ft=@id and felbontertek5ft=1) ";
                s += "or (felbont6ft=@id and felbontertek6ft=1) ";
                s += ")";
            }
            using (kontir_elsoEntities wkdc = new kontir_elsoEntities(ConnString))
            {
                //Konyvelési adatok között van feljegyzés!!!
                return (wkdc.Database.SqlQuery<mennyi>(s, new System.Data.SqlClient.SqlParameter("@id", adat.felbonttipid))).FirstOrDefault().darab == 0;
            }
        }
    }
}
