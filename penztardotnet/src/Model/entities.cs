/*
 * Declares the database tables as code-first Entity Framework entities for kontir_elsoEntities.
 * Each class is one table under its own name, because that context removes plural table names, and
 * its decimal properties are stored with precision 19 and scale 4. A single int or short key
 * marked Identity is filled in by the database during SaveChanges. Composite keys give the order
 * of their parts with Column(Order), and Find expects its values in that order. NotMapped
 * properties have no column and are lost when a row is read again. No navigation properties or
 * foreign keys are declared, so links are bare id values; the context's delete procedures check
 * them by hand.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace penztardotnet
{
    /// <summary>
    /// afatipusid is a plain int with no declared link to afatipusok. ervkezd is non-nullable, so
    /// every row must carry a start date.
    /// </summary>
    public class afatip
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int afatipid { get; set; }
        public int afatipusid { get; set; }
        public decimal afa { get; set; }
        public string afabiznev { get; set; }
        public string afatetnev { get; set; }
        public DateTime ervkezd { get; set; }
        public short hasznalt { get; set; }
        public DateTime? modidate { get; set; }
    }

    public class afatipusok
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int afatipusid { get; set; }
        public string afatipus_nev { get; set; }
        public short hasznalt { get; set; }
    }

    public class akkpb
    {
        /// <summary>
        /// The key runs idoszak_azonosito, tipus, akkpbid, so the same akkpbid can appear once in
        /// each period and type.
        /// </summary>
        [Key, Column(Order = 0)]
        public short idoszak_azonosito { get; set; }
        [Key, Column(Order = 1)]
        public short tipus { get; set; }
        [Key, Column(Order = 2)]
        public string akkpbid { get; set; }
        public string akkpbkjell { get; set; }
        public string akkpbell { get; set; }
        public string akkpbafa { get; set; }
        public string akkpbmegj { get; set; }
        public string akkpbmegnevezes { get; set; }
        public string akkfksz { get; set; }
        public string gyujto_kod { get; set; }
        /// <summary>
        /// Every property from here down is NotMapped, so only the columns above exist in the
        /// table. These fields are filled in memory for further processing and are never saved or
        /// loaded.
        /// </summary>
        [NotMapped] public string tetelnev { get; set; }
        [NotMapped] public string bizonylatszam { get; set; }
        [NotMapped] public string tikod { get; set; }
        [NotMapped] public DateTime datum { get; set; }
        [NotMapped] public DateTime konyveles_datuma { get; set; }
        [NotMapped] public decimal osszeg { get; set; }
        [NotMapped] public long fokonyvi_szam { get; set; }
        [NotMapped] public string pid { get; set; }
        [NotMapped] public string azonosito { get; set; }
        [NotMapped] public string invnumber { get; set; }
        [NotMapped] public string partnev { get; set; }
        [NotMapped] public string helyseg { get; set; }
        [NotMapped] public string devizanem { get; set; }
        [NotMapped] public DateTime? transdate { get; set; }
        [NotMapped] public decimal? kezdeti { get; set; }
        [NotMapped] public decimal? montotossz { get; set; }
        [NotMapped] public decimal? montantossz2 { get; set; }
        [NotMapped] public decimal? montantossz3 { get; set; }
    }

    public class apeh_agy
    {
        /// <summary>
        /// gyujto_kod is a string key, which is never generated, so code must set it. akkpb carries
        /// a gyujto_kod column with no declared link to this table.
        /// </summary>
        [Key]
        public string gyujto_kod { get; set; }
        public string megnevezes { get; set; }
    }

    public class arfolyam
    {
        /// <summary>
        /// There is one rate row for each currency, bank and devdat. devdat is a full DateTime, so
        /// a rate at midnight and one at noon of the same day are two different keys. Because every
        /// rate is stored with scale 4, a fifth decimal place cannot be kept.
        /// </summary>
        [Key, Column(Order = 0)]
        public string devrovnev { get; set; }
        [Key, Column(Order = 1)]
        public int bankid { get; set; }
        [Key, Column(Order = 2)]
        public DateTime devdat { get; set; }
        public decimal devertk { get; set; }
        public decimal deverte { get; set; }
        public decimal devertv { get; set; }
        public decimal deverteurk { get; set; }
        public decimal deverteure { get; set; }
        public decimal deverteurv { get; set; }
    }

    public class bank
    {
        /// <summary>
        /// bankid is generated by the database. arfolyam and kontirsav refer to it only by value.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int bankid { get; set; }
        public string banknev { get; set; }
        public string rnev { get; set; }
        public short hasznalt { get; set; }
    }

    public class bizonylat
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int bizonylatid { get; set; }
        public int kruserid { get; set; }
        /// <summary>
        /// partnerid is nullable. partner_torol refuses to delete a partner while any bizonylat
        /// carries its id; rows with null never block a delete.
        /// </summary>
        public int? partnerid { get; set; }
        public string bizonylat_egyedi_azonosito { get; set; }
        public string bizonylat_szama { get; set; }
        public string sorszam { get; set; }
        public string devrovnev { get; set; }
        public DateTime? bizonylat_datuma { get; set; }
        public DateTime? teljesites_datuma { get; set; }
        public DateTime? esedekesseg_kelte { get; set; }
        public decimal? bizonylat_netto { get; set; }
        public decimal? bizonylat_brutto { get; set; }
        public decimal? deviza_netto { get; set; }
        public decimal? deviza_brutto { get; set; }
        public short? vege_k { get; set; }
        public short? vege_p { get; set; }
        public short? vege_e { get; set; }
        public short? biztip { get; set; }
        public DateTime? rogzdat { get; set; }
    }

    public class bizonylat_egyeb
    {
        /// <summary>
        /// By convention a lone int key would be an identity column; None turns that off. Code must
        /// supply bizonylatid, and a value that already exists fails in SaveChanges.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int bizonylatid { get; set; }
        public DateTime? eredeti_teljesites_datuma { get; set; }
    }

    public class cimlet
    {
        /// <summary>
        /// There is one denomination for each currency and value. certek is a decimal key part,
        /// stored at scale 4 like any other decimal.
        /// </summary>
        [Key, Column(Order = 0)]
        public string devrovnev { get; set; }
        [Key, Column(Order = 1)]
        public decimal certek { get; set; }
        public string cnev { get; set; }
        public DateTime? ervkezd { get; set; }
        public DateTime? ervveg { get; set; }
    }

    public class devizanem
    {
        /// <summary>
        /// C# forbids a member that has the same name as its enclosing type, so the property is
        /// devizanem1 and Column maps it to the column devizanem.
        /// </summary>
        [Key, Column("devizanem")]
        public string devizanem1 { get; set; }
    }

    public class devizatip
    {
        /// <summary>
        /// The currency code itself is the key. It is not generated, so each new row needs its code
        /// set before saving.
        /// </summary>
        [Key]
        public string devrovnev { get; set; }
        public string devnev { get; set; }
        public short hasznalt { get; set; }
    }

    public class dockat
    {
        /// <summary>
        /// Both columns form the key, so a document can be in many categories but in each one only
        /// once.
        /// </summary>
        [Key, Column(Order = 0)]
        public int dokid { get; set; }
        [Key, Column(Order = 1)]
        public int kategoriaid { get; set; }
    }

    public class dokumentumok
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int dokid { get; set; }
        public int biztipid { get; set; }
        public int bszam { get; set; }
        public short ev { get; set; }
        /// <summary>
        /// dokguid may be null, unlike dokTreeAdat.dokguid.
        /// </summary>
        public Guid? dokguid { get; set; }
        public string doknev { get; set; }
        public string dokmegjegyzes { get; set; }
        public int partnerid { get; set; }
    }

    /// <summary>
    /// felbontas_kont ties each row to a bizonylatid; felbontasr has the same value columns without
    /// it.
    /// </summary>
    public class felbontas_kont
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int f_id { get; set; }
        public int kulcs { get; set; }
        public int bizonylatid { get; set; }
        public int? m01 { get; set; }
        public int? kh_kod { get; set; }
        public int? kv_kod { get; set; }
        public decimal f_ertek { get; set; }
        public decimal f_ertekvaluta { get; set; }
        public decimal f_szazalek { get; set; }
    }

    public class felbontasr
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int f_id { get; set; }
        public int kulcs { get; set; }
        public int? m01 { get; set; }
        public int? kh_kod { get; set; }
        public int? kv_kod { get; set; }
        public decimal f_ertek { get; set; }
        public decimal f_ertekvaluta { get; set; }
        public decimal f_szazalek { get; set; }
    }

    public class felbonttipkhp
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int felbonttipid { get; set; }
        public short fbonttip { get; set; }
        public string fbontnev { get; set; }
        public string fbontleiras { get; set; }
        public short felbaktiv { get; set; }
    }

    /// <summary>
    /// The initializer seeds one row of this table: a HUF cash desk with hasznalt_penztar set to 1.
    /// </summary>
    public class hppenztar
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int hppenztarid { get; set; }
        public string penztarnev { get; set; }
        public string betujel { get; set; }
        public string devrovnev { get; set; }
        public string szamlaszam { get; set; }
        public string telephelycim { get; set; }
        public short hasznalt_penztar { get; set; }
    }

    public class idoszak
    {
        /// <summary>
        /// The key is a short identity, so the table can hold at most 32767 periods. The
        /// initializer seeds the current calendar year, 1 January to 31 December, with hpparam set
        /// to an empty hpparameterek element.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public short idoszak_azonosito { get; set; }
        public string idoszak_nev { get; set; }
        public DateTime? idoszak_kezdete { get; set; }
        public DateTime? idoszak_vege { get; set; }
        public string hpparam { get; set; }
        public short? hasznalt { get; set; }
    }

    public class kapcsf
    {
        /// <summary>
        /// s35 and s35_1 are key parts, so neither can be null, and a partner can have each pair of
        /// them only once.
        /// </summary>
        [Key, Column(Order = 0)]
        public int partnerid { get; set; }
        [Key, Column(Order = 1)]
        public string s35 { get; set; }
        [Key, Column(Order = 2)]
        public string s35_1 { get; set; }
        public string mgj { get; set; }
    }

    public class kategoria
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int kategoriaid { get; set; }
        public string kategorianev { get; set; }
        /// <summary>
        /// kategoria_szulo is a non-nullable int with no declared link, so a top-level category
        /// still has to store some number there.
        /// </summary>
        public int kategoria_szulo { get; set; }
    }

    /// <summary>
    /// partner_torol refuses to delete a partner while any kontirsav row carries its partnerid. The
    /// amounts s55 to s70 and the currency values are nullable.
    /// </summary>
    public class kontirsav
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int kulcs { get; set; }
        public short idoszak_azonosito { get; set; }
        public int? konyvtip { get; set; }
        public short fiokkod { get; set; }
        public int? programkod { get; set; }
        public int? sorazonosito { get; set; }
        public int bizonylatid { get; set; }
        public int kruserid { get; set; }
        public int? partnerid { get; set; }
        public int? bankid { get; set; }
        public int? afatipid { get; set; }
        public DateTime? s05 { get; set; }
        public DateTime? s85 { get; set; }
        public DateTime? afadat { get; set; }
        public DateTime? fdat { get; set; }
        public DateTime? rogzdat { get; set; }
        public string s20 { get; set; }
        public string s25 { get; set; }
        public string s27 { get; set; }
        public string s30 { get; set; }
        public string s35 { get; set; }
        public string s40 { get; set; }
        public string s45 { get; set; }
        public string s50 { get; set; }
        public string s90 { get; set; }
        public string s95 { get; set; }
        public string devrovnev { get; set; }
        public string hivjell { get; set; }
        public string afabais { get; set; }
        public string afagyujt { get; set; }
        public string pbiz { get; set; }
        public string sorszam { get; set; }
        public string devarf { get; set; }
        public decimal? s55 { get; set; }
        public decimal? s60 { get; set; }
        public decimal? s65 { get; set; }
        public decimal? s70 { get; set; }
        public decimal? devertek { get; set; }
        public decimal? devnetto { get; set; }
        public decimal? devafa { get; set; }
        public decimal? arfolyam { get; set; }
        public short? kerekit { get; set; }
        public short? kipontoz { get; set; }
        public short? vegleges { get; set; }
        public short valos { get; set; }
        public short kereszt { get; set; }
    }

    /// <summary>
    /// kontirsavr has the same columns as kontirsav, but partner_torol does not look at it.
    /// </summary>
    public class kontirsavr
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int kulcs { get; set; }
        public short idoszak_azonosito { get; set; }
        public int? konyvtip { get; set; }
        public short fiokkod { get; set; }
        public int? programkod { get; set; }
        public int? sorazonosito { get; set; }
        public int bizonylatid { get; set; }
        public int kruserid { get; set; }
        public int? partnerid { get; set; }
        public int? bankid { get; set; }
        public int? afatipid { get; set; }
        public DateTime? s05 { get; set; }
        public DateTime? s85 { get; set; }
        public DateTime? afadat { get; set; }
        public DateTime? fdat { get; set; }
        public DateTime? rogzdat { get; set; }
        public string s20 { get; set; }
        public string s25 { get; set; }
        public string s27 { get; set; }
        public string s30 { get; set; }
        public string s35 { get; set; }
        public string s40 { get; set; }
        public string s45 { get; set; }
        public string s50 { get; set; }
        public string s90 { get; set; }
        public string s95 { get; set; }
        public string devrovnev { get; set; }
        public string hivjell { get; set; }
        public string afabais { get; set; }
        public string afagyujt { get; set; }
        public string pbiz { get; set; }
        public string sorszam { get; set; }
        public string devarf { get; set; }
        public decimal? s55 { get; set; }
        public decimal? s60 { get; set; }
        public decimal? s65 { get; set; }
        public decimal? s70 { get; set; }
        public decimal? devertek { get; set; }
        public decimal? devnetto { get; set; }
        public decimal? devafa { get; set; }
        public decimal? arfolyam { get; set; }
        public short? kerekit { get; set; }
        public short? kipontoz { get; set; }
        public short? vegleges { get; set; }
        public short valos { get; set; }
        public short kereszt { get; set; }
    }

    public class krceg
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int krcegid { get; set; }
        public string profile { get; set; }
    }

    public class krgrjog
    {
        /// <summary>
        /// Each right appears once per group. usergroup_torol removes these rows together with the
        /// group, in the same SaveChanges.
        /// </summary>
        [Key, Column(Order = 0)]
        public int krusergroupid { get; set; }
        [Key, Column(Order = 1)]
        public short jog { get; set; }
    }

    /// <summary>
    /// usergroup_torol refuses to delete a group while any kruser carries its krusergroupid.
    /// passwordmodi compares jelszo with the old password as plain text, treating null as empty, so
    /// the seeded admin, whose jelszo is null, changes password by giving an empty old one.
    /// </summary>
    public class kruser
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int kruserid { get; set; }
        public int krusergroupid { get; set; }
        public string accnev { get; set; }
        public string jelszo { get; set; }
        public string krusernev { get; set; }
        public string email { get; set; }
        public string mobilszam { get; set; }
        public string userprofile { get; set; }
        public DateTime? ervveg { get; set; }
        public string biztkod { get; set; }
        public DateTime? generalva { get; set; }
        public short? biztszint { get; set; }
    }

    public class krusergroup
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int krusergroupid { get; set; }
        public string ugnev { get; set; }
        public string ugprofile { get; set; }
        public DateTime? ervveg { get; set; }
    }

    public class kruserjog
    {
        /// <summary>
        /// The key is (kruserid, jog), so a user holds each right in one row with one validity
        /// window. ervkezd is required; ervveg may be null.
        /// </summary>
        [Key, Column(Order = 0)]
        public int kruserid { get; set; }
        [Key, Column(Order = 1)]
        public short jog { get; set; }
        public DateTime ervkezd { get; set; }
        public DateTime? ervveg { get; set; }
    }

    // listaf, megbszaml, resz, rft_5, szamlatukor2 and szla2: read only by the given SQL of the
    // register deletes' in-use counts, with the columns it names.
    public class listaf
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int listafid { get; set; }
        public string listf01 { get; set; }
        public string lib { get; set; }
    }

    public class listaparam
    {
        /// <summary>
        /// There is one param string for each list code and user.
        /// </summary>
        [Key, Column(Order = 0)]
        public int listakod { get; set; }
        [Key, Column(Order = 1)]
        public int kruserid { get; set; }
        public string param { get; set; }
    }

    public class megbszaml
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int megbszamlid { get; set; }
        public string fokonyviszam { get; set; }
    }

    public class nyitohp
    {
        /// <summary>
        /// There is one opening row for each period and cash desk. nyito_ertek may be null.
        /// </summary>
        [Key, Column(Order = 0)]
        public short idoszak_azonosito { get; set; }
        [Key, Column(Order = 1)]
        public int hppenztarid { get; set; }
        public decimal? nyito_ertek { get; set; }
    }

    /// <summary>
    /// partner_torol deletes a partner only while hasznalt is not 1 (null counts as not 1) and no
    /// penztarfej, penztartetel, kontirsav or bizonylat row refers to it. It first removes the
    /// partner's pcsop, pkontakt, telephely and partnerkulsoid rows.
    /// </summary>
    public class partner
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int partnerid { get; set; }
        public string nev1 { get; set; }
        public string nev2 { get; set; }
        public string orszag { get; set; }
        public string irsz { get; set; }
        public string telepules { get; set; }
        public string utca { get; set; }
        public string kozterjell { get; set; }
        public string hazszam { get; set; }
        public string epulet { get; set; }
        public string lepcsohaz { get; set; }
        public string emelet { get; set; }
        public string ajto { get; set; }
        public string adoszam { get; set; }
        public string euadoszam { get; set; }
        public string bankszam { get; set; }
        public string megjegyzes { get; set; }
        public string vevofszam { get; set; }
        public string szallitofszam { get; set; }
        public string csjelzoindok { get; set; }
        public string ugyintezo { get; set; }
        public string telefon { get; set; }
        public string fax { get; set; }
        public string email { get; set; }
        public string kulsoid { get; set; }
        public string idegenid { get; set; }
        public string jovengszam { get; set; }
        public string mukengszam { get; set; }
        public string param { get; set; }
        public int? pidregi { get; set; }
        public short? engtermek { get; set; }
        public short? engforg { get; set; }
        public short? engpartcsoport { get; set; }
        public short? megjelenik { get; set; }
        public short? fizmodtip { get; set; }
        public short? csodjelzo { get; set; }
        public short? artipid { get; set; }
        public short? atutalasnap { get; set; }
        public short? hasznalt { get; set; }
        public short? engi { get; set; }
        public int kruserid { get; set; }
    }

    public class partnerkulsoid
    {
        /// <summary>
        /// kulsoid is the key, so one external id can belong to only one partner.
        /// </summary>
        [Key]
        public string kulsoid { get; set; }
        public int partnerid { get; set; }
        public string email { get; set; }
        public string faxszam { get; set; }
        public string szemely { get; set; }
        public string telfonszam { get; set; }
    }

    public class pcsop
    {
        /// <summary>
        /// The key is (partnerid, pcstipid), so a partner is in a group at most once. pcsop_tool
        /// changes prim in place when the pair already exists and adds a row otherwise.
        /// </summary>
        [Key, Column(Order = 0)]
        public int partnerid { get; set; }
        [Key, Column(Order = 1)]
        public int pcstipid { get; set; }
        public short prim { get; set; }
    }

    /// <summary>
    /// pcsoptip_torol deletes a group only while no pcsop row refers to it.
    /// </summary>
    public class pcsoptip
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int pcstipid { get; set; }
        public string pcsnev { get; set; }
        public short? engforg { get; set; }
        public short? engi { get; set; }
        public short? engpartner { get; set; }
        public short? engtermek { get; set; }
    }

    /// <summary>
    /// partnerid is non-nullable here but nullable in penztartetel; partner_torol checks both
    /// tables. bdatum and bido are kept as two separate DateTime columns.
    /// </summary>
    public class penztarfej
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int penztarfejid { get; set; }
        public short idoszak_azonosito { get; set; }
        public int hppenztarid { get; set; }
        public short kiorbe { get; set; }
        public int pbizszam { get; set; }
        public int? bszam { get; set; }
        public string bszamstr { get; set; }
        public DateTime bdatum { get; set; }
        public DateTime bido { get; set; }
        public DateTime? fdate { get; set; }
        public decimal osszeg { get; set; }
        public decimal? osszegdeviza { get; set; }
        public string devrovnev { get; set; }
        public string mgj { get; set; }
        public int partnerid { get; set; }
        public int kruserid { get; set; }
        public short storno { get; set; }
        public short pr { get; set; }
        public short? biztipus { get; set; }
        public int biztipid { get; set; }
        public short ev { get; set; }
        public short felad { get; set; }
    }

    public class penztartetel
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int hptetelid { get; set; }
        /// <summary>
        /// penztarfejid is a plain int with no declared link to penztarfej.
        /// </summary>
        public int penztarfejid { get; set; }
        public int bizonylatid { get; set; }
        public string ebszam { get; set; }
        public string sorszam { get; set; }
        public string megnevezes { get; set; }
        public string mgj { get; set; }
        public DateTime edatum { get; set; }
        public int? partnerid { get; set; }
        public decimal brutto_osszesen { get; set; }
        public decimal? brutto_osszesen_ft { get; set; }
        public decimal? arfolyam { get; set; }
    }

    /// <summary>
    /// penztartetelr has the same columns as penztartetel, but partner_torol does not look at it.
    /// </summary>
    public class penztartetelr
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int hptetelid { get; set; }
        public int penztarfejid { get; set; }
        public int bizonylatid { get; set; }
        public string ebszam { get; set; }
        public string sorszam { get; set; }
        public string megnevezes { get; set; }
        public string mgj { get; set; }
        public DateTime edatum { get; set; }
        public int? partnerid { get; set; }
        public decimal brutto_osszesen { get; set; }
        public decimal? brutto_osszesen_ft { get; set; }
        public decimal? arfolyam { get; set; }
    }

    public class pkontakt
    {
        /// <summary>
        /// The key is (partnerid, tipus), so a partner has at most one row of each type.
        /// partner_torol removes them all with the partner.
        /// </summary>
        [Key, Column(Order = 0)]
        public int partnerid { get; set; }
        [Key, Column(Order = 1)]
        public short tipus { get; set; }
    }

    public class resz
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int reszid { get; set; }
        public string fokonyviszam { get; set; }
    }

    public class rft_5
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int rft_5id { get; set; }
        public int felbont1ft { get; set; }
        public short felbontertek1ft { get; set; }
        public int felbont2ft { get; set; }
        public short felbontertek2ft { get; set; }
        public int felbont3ft { get; set; }
        public short felbontertek3ft { get; set; }
        public int felbont4ft { get; set; }
        public short felbontertek4ft { get; set; }
        public int felbont5ft { get; set; }
        public short felbontertek5ft { get; set; }
        public int felbont6ft { get; set; }
        public short felbontertek6ft { get; set; }
    }

    public class szamlatukor
    {
        /// <summary>
        /// The key is the period and the f01 string, so one f01 value can occur once per period.
        /// f03 has no column, and fokonyvitorzsdisplay extends this class for display.
        /// </summary>
        [Key, Column(Order = 0)]
        public int idoszak_azonosito { get; set; }
        [Key, Column(Order = 1)]
        public string f01 { get; set; }
        public string f00 { get; set; }
        public string f02 { get; set; }
        [NotMapped] public string f03 { get; set; }
        public string idegen { get; set; }
        public short egyenleg { get; set; }
        public short hasznalt { get; set; }
    }

    public class szamlatukor2
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int szamlatukor2id { get; set; }
        public string alapfok { get; set; }
        public string fokonyvisz { get; set; }
    }

    public class szla2
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int szla2id { get; set; }
        public string szlatip_azonosito { get; set; }
        public string iktatoszam_azonosito { get; set; }
    }

    /// <summary>
    /// partner_torol removes a partner's sites before the partner row itself.
    /// </summary>
    public class telephely
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int telephelyid { get; set; }
        public int partnerid { get; set; }
        public string orszag { get; set; }
        public string irsz { get; set; }
        public string telepules { get; set; }
        public string utca { get; set; }
        public string kozterjell { get; set; }
        public string hazszam { get; set; }
        public string epulet { get; set; }
        public string lepcsohaz { get; set; }
        public string emelet { get; set; }
        public string ajto { get; set; }
        public string ugyintezo { get; set; }
        public string telefon { get; set; }
        public string fax { get; set; }
        public string email { get; set; }
    }
}
