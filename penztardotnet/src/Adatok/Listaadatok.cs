/*
 * Record shapes for list rows and document data. Napilistaadat keeps bevetel and kiadas as two
 * amount columns, while Teteleslistaadat has a single brutto. tbizadat nests a partner, a bank and
 * a felbontasdisplay list. TWin32FeladAdat carries overlapping fields as public fields in double,
 * and init resets an instance so it can be reused.
 */
using System;
using System.Collections.Generic;

namespace penztardotnet
{
    public class Napilistaadat
    {
        public DateTime bdatum { get; set; }
        public string bszamstr { get; set; }
        public string partnernev { get; set; }
        public short kiorbe { get; set; }
        public int storno { get; set; }
        public int biztipus { get; set; }
        public decimal bevetel { get; set; }
        public decimal kiadas { get; set; }
    }

    public class Teteleslistaadat
    {
        public int penztarfejid { get; set; }
        public int pbizszam { get; set; }
        public string bszamstr { get; set; }
        public DateTime bdatum { get; set; }
        public DateTime bido { get; set; }
        public short kiorbe { get; set; }
        public int storno { get; set; }
        public int biztipus { get; set; }
        public int partnerid { get; set; }
        public string partnernev { get; set; }
        public decimal brutto { get; set; }
    }

    public class tbizadat
    {
        public int idoszak_azonosito { get; set; }
        public DateTime s05 { get; set; }
        /// <summary>
        /// Nullable, unlike s05, so an instance may carry no such date; the matching
        /// TWin32FeladAdat.Afadat cannot be null and is DateTime.MinValue when unset.
        /// </summary>
        public DateTime? afadat { get; set; }
        public string s20 { get; set; }
        public string s25 { get; set; }
        public string s27 { get; set; }
        public string s30 { get; set; }
        public string s35 { get; set; }
        public string s40 { get; set; }
        public string s45 { get; set; }
        public string s50 { get; set; }
        /// <summary>
        /// s55 to s70 are decimal here but double in TWin32FeladAdat, so copying between the two
        /// needs an explicit cast in either direction.
        /// </summary>
        public decimal s55 { get; set; }
        public decimal s60 { get; set; }
        public decimal s65 { get; set; }
        public decimal s70 { get; set; }
        public string pbiz { get; set; }
        public string hivjell { get; set; }
        public int partnerid { get; set; }
        public partner partner { get; set; }
        public int afatipid { get; set; }
        public string afanev { get; set; }
        public string afagyujt { get; set; }
        public string devrovnev { get; set; }
        public string devarf { get; set; }
        public bank bank { get; set; }
        public decimal arfolyam { get; set; }
        public decimal devertek { get; set; }
        public decimal devnetto { get; set; }
        public decimal devafa { get; set; }
        public decimal brutto_osszesen { get; set; }
        public decimal brutto_osszesen_ft { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned and a reader must check it before
        /// enumerating.
        /// </summary>
        public List<felbontasdisplay> felbontasok { get; set; }
    }

    public class TWin32FeladAdat
    {
        public int tip, S05, S10;
        public string Sorszam, S20, S25, S27, S30, S35, Pbiz, S40, S75, S50, S45, Devtip, Devbank, Devarf, S90, S95, afakod;
        public DateTime Afadat, S85;
        public double S60, S55, S65, S70, Arfolyam, Devertek, Devnetto, Devafa;

        // Clears every field to the value TWin32Felad.Add treats as unset.
        public void init()
        {
            // A new instance already holds the numeric and date values set here, since
            // default(DateTime) equals DateTime.MinValue and numbers start at 0. On a fresh
            // object, init therefore changes only the strings, from null to empty.
            tip = S05 = S10 = 0;
            Sorszam = S20 = S25 = S27 = S30 = S35 = Pbiz = S40 = S75 = S50 = S45 = Devtip = Devbank = Devarf = S90 = S95 = afakod = "";
            Afadat = S85 = DateTime.MinValue;
            S60 = S55 = S65 = S70 = Arfolyam = Devertek = Devnetto = Devafa = 0.0;
        }
    }
}
