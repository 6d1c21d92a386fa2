/*
 * Data shapes for display and printing. penztarfejdisplay extends the flat
 * penztarfejdisplay_gridhez with company data, amounts, print options and a tetelek list. Each
 * penztarteteldisplay holds kontirsavdisplay lines, and each line holds a felbontasdisplay list,
 * the same split shape that tbizadat uses. The other classes are flat query rows, except the two
 * marked NotMapped, which extend kontirsav and bizonylat with extra fields kept out of entity
 * mapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace penztardotnet
{
    /// <summary>
    /// penztarfejdisplay derives from this class, so code that reads only these fields accepts
    /// either type.
    /// </summary>
    public class penztarfejdisplay_gridhez
    {
        public int penztarfejid { get; set; }
        public DateTime bdatum { get; set; }
        public short biztipus { get; set; }
        public short ev { get; set; }
        public int biztipid { get; set; }
        public int bszam { get; set; }
        public string bszamstr { get; set; }
        public int pbizszam { get; set; }
        public string devrovnev { get; set; }
        public short felad { get; set; }
        public int hppenztarid { get; set; }
        public short idoszak_azonosito { get; set; }
        public short kiorbe { get; set; }
        public int kruserid { get; set; }
        public int partnerid { get; set; }
        public string pnev { get; set; }
        public string mgj { get; set; }
        /// <summary>
        /// The only nullable date of this class; bdatum is DateTime.MinValue when never set.
        /// </summary>
        public DateTime? fdate { get; set; }
        public short pr { get; set; }
        public short storno { get; set; }
    }

    public class penztarfejdisplay : penztarfejdisplay_gridhez
    {
        public string telephelycim { get; set; }
        public string cegnev { get; set; }
        public string adoszam { get; set; }
        public decimal osszeg { get; set; }
        public decimal osszegdeviza { get; set; }
        /// <summary>
        /// Null until filled, as are kontirozasok and felbontasok further down, so a walk over the
        /// tree must check each level.
        /// </summary>
        public List<penztarteteldisplay> tetelek { get; set; }
        public bool nowprint { get; set; }
        public bool sorszammegjelenik { get; set; }
        public bool biznewpage { get; set; }
        public bool peldnewpage { get; set; }
        public short kiadpeldany { get; set; }
        public short bevetpeldany { get; set; }
    }

    public class penztarteteldisplay
    {
        public int hptetelid { get; set; }
        public int penztarfejid { get; set; }
        public int bizonylatid { get; set; }
        public int srsz { get; set; }
        public string sorszam { get; set; }
        public string ebszam { get; set; }
        public string megnevezes { get; set; }
        public string mgj { get; set; }
        public string pnev { get; set; }
        public DateTime edatum { get; set; }
        /// <summary>
        /// partnerid, brutto_osszesen_ft and arfolyam are nullable while brutto_osszesen is not, so
        /// an item can have an amount with the _ft amount and arfolyam left empty.
        /// </summary>
        public int? partnerid { get; set; }
        public decimal brutto_osszesen { get; set; }
        public decimal? brutto_osszesen_ft { get; set; }
        public decimal? arfolyam { get; set; }
        public bool bevetel { get; set; }
        public List<kontirsavdisplay> kontirozasok { get; set; }
    }

    /// <summary>
    /// NotMapped keeps this type out of an Entity Framework model. As a result, pnev, netto,
    /// brutto, the display strings and the felbontasok list are not expected as columns, and the
    /// type is not added as a derived entity of kontirsav.
    /// </summary>
    [NotMapped]
    public class kontirsavdisplay : kontirsav
    {
        public string pnev { get; set; }
        public decimal netto { get; set; }
        public decimal brutto { get; set; }
        public short srsz { get; set; }
        public string veglegesdispl { get; set; }
        public string konyvtipdispl { get; set; }
        public List<felbontasdisplay> felbontasok { get; set; }
    }

    /// <summary>
    /// Three optional codes, m01, kh_kod and kv_kod, are each paired with a name and a description
    /// string; f_ertek, f_ertekvaluta and f_szazalek are decimals.
    /// </summary>
    public class felbontasdisplay
    {
        public int f_id { get; set; }
        public int kulcs { get; set; }
        public int bizonylatid { get; set; }
        public int? m01 { get; set; }
        public int? kh_kod { get; set; }
        public int? kv_kod { get; set; }
        public decimal f_ertek { get; set; }
        public decimal f_ertekvaluta { get; set; }
        public decimal f_szazalek { get; set; }
        public string mname { get; set; }
        public string mleiras { get; set; }
        public string khname { get; set; }
        public string khleiras { get; set; }
        public string kvname { get; set; }
        public string kvleiras { get; set; }
    }

    /// <summary>
    /// Either validity bound may be null; srsz is int here but short in kontirsavdisplay.
    /// </summary>
    public class cimletdisplay
    {
        public decimal certek { get; set; }
        public string cnev { get; set; }
        public int darab { get; set; }
        public string devrovnev { get; set; }
        public DateTime? ervkezd { get; set; }
        public DateTime? ervveg { get; set; }
        public int srsz { get; set; }
    }

    /// <summary>
    /// E is computed on every read, not stored. For example, T 150000.00 and K 42500.50 give
    /// 107499.50, and a K larger than T gives a negative balance.
    /// </summary>
    public class PBEgyenleg
    {
        public decimal T { get; set; }
        public decimal K { get; set; }
        public string Dev { get; set; }
        // Balance: debit (opening and receipts) less credit (payments).
        public decimal E => T - K;
    }

    public class penztarbetolt
    {
        public short ev { get; set; }
        public int bszam { get; set; }
        public string bszamstr { get; set; }
        public DateTime bizkelt { get; set; }
        public int biztipid { get; set; }
        public string biznev { get; set; }
        public string fiznev { get; set; }
        public int partnerid { get; set; }
        public string partnernev { get; set; }
        public decimal brutto { get; set; }
        public decimal arfolyam { get; set; }
        public string devrovnev { get; set; }
    }

    /// <summary>
    /// dat and br always hold a value, while datum and ertek may be null.
    /// </summary>
    public class HivDisplay
    {
        public string bsz { get; set; }
        public DateTime dat { get; set; }
        public string devrovnev { get; set; }
        public decimal dbr { get; set; }
        public decimal br { get; set; }
        public string hore { get; set; }
        public string hivszam { get; set; }
        public DateTime? datum { get; set; }
        public decimal? ertek { get; set; }
    }

    public class bizonylatx
    {
        public string bizonylat_szama { get; set; }
        public DateTime? bizonylat_datuma { get; set; }
        public decimal? bizonylat_brutto { get; set; }
        // The query's DEVIZA_BRUTTO column is the literal 0 or NULL, an int in T-SQL.
        public int? deviza_brutto { get; set; }
        public string devrovnev { get; set; }
    }

    /// <summary>
    /// As with kontirsavdisplay, NotMapped keeps netto and brutto from being looked up as columns
    /// of bizonylat's mapping.
    /// </summary>
    [NotMapped]
    public class bizonylatdisplay : bizonylat
    {
        public decimal netto { get; set; }
        public decimal brutto { get; set; }
    }
}
