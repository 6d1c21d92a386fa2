/*
 * Validates one cash-register line item against its header, and marks the lookup records a posting
 * or cash document refers to as used. KisTetelcheck runs every rule rather than stopping at the
 * first failure, adding each message to err. The two Hasznalttatesz overloads query the given
 * entity context and set hasznalt to 1 on each matching row; nothing here saves the context, so
 * the flags reach the database only when the caller saves it.
 */
using dotnetcommon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;

namespace penztardotnet
{
    /// <summary>
    /// penztardataprovider
    /// </summary>
    public partial class penztardataprovider
    {

        /// <summary>
        /// ret starts true and only ever turns false, and err is appended to, never cleared, so
        /// messages the caller already collected stay in front of the new ones.
        /// </summary>
        public bool KisTetelcheck(penztarfejdisplay fej, penztarteteldisplay adat, ref string err, bool Devpenztar_e = false, bool bevetel = true)
        {
            bool ret = true;
            // The prefix names the line only when it has a serial number: srsz 3 gives "3
            // sorszámú: ", srsz 0 gives no prefix. Only the amount messages use it.
            string srsz = adat.srsz != 0 ? adat.srsz.ToString() + " sorszámú: " : String.Empty;
            if (Devpenztar_e)
            {
                // The positive exchange-rate rule applies only to income lines whose header
                // biztipus is not 3; expense lines skip it.
                if (bevetel && fej.biztipus != 3 && adat.arfolyam <= 0)
                {
                    ret = false;
                    err += srsz + "Nem idegen pénztárban devizás tételhez 0-nál nagyobb árfolyamot kell megadni!" + Environment.NewLine;
                }
                // Unlike the rate rule, this runs for income and expense alike: the forint amount
                // must equal the currency amount times the rate, passed through strproc.mker with
                // 0.
                if (strproc.mker(adat.brutto_osszesen * adat.arfolyam, 0) != adat.brutto_osszesen_ft)
                {
                    ret = false;
                    err += srsz + "A bevételi nettó összeg nem egyezik a devizás bevételi nettó összeg és árfolyam szorzatával!" + Environment.NewLine;
                }
                if (adat.brutto_osszesen <= 0)
                {
                    ret = false;
                    err += srsz + "Devizás bevételi/kiadási társaság/megjegyzés tételhez 0-nál nagyobb bevételi/kiadási devizaösszeget kell megadni!" + Environment.NewLine;
                }
            }
            else
            {
                // Without currency, only the forint amount is checked, and it must be above zero.
                if (adat.brutto_osszesen_ft <= 0)
                {
                    ret = false;
                    err += srsz + "Devizás bevételi/kiadási társaság/megjegyzés tételhez 0-nál nagyobb bevételi/kiadási devizaösszeget kell megadni!" + Environment.NewLine;
                }
            }
            // Partner and note are exclusive: a line has exactly one of them. A null partnerid
            // counts as no partner, like 0.
            if (adat.partnerid.GetValueOrDefault() != 0)
            {
                partner partner = new partner();
                // The partner fails when the lookup returns false and also when it leaves
                // partnerid at 0.
                if (!Egypartnerkiolvas(null, adat.partnerid.GetValueOrDefault(), ref partner) || partner.partnerid == 0)
                {
                    ret = false;
                    err += "A kiválasztott partner nem létezik vagy inaktív!" + Environment.NewLine;
                }
                if (!string.IsNullOrEmpty(adat.megnevezes))
                {
                    ret = false;
                    err += "Partner választása esetén nem adható meg megjegyzés! (Csak nincs partner választva esetén)" + Environment.NewLine;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(adat.megnevezes))
                {
                    ret = false;
                    err += "Nincs partner választva esetén a megjegyzés megadása kötelező!" + Environment.NewLine;
                }
            }
            // The item's date may equal the header's document date but not be later.
            if (adat.edatum > fej.bdatum)
            {
                ret = false;
                err += "A tranzakció dátuma nem lehet nagyobb, mint a bizonylat dátuma!" + Environment.NewLine;
            }
            if (string.IsNullOrEmpty(adat.ebszam))
            {
                ret = false;
                err += "A bizonylatszám mező kitöltése kötelező!" + Environment.NewLine;
            }
            return ret;
        }


        /// <summary>
        /// Flags the VAT type, each VAT category it points to, and the partner, bank, currency,
        /// ledger accounts and period of a posting row. Rows that match nothing are skipped without
        /// error, and the result is always true.
        /// </summary>
        public bool Hasznalttatesz(kontir_elsoEntities _wkdc, kontirsav adat)
        {
            _wkdc.afatip.Where(item => item.afatipid == adat.afatipid).ToList().ForEach(item =>
            {
                item.hasznalt = 1;
                _wkdc.afatipusok.Where(_afatipus => _afatipus.afatipusid == item.afatipusid).ToList().ForEach(_afatipus => { _afatipus.hasznalt = 1; });
            });
            _wkdc.partner.Where(item => item.partnerid == adat.partnerid).ToList().ForEach(item => { item.hasznalt = 1; });
            _wkdc.bank.Where(item => item.bankid == adat.bankid).ToList().ForEach(item => { item.hasznalt = 1; });
            _wkdc.devizatip.Where(item => item.devrovnev == adat.devrovnev).ToList().ForEach(item => { item.hasznalt = 1; });
            // The three account codes s25, s27 and s30 are each matched in the chart of accounts
            // for the posting's own period only.
            _wkdc.szamlatukor.Where(item => item.idoszak_azonosito == adat.idoszak_azonosito && item.f01 == adat.s25).ToList().ForEach(item => { item.hasznalt = 1; });
            _wkdc.szamlatukor.Where(item => item.idoszak_azonosito == adat.idoszak_azonosito && item.f01 == adat.s27).ToList().ForEach(item => { item.hasznalt = 1; });
            _wkdc.szamlatukor.Where(item => item.idoszak_azonosito == adat.idoszak_azonosito && item.f01 == adat.s30).ToList().ForEach(item => { item.hasznalt = 1; });
            _wkdc.idoszak.Where(item => item.idoszak_azonosito == adat.idoszak_azonosito).ToList().ForEach(item => { item.hasznalt = 1; });

            return true;
        }


        /// <summary>
        /// Flags the header's partner, the partners of its line items, and its currency and period;
        /// always returns true.
        /// </summary>
        public bool Hasznalttatesz(kontir_elsoEntities _wkdc, penztarfejdisplay adat)
        {
            _wkdc.partner.Where(item => item.partnerid == adat.partnerid).ToList().ForEach(item => { item.hasznalt = 1; });
            // Items with partnerid 0 have no partner and are skipped.
            foreach (var item in adat.tetelek)
                if (item.partnerid != 0)
                    _wkdc.partner.Where(_partner => _partner.partnerid == item.partnerid).ToList().ForEach(_partner => { _partner.hasznalt = 1; });
            _wkdc.devizatip.Where(item => item.devrovnev == adat.devrovnev).ToList().ForEach(item => { item.hasznalt = 1; });
            _wkdc.idoszak.Where(item => item.idoszak_azonosito == adat.idoszak_azonosito).ToList().ForEach(item => { item.hasznalt = 1; });
            return true;
        }

    }
}
