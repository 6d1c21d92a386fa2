/*
 * Validates one posting row of type kontirsav against the settings of its accounting period and
 * against reference data read through a single database context. It collects every failure instead
 * of stopping at the first. Control runs straight down a long chain of independent checks, and
 * most are gated on konyvtip, a code from 1 to 7, so each row type gets its own subset. The checks
 * share the resolved period id iid, the period's parameters idoszakparam, the open context and the
 * flag afagyujtokell. Each failed check sets the shared result to false and appends its message,
 * so the caller gets the outcome plus a newline-separated list of reasons.
 */
using dotnetcommon;
using System;
using System.Data.Entity;
using System.Linq;

namespace penztardotnet
{
    public partial class penztardataprovider
    {
        /// <summary>
        /// Returns true only when no check fails. Nothing returns early, so a row missing several
        /// fields gets all the matching messages at once, one line each, in the order the checks
        /// appear below.
        /// </summary>
        public bool EgySorCheck(kontirsav kadat, ref string err)
        {
            // result starts true and is only ever set to false, so reordering the checks changes
            // only the order of lines in err, never the outcome.
            bool result = true;
            // err is a ref argument, so it is cleared first; otherwise text left by an earlier
            // call would be returned along with this row's messages.
            err = string.Empty;
            // One context, built from ConnString, serves the demo row count, the earlier-entry
            // query and every lookup helper below, and is disposed when validation ends.
            using (kontir_elsoEntities kontir_elsoentities = new kontir_elsoEntities(ConnString))
            {
                int sorokSzama;
                // Only new rows (kulcs 0) in the demo build are limited. Short-circuit evaluation
                // means the count query runs only when both earlier conditions hold. With 20 rows
                // in hppenztar the row passes; with 21 it fails.
                if (kadat.kulcs == 0 && prgvar.IsDemo && (sorokSzama = kontir_elsoentities.hppenztar.Select((hppenztar x) => x).Count()) > 20)
                {
                    result = false;
                    err = err + "Demo verzióban egyszerre maximum 20 sor kontírozható." + Environment.NewLine;
                }
                // konyvtip must have a value: .Value on a null throws InvalidOperationException
                // before any later check runs. The same read is repeated before each later
                // type-gated check.
                int? konyvtip = kadat.konyvtip;
                // For types 1 to 6, the entry date s05 must lie within the active period. An
                // open-ended period gets an upper bound of today plus two months. A null s05 makes
                // both lifted comparisons false, so it passes here.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    5,
                    6
                }) && (kadat.s05 < prgvar.Aktidoszak.idoszak_kezdete || kadat.s05 > (prgvar.Aktidoszak.idoszak_vege ?? DateTime.Today.AddMonths(2))))
                {
                    result = false;
                    err = err + "A dátum nem a programban kiválasztott üzleti évbe esik." + Environment.NewLine;
                }
                // A row with no period id is checked against the active period. The resolved iid
                // is then used by every account, lookup and earlier-entry check below.
                int iid = kadat.idoszak_azonosito;
                if (iid == 0)
                {
                    iid = prgvar.Aktidoszak_id;
                }
                // The resolved period must be present in prgvar.idoszakok, because the next line
                // reads hpparam from the match without a null test.
                idoszakwidthparams idoszakparam = prgvar.idoszakok.Find((idoszakwidthparams x) => x.idoszak_azonosito == iid);
                // The parameter key is built from the year and month of s05, or of today when s05
                // is null, with no zero padding: month 3 of year Y gives EUBELEPES_Y_3. Because
                // the default is false, a month with no such key counts as closed and the row
                // fails.
                if (!strproc.FindBooleanParam(idoszakparam.hpparam, "EUBELEPES_" + (kadat.s05 ?? DateTime.Today).Year + "_" + (kadat.s05 ?? DateTime.Today).Month, false))
                {
                    result = false;
                    err = err + "Zárt üzleti év!" + Environment.NewLine;
                }
                // s35 is required for every row type, not only for the types listed in the gated
                // checks.
                if (string.IsNullOrEmpty(kadat.s35))
                {
                    result = false;
                    err = err + "Ügymenet megadása kötelező." + Environment.NewLine;
                }
                // Type 1 needs s27 accepted by Penztarvagybank_e with the receipt-side text, and
                // type 2 with the payment-side text, both in period iid.
                if (kadat.konyvtip == 1 && !strproc.Penztarvagybank_e(kadat.s27, "Érvényes bevételi pénztár számokban szerepeljen", iid, ""))
                {
                    result = false;
                    err = err + "Bevételi pénztári kódnak kell lennie a pénztár számban." + Environment.NewLine;
                }
                if (kadat.konyvtip == 2 && !strproc.Penztarvagybank_e(kadat.s27, "Érvényes kiadási pénztár számokban szerepeljen", iid, ""))
                {
                    result = false;
                    err = err + "Kiadási pénztári kódnak kell lennie a pénztár számban." + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // For types 1 to 4, the debit s25, credit s27 and settlement s30 accounts must be
                // pairwise different. String equality treats two nulls as equal, so an empty s30
                // together with an empty s25 also fails.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4
                }) && (kadat.s25 == kadat.s27 || kadat.s25 == kadat.s30 || kadat.s27 == kadat.s30))
                {
                    result = false;
                    err = err + "A 'teljesítés számlájaként' nem azonos számlát adjon meg a tartozik, követel és általános forgalmi adó számlák valamelyikével!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // For these types a filled s30 requires afadat. A null afadat is coalesced to
                // DateTime.MinValue, whose hash code is 0, so a missing date fails.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    5,
                    7
                }) && !string.IsNullOrEmpty(kadat.s30) && (kadat.afadat ?? DateTime.MinValue).GetHashCode() == 0)
                {
                    result = false;
                    err = err + "Adatfajtától függően gyakran kötelező a teljesítés dátumának megadása." + Environment.NewLine;
                }
                // Read once, this switch drives both VAT-collector checks below. The collector code
                // is required and looked up only where the period's ban on the VAT-collector summary
                // is set to false; with the ban on, or no such key, afagyujt is neither.
                bool afagyujtokell = !strproc.FindBooleanParam(idoszakparam.hpparam, "bizonylatnaplokon_afagyujto_osszesito_tiltasa", true);
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    5
                }) && !string.IsNullOrEmpty(kadat.s30) && afagyujtokell && string.IsNullOrEmpty(kadat.afagyujt))
                {
                    result = false;
                    err = err + "APEH áfagyűjtő összesítő telepítése esetén kötelező az áfagyűjtő kódjának megadása!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    5
                }) && !string.IsNullOrEmpty(kadat.s30) && afagyujtokell && !string.IsNullOrEmpty(kadat.afagyujt))
                {
                    // EgyAfagyujtoadatkiolvas fills apeh_agy through the ref argument. The check
                    // fails when the helper returns false, or when the filled record still has an
                    // empty gyujto_kod.
                    apeh_agy apeh_agy = new apeh_agy();
                    if (!this.EgyAfagyujtoadatkiolvas(kontir_elsoentities, kadat.afagyujt, ref apeh_agy) || string.IsNullOrEmpty(apeh_agy.gyujto_kod))
                    {
                        result = false;
                        err = err + "Létező áfagyűjtő kódot adjon meg!" + Environment.NewLine;
                    }
                }
                konyvtip = kadat.konyvtip;
                // This check and the next two share one gate: type 1 or 2 with s25 accepted by
                // Vevovagyszallito_e. Such a row needs a partner id and a document number s40, and
                // must leave s30 empty. A null partnerid is not equal to 0 under lifted
                // comparison, so a null does not trip this check.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2
                }) && strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie a tartozik számban", iid, "") && kadat.partnerid == 0)
                {
                    result = false;
                    err = err + "Kötelező a partner megadása." + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2
                }) && strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie a tartozik számban", iid, "") && string.IsNullOrEmpty(kadat.s40))
                {
                    result = false;
                    err = err + "Kötelező a bizonylat számának megadása." + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2
                }) && strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie a tartozik számban", iid, "") && !string.IsNullOrEmpty(kadat.s30))
                {
                    result = false;
                    err = err + "Elemi bizonylatnál nem lehet megadni teljesítési számlát!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2
                }) && strproc.Penztarvagybank_e(kadat.s27, "Könyvtípus bevételi/kiadási pénztárnak", iid, ""))
                {
                    // The newest entry date among rows with programkod 500 on the same cash-desk
                    // account s27, in the period checked above (the active one for period id 0). A
                    // new receipt or payment must be dated strictly after it, so a same-day entry is
                    // rejected too. With no earlier rows, Max yields null,
                    // Convert.ToDateTime turns that into DateTime.MinValue, and the check passes.
                    DateTime utolsoDatum = Convert.ToDateTime(kontir_elsoentities.kontirsav.Where((kontirsav x) => x.idoszak_azonosito == iid && x.s27 == kadat.s27 && x.programkod == new int?(500)).Select((kontirsav x) => x.s05).Max());
                    if (utolsoDatum >= kadat.s05)
                    {
                        result = false;
                        err = err + "A megadott bizonylatszámmal már rögzítettek bizonylatot!" + Environment.NewLine;
                    }
                }
                konyvtip = kadat.konyvtip;
                // For types 1, 2 and 5, either s50 or a partner id must be present. The row fails
                // only when both are missing.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    5
                }) && string.IsNullOrEmpty(kadat.s50) && kadat.partnerid == 0)
                {
                    result = false;
                    err = err + "A béneficiusnak/partnernek ismertnek kell lennie!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // Types 3, 4 and 7 require a partner id regardless of the accounts used.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3,
                    4,
                    7
                }) && kadat.partnerid == 0)
                {
                    result = false;
                    err = err + "Kény. számlánál kötelező a partner megadása." + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // When s30 is set, s60 must equal the sum of s65 and s70. For example, with s65 at
                // 1000 and s70 at 270, s60 must be 1270.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    7
                }) && !string.IsNullOrEmpty(kadat.s30) && kadat.s60 != kadat.s65 + kadat.s70)
                {
                    result = false;
                    err = err + "Hiba! Az adatlapon TÉTEL,ÁFA ILL. TELJESÍTÉSI érték nem egyezik." + Environment.NewLine;
                }
                if (kadat.partnerid != 0)
                {
                    // Egypartnerkiolvas fills partner through ref. The check fails when the helper
                    // returns false or the filled record has partnerid 0, so a partner id with no
                    // matching record is reported.
                    partner partner = new partner();
                    if (!this.Egypartnerkiolvas(kontir_elsoentities, kadat.partnerid ?? 0, ref partner) || partner.partnerid == 0)
                    {
                        result = false;
                        err = err + "Létező partnert adjon meg!" + Environment.NewLine;
                    }
                }
                konyvtip = kadat.konyvtip;
                // These four checks split the account existence test by type. Types 3 to 7 use the
                // current-year messages and types 1 and 2 the plain ones. Between them, every type
                // from 1 to 7 has both s25 and s27 passed to FokonyviszamExistesnemosszesito for
                // period iid.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3,
                    4,
                    5,
                    6,
                    7
                }) && !this.FokonyviszamExistesnemosszesito(kontir_elsoentities, iid, kadat.s25))
                {
                    result = false;
                    err = err + "Létező tárgyévi főkönyvi számot adjon meg a tartozik számban!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3,
                    4,
                    5,
                    6,
                    7
                }) && !this.FokonyviszamExistesnemosszesito(kontir_elsoentities, iid, kadat.s27))
                {
                    result = false;
                    err = err + "Létező tárgyévi főkönyvi számot adjon meg a követel számban!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2
                }) && !this.FokonyviszamExistesnemosszesito(kontir_elsoentities, iid, kadat.s25))
                {
                    result = false;
                    err = err + "Létező főkönyvi számot adjon meg a tartozik számban!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2
                }) && !this.FokonyviszamExistesnemosszesito(kontir_elsoentities, iid, kadat.s27))
                {
                    result = false;
                    err = err + "Létező főkönyvi számot adjon meg a követel számban!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // The settlement account is tested only when it is filled, for all seven types.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7
                }) && !string.IsNullOrEmpty(kadat.s30) && !this.FokonyviszamExistesnemosszesito(kontir_elsoentities, iid, kadat.s30))
                {
                    result = false;
                    err = err + "Létező főkönyvi számot adjon meg a teljesítés számban!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    7
                }) && !string.IsNullOrEmpty(kadat.s30) && kadat.s60 != kadat.s65 + kadat.s70)
                {
                    result = false;
                    err = err + "Hiba! Az adatlapon TÉTEL,ÁFA ILL. TELJESÍTÉSI érték nem egyezik." + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // Together with the type 3 and type 4 checks further down, this passes a filled
                // s30 to AFAfokonyviszam_e for types 1 to 5, each with the same message.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    5
                }) && !string.IsNullOrEmpty(kadat.s30) && !strproc.AFAfokonyviszam_e(kadat.s30, "Teljesítésszámnak a", iid, ""))
                {
                    result = false;
                    err = err + "Teljesítés számla csak bizonylat szintű főkönyvi szám lehet!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1
                }) && strproc.Penztarvagybank_e(kadat.s27, "Könyvtípus bevételi/kiadási pénztárnak", iid, "") && kadat.s20 == "HUF" && kadat.programkod != 501 && kadat.arfolyam == 0)
                {
                    result = false;
                    err = err + "Nem HUF devizanemnél meg kell adni az árfolyamot is!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    2
                }) && strproc.Penztarvagybank_e(kadat.s27, "Könyvtípus bevételi/kiadási pénztárnak", iid, "") && kadat.s20 == "HUF" && kadat.arfolyam == 0)
                {
                    result = false;
                    err = err + "Nem HUF devizanemnél meg kell adni az árfolyamot is!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    2
                }) && strproc.Penztarvagybank_e(kadat.s27, "Könyvtípus bevételi/kiadási pénztárnak", iid, "") && strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie a tartozik számban", iid, "") && (kadat.arfolyam == 0 || kadat.bankid == 0 || string.IsNullOrEmpty(kadat.devrovnev) || kadat.devrovnev == "HUF"))
                {
                    result = false;
                    err = err + "Nem HUF devizanemnél meg kell adni az árfolyamot és a bankszámlaszámot is!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // Any currency code other than HUF must be found by EgyDevizaadatkiolvas and come
                // back with a non-empty devrovnev. HUF itself is never looked up.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4
                }) && kadat.devrovnev != "HUF")
                {
                    devizatip devizatip = new devizatip();
                    if (!this.EgyDevizaadatkiolvas(kontir_elsoentities, kadat.devrovnev, ref devizatip) || string.IsNullOrEmpty(devizatip.devrovnev))
                    {
                        result = false;
                        err = err + "Létező deviza az adat!" + Environment.NewLine;
                    }
                }
                konyvtip = kadat.konyvtip;
                // The bank, and below it the VAT type, are looked up only when their ids are set.
                // Each lookup fails on a false return, or when the filled record's id stays 0.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4
                }) && kadat.bankid != 0)
                {
                    bank bank = new bank();
                    if (!this.EgyBankadatkiolvas(kontir_elsoentities, kadat.bankid ?? 0, ref bank) || bank.bankid == 0)
                    {
                        result = false;
                        err = err + "Létező bankszámla az adat!" + Environment.NewLine;
                    }
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    6
                }) && kadat.afatipid != 0)
                {
                    afatip afatip = new afatip();
                    if (!this.EgyAfatipadatkiolvas(kontir_elsoentities, kadat.afatipid ?? 0, ref afatip) || afatip.afatipid == 0)
                    {
                        result = false;
                        err = err + "Létező áfatip az adat!" + Environment.NewLine;
                    }
                }
                konyvtip = kadat.konyvtip;
                // A type 3 row needs s25 or s27 accepted by Vevovagyszallito_e, and fails only
                // when neither is. The type 4 check further down applies the same rule.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3
                }) && !strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie", iid, "") && !strproc.Vevovagyszallito_e(kadat.s27, "Könyvtípusnak kell lennie", iid, ""))
                {
                    result = false;
                    err = err + "Tartozok vagy követel számlának kell lennie legalább egy számlapárnak!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3
                }) && !string.IsNullOrEmpty(kadat.s30) && !strproc.AFAfokonyviszam_e(kadat.s30, "Teljesítés számla csak a", iid, ""))
                {
                    result = false;
                    err = err + "Teljesítés számla csak bizonylat szintű főkönyvi szám lehet!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // These four checks reject an s20 of HUF when the tested side passes
                // Vevovagyszallito_e. Types 3 and 4 are tested on both sides. Type 7 falls under
                // both pairs, so a failing type 7 row gets the message twice.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3,
                    7
                }) && strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie", iid, "") && kadat.s20 == "HUF")
                {
                    result = false;
                    err = err + "Forint estében ez nem alkalmazható!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3,
                    7
                }) && strproc.Vevovagyszallito_e(kadat.s27, "Könyvtípusnak kell lennie", iid, "") && kadat.s20 == "HUF")
                {
                    result = false;
                    err = err + "Forint estében ez nem alkalmazható!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    4,
                    7
                }) && strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie", iid, "") && kadat.s20 == "HUF")
                {
                    result = false;
                    err = err + "Forint estében ez nem alkalmazható!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    4,
                    7
                }) && strproc.Vevovagyszallito_e(kadat.s27, "Könyvtípusnak kell lennie", iid, "") && kadat.s20 == "HUF")
                {
                    result = false;
                    err = err + "Forint estében ez nem alkalmazható!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    4
                }) && !string.IsNullOrEmpty(kadat.s30) && !strproc.AFAfokonyviszam_e(kadat.s30, "Teljesítés számla csak a", iid, ""))
                {
                    result = false;
                    err = err + "Teljesítés számla csak bizonylat szintű főkönyvi szám lehet!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    4
                }) && !strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie", iid, "") && !strproc.Vevovagyszallito_e(kadat.s27, "Könyvtípusnak kell lennie", iid, ""))
                {
                    result = false;
                    err = err + "Tartozok vagy követel számlának kell lennie legalább egy számlapárnak!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3,
                    4,
                    7
                }) && ((strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie", iid, "") && strproc.Vevovagyszallito_e(kadat.s27, "Könyvtípusnak kell lennie", iid, "")) || (strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie", iid, "") && strproc.Vevovagyszallito_e(kadat.s27, "Könyvtípusnak kell lennie", iid, ""))))
                {
                    result = false;
                    err = err + "Nem lehet a tartozik és a követel számla egyszerre vevő a partnertörzsben." + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // For types 3 and 4 with an account that passes Vevovagyszallito_e on either side,
                // the row needs a nonzero arfolyam, a bank id, and a currency code that is neither
                // empty nor HUF. Any one of these missing fails it.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3,
                    4
                }) && (strproc.Vevovagyszallito_e(kadat.s25, "Könyvtípusnak kell lennie", iid, "") || strproc.Vevovagyszallito_e(kadat.s27, "Könyvtípusnak kell lennie", iid, "")) && (kadat.arfolyam == 0 || kadat.bankid == 0 || string.IsNullOrEmpty(kadat.devrovnev) || kadat.devrovnev == "HUF"))
                {
                    result = false;
                    err = err + "Nem HUF devizában vezetett számlánál meg kellkell adni az árfolyamot és a bankszámla számot is!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // Types 3, 4 and 7 require s85. As with afadat, a null value is coalesced to
                // DateTime.MinValue, hashes to 0 and fails.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    3,
                    4,
                    7
                }) && (kadat.s85 ?? DateTime.MinValue).GetHashCode() == 0)
                {
                    result = false;
                    err = err + "Kény. számlánál kötelező a fizetési határidő megadása." + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // For type 5, when either side passes Vevovagyszallito_e and hivjell is neither
                // "1" nor "3", a partner id is required here and a document number s40 in the next
                // check. A null hivjell differs from both strings, so it also triggers these
                // requirements.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    5
                }) && (strproc.Vevovagyszallito_e(kadat.s25, "Vevő-szállítóként fel kell venni", iid, "") || strproc.Vevovagyszallito_e(kadat.s27, "Vevő-szállítóként fel kell venni", iid, "")) && (kadat.hivjell != "1" && kadat.hivjell != "3") && kadat.partnerid == 0)
                {
                    result = false;
                    err = err + "Ügymenetre hívásnál partnert meg kell adni!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    5
                }) && (strproc.Vevovagyszallito_e(kadat.s25, "Vevő-szallitóként fel kell venni", iid, "") || strproc.Vevovagyszallito_e(kadat.s27, "Vevő-szallitóként fel kell venni", iid, "")) && (kadat.hivjell != "1" && kadat.hivjell != "3") && string.IsNullOrEmpty(kadat.s40))
                {
                    result = false;
                    err = err + "Ha van partner lemezszám/bizonylatszám is kell!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // Every type 5 row needs afabais, whatever its other fields hold.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    5
                }) && string.IsNullOrEmpty(kadat.afabais))
                {
                    result = false;
                    err = err + "Kata módszer esetén a bázis megadása kötelező, ha nincs áfatartalom!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // With hivjell "2", a type 5 row also needs s85; any other hivjell skips this
                // check.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    5
                }) && kadat.hivjell == "2" && (kadat.s85 ?? DateTime.MinValue).GetHashCode() == 0)
                {
                    result = false;
                    err = err + "Hívjelnél kötelező a teljesítés és a fizetési határidőt megadni" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // With afabais "1", s30 must equal s25 or s27. For example, s25 X, s27 Y and s30 X
                // passes, while s30 Z fails.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    5
                }) && kadat.afabais == "1" && (kadat.s25 != kadat.s30 && kadat.s27 != kadat.s30))
                {
                    result = false;
                    err = err + "Áfa összegszámlájának egyesíteni kell a tartozik, követel és teljesítési számot kata kifolyásából kifolyólag." + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // Type 6 rows need both s90 and s95, and s95 must also parse as a short from 1 to
                // 6.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    6
                }) && string.IsNullOrEmpty(kadat.s90))
                {
                    result = false;
                    err = err + "Hirdetés megadása kötelező!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    6
                }) && string.IsNullOrEmpty(kadat.s95))
                {
                    result = false;
                    err = err + "Bejegyzendő egység megadása kötelező!" + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    6
                }) && !string.IsNullOrEmpty(kadat.s95))
                {
                    short egysegkod = 0;
                    // A failed parse leaves egysegkod at 0, so a non-numeric s95 is rejected by
                    // the range test just like "0" or "7".
                    short.TryParse(kadat.s95, out egysegkod);
                    if (egysegkod < 1 || egysegkod > 6)
                    {
                        result = false;
                        err = err + "Helytelen bejegyzendő egység kód! Egység kód: 1-6." + Environment.NewLine;
                    }
                }
                konyvtip = kadat.konyvtip;
                // For types 1 and 2 whose s27 passes either cash-desk check, a filled s30 requires
                // devertek to equal devnetto plus devafa. This is the currency-side counterpart of
                // the s60 sum rule above.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2
                }) && (strproc.Penztarvagybank_e(kadat.s27, "Könyvtípus bevételi/kiadási pénztárnak", iid, "") || strproc.Penztarvagybank_e(kadat.s27, "Érvényes bevételi pénztár számokban szerepeljen", iid, "")) && !string.IsNullOrEmpty(kadat.s30) && kadat.devertek != kadat.devnetto + kadat.devafa)
                {
                    result = false;
                    err = err + "Hiba! Az adatlapon TÉTEL,ÁFA ILL. TELJESÍTÉSI érték nem egyezik." + Environment.NewLine;
                }
                konyvtip = kadat.konyvtip;
                // For types 1 to 5 and 7, a filled s30 also requires a VAT type id.
                if (strproc.Eleme_e(konyvtip.Value, new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    5,
                    7
                }) && !string.IsNullOrEmpty(kadat.s30) && kadat.afatipid == 0)
                {
                    result = false;
                    err = err + "Adatfajtának megfelelően kötelező az áfatip megadása." + Environment.NewLine;
                }
                // A type 5 row with s30 set and afabais "1" must carry a nonzero s55.
                if (kadat.konyvtip == 5 && !string.IsNullOrEmpty(kadat.s30) && kadat.afabais == "1" && kadat.s55 == 0)
                {
                    result = false;
                    err = err + "Kata áfa (összeg) kiszámítás nem megfelelő" + Environment.NewLine;
                }
            }
            // Each failure appends a non-empty message, so err is empty exactly when result is
            // true.
            return result;
        }
    }
}
