using System;
using System.Collections.Generic;
using System.Linq;
using penztardotnet;

namespace TextBox
{
    /// <summary>
    /// Reference (s40) box: offers the partner's documents whose number starts with the typed
    /// text, for customers or suppliers as account fsz is in period iid. Taking one writes its
    /// number, and on a forint desk its value into brutto. Other text is kept as typed, also where
    /// the look-up fails.
    /// </summary>
    public class HivTextBox : KeresoTextBox
    {
        public penztardataprovider dbclient;
        public NumericTextBox brutto;
        public int partnerid;
        public string fsz;
        public bool devizabiz;
        public short iid;

        protected override IEnumerable<(string szoveg, object elem)> Kinalat(string minta)
        {
            // The documents are in the invoicing program's tables; where the database lacks them,
            // nothing is offered.
            try
            {
                return dbclient.GetAllHivbizonylatS40hez(partnerid, minta + "%", penztardotnet.strproc.Vevovagyszallito_e(fsz, "vevo", iid, ""), true)
                    .Select(h => ($"{h.hivszam}  {h.datum:yyyy.MM.dd}  {h.ertek:N2}", (object)h)).ToList();
            }
            catch (Exception)
            {
                return Enumerable.Empty<(string, object)>();
            }
        }

        protected override void Kivalaszt(object elem)
        {
            HivDisplay h = (HivDisplay)elem;
            Text = h.hivszam;
            if (brutto != null && !devizabiz) brutto.Value = Convert.ToDouble(h.ertek);
        }
    }
}
